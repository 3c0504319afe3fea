// Stand-in for the NGUI inventory example's UIItemSlot, the base of the copied UIEquipmentSlot and
// UIStorageSlot scripts. Written from what they override: the item the slot shows, and Replace.
// A click on a slot swaps the item in hand with the slot's item (Replace gives back the one taken
// out, or the item in hand where the slot refuses it).
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	static InvGameItem mHeld;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		mHeld = Replace(mHeld);
	}
}
