// Stand-in for the NGUI inventory example's UIItemSlot, the base of the copied UIEquipmentSlot and
// UIStorageSlot scripts. Written from what they override: the item the slot shows, and Replace.
// Each frame the slot's label shows the name of the item it holds (empty where none). A click on
// a slot swaps the item in hand with the slot's item (Replace gives back the one taken out, or
// the item in hand where the slot refuses it).
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	static InvGameItem mHeld;

	public UILabel label;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	void Update()
	{
		InvGameItem item = observedItem;
		if (label != null) label.text = (item != null) ? item.baseItem.name : "";
	}

	void OnClick()
	{
		mHeld = Replace(mHeld);
	}
}
