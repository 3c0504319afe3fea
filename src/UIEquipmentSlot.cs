using UnityEngine;

/// <summary>
/// Equipment slot that knows how to accept only the right equipment items.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Without equipment, the slot shows nothing and Replace hands back the offered item unchanged.
	/// </summary>
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	// Item currently in the slot
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	// Try to replace the item
	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
