using UnityEngine;

/// <summary>
/// Storage slot that shows and replaces an item of the item storage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// Without storage, the slot shows empty and Replace returns the given item unchanged.
	/// </summary>
	public UIItemStorage storage;
	public int slot;

	// Item currently in the slot
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	// Try to replace the item
	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
