// Stand-in for the NGUI inventory example's InvEquipment: what a character wears, one item a slot.
// Written from the calls of the copied example scripts: Equip(item) puts the item in its
// template's slot and gives back the one it replaces; Replace(slot, item) does the same for a
// named slot, refusing (giving the item back) one meant for another slot; GetItem(slot). An
// InvAttachmentPoint (a game script, found by name) with that slot on this object or under it is
// given the item's attachment prefab.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;

		InvGameItem prev = GetItem(slot);
		if (item != null) mItems[slot] = item;
		else mItems.Remove(slot);

		Attach(slot, (item != null) ? item.baseItem.attachment : null);
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}

	void Attach(InvBaseItem.Slot slot, GameObject prefab)
	{
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
		{
			System.Type t = mb.GetType();
			if (t.Name != "InvAttachmentPoint") continue;
			FieldInfo slotField = t.GetField("slot");
			if (slotField == null || !slot.Equals(slotField.GetValue(mb))) continue;
			MethodInfo attach = t.GetMethod("Attach", new System.Type[] { typeof(GameObject) });
			if (attach != null) attach.Invoke(mb, new object[] { prefab });
		}
	}
}
