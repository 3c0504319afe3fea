using UnityEngine;

/// <summary>
/// ショップ画面のUI
/// </summary>
public class ShopConst
{
	public class Text
	{
		/// <summary>
		/// Shown after an expansion: {0} the old limit, {1} the new one.
		/// </summary>
		public const string MATERIAL_MAX_UP_FINISH = "Consumables Inventory expanded.\n\n{0} -> {1}";
		public const string EQUIP_MAX_UP_FINISH = "Equipment Inventory expanded.\n\n{0} -> {1}";
		/// <summary>
		/// Yes/No prompts; each costs 10 Crystals.
		/// </summary>
		public const string MATERIAL_MAX_UP_INFO = "Use 10 Crystals\n to expand the Consumables Inventory by 20?";
		public const string EQUIP_MAX_UP_INFO = "Use 10 Crystals\n to expand the Equipment Inventory by 10?";
		public const string CLASS_RECHANGE_INFO = "Use 10 Crystals\n to choose the Ranks once more?";
		/// <summary>
		/// Button captions; the line break is part of the label layout.
		/// </summary>
		public const string EQUIP_MAX_UP_BUTTON = "Expand\nEquipment";
		public const string MATERIAL_MAX_UP_BUTTON = "Expand\nConsumables";
		public const string CLASS_RECHANGE_BUTTON = "Reset\nRank";
	}
}
