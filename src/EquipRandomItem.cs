/*
 * On click, picks one random template from the first InvDatabase list, gives it a random quality
 * below 12 and a level in that template's range, and equips it.
 */
using UnityEngine;

/// <summary>
/// Script used to randomly equip items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		var items = InvDatabase.list[0].items;
		// An empty list leaves the equipment unchanged.
		if (items.Count == 0) return;

		int rarityLevels = 12;
		int randomIndex = Random.Range(0, items.Count);
		var item = items[randomIndex];
		var gameItem = new InvGameItem(randomIndex, item);
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, rarityLevels);
		gameItem.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
		equipment.Equip(gameItem);
	}
}
