// Stand-in for the NGUI inventory example's UIItemStorage: items kept by slot index. Written from
// the calls of the copied UIStorageSlot: GetItem(slot) and Replace(slot, item), which stores the
// item and gives back the one it replaces (a negative slot refuses, giving the item back).
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour
{
	readonly List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		return (slot >= 0 && slot < mItems.Count) ? mItems[slot] : null;
	}

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}
