using UnityEngine;

/// <summary>
/// Stat bonus handed to EquipInv.compoEquip. Not persisted: compoEquip copies the values.
/// </summary>
public class EquipBonus {

	public	int	hp;
	public	int	atk;
	public	int	def;
	public	int	fire;
	public	int	ice;
	public	int	light;
	public	int	dark;

	//----------------
	//素材アイテムのステータスを加算
	/// <summary>
	/// Adds the stats of each material item; an id given twice counts twice. null adds nothing
	/// (Player.compoEquip passes its default null here).
	/// </summary>
	public	void	addItemBonus(int[] itemIds) {
		if (itemIds == null) {
			return;
		}
		foreach (int id in itemIds) {
			Item item = Item.ID(id);
			hp		+= item.hp;
			atk		+= item.atk;
			def		+= item.def;
			fire	+= item.fire;
			ice		+= item.ice;
			light	+= item.light;
			dark	+= item.dark;
		}
	}

}
