// Stand-in for the NGUI inventory example's InvBaseItem: an item template held by InvDatabase.
// Written from the calls of the copied example scripts (EquipItems, EquipRandomItem,
// InvAttachmentPoint, UIEquipmentSlot): an id to find it by, the slot it is worn in, the level
// range a game item of it is rolled in, and the prefab an attachment point shows for it.
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Head,
	}

	public int id;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 1;
	public GameObject attachment;
}
