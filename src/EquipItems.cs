using UnityEngine;

/// <summary>
/// Script used to randomly equip items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Each listed id is equipped once with random quality and level. The component then removes
	/// itself.
	/// </summary>
	void Start ()
	{
		// Only if we have a valid list of items to pick from
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			// InvEquipment is added if absent, so the object needs no setup beforehand.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int rarityLevels = 12;

			// Equip each item in turn
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem template = InvDatabase.FindByID(itemID);

				if (template != null)
				{
					InvGameItem item = new InvGameItem(itemID, template);
					// The int Random.Range excludes the upper bound, so quality is 0..11.
					item.quality = (InvGameItem.Quality)Random.Range(0, rarityLevels);
					item.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// This destroys only this component, and it runs even when the list is empty.
		Destroy(this);
	}
}
