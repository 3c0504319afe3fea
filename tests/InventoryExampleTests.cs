/*
 * Loads an empty InventoryTest scene, fills a database with two weapon entries and gives a hero
 * object an equipment holder. The tests then drive the example components by sending OnClick to
 * their objects and stepping frames, and check where the items end up: in the hero's weapon slot
 * or in the bag's storage.
 */
using UnityEngine;
using Xunit;

// NGUI's inventory example scripts in src/ (issue 25), on objects built in this process.
[Collection("engine")]
public class InventoryExampleTests
{
	readonly InvDatabase m_db;
	readonly InvEquipment m_equipment;

	public InventoryExampleTests()
	{
		// The scene's builder adds nothing, so the level holds only the objects these tests
		// create.
		HeadlessPlayer.scenes["InventoryTest"] = root => { };
		Application.LoadLevel("InventoryTest");
		m_db = new GameObject("db").AddComponent<InvDatabase>();
		m_db.items.Add(new InvBaseItem { id = 7, name = "Sword", slot = InvBaseItem.Slot.Weapon });
		m_db.items.Add(new InvBaseItem { id = 8, name = "Axe", slot = InvBaseItem.Slot.Weapon });
		m_equipment = new GameObject("hero").AddComponent<InvEquipment>();
		HeadlessPlayer.Frame();
	}

	[Fact]
	public void EquipRandomItemsClickEquipsAnItemOfTheDatabase()
	{
		var button = new GameObject("button").AddComponent<EquipRandomItem>();
		button.equipment = m_equipment;
		// Either database entry passes the check, so the test holds whichever item the click
		// picks.
		button.gameObject.SendMessage("OnClick");
		Assert.Contains(m_equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem, m_db.items);
	}

	[Fact]
	public void ClickingAStorageSlotThenTheEquipmentSlotSwapsTheirItems()
	{
		// Ids 7 and 8 match the two database entries built above.
		InvGameItem sword = new InvGameItem(7, m_db.items[0]), axe = new InvGameItem(8, m_db.items[1]);
		m_equipment.Equip(axe);
		var storage = new GameObject("bag").AddComponent<UIItemStorage>();
		storage.Replace(0, sword);
		var bagSlot = new GameObject("bagSlot").AddComponent<UIStorageSlot>();
		bagSlot.storage = storage;
		bagSlot.label = new GameObject("bagLabel").AddComponent<UILabel>();
		var weaponSlot = new GameObject("weaponSlot").AddComponent<UIEquipmentSlot>();
		weaponSlot.equipment = m_equipment;
		weaponSlot.slot = InvBaseItem.Slot.Weapon;
		// Take the sword, put it on (the axe comes into the hand), put the axe into the bag.
		foreach (UIItemSlot slot in new UIItemSlot[] { bagSlot, weaponSlot, bagSlot }) {
			slot.gameObject.SendMessage("OnClick");
			// A frame is stepped after each click before the next slot is clicked.
			HeadlessPlayer.Frame();
		}
		Assert.Same(sword, m_equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Same(axe, storage.GetItem(0));
		Assert.Equal("Axe", bagSlot.label.text);
	}
}
