/*
 * Holds the scene id, name and title for the status screen, along with the GameObject names of its
 * selection, status and equipment views and of their buttons and labels. The nested Text class
 * holds the display strings for that screen.
 */
using UnityEngine;

/// <summary>
/// ステータス画面のUI
/// </summary>
public class StatusConst
{
	public const int SCENE_ID = 2;
	public const string SCENE_NAME = "Status";
	public const string SCENE_TITLE = "ステータス";

	public const string SELECT_VIEW_OBJECT = "SelectView";
	public const string SELECT_CHAR1_OBJECT = "Button-Char1";
	public const string SELECT_CHAR2_OBJECT = "Button-Char2";
	public const string SELECT_CHAR3_OBJECT = "Button-Char3";

    public const string STATUS_VIEW_OBJECT = "StatusView";

	public const string SELECTED_CHAR_OBJECT = "Button-SelectedChar";
	public const string STATUS_CHAR_INFO = "Label-Info";
	public const string STATUS_CHAR_NAME = "Label-NameText";
	public const string STATUS_CHAR_LV = "Label-LvNum";
	public const string STATUS_CHAR_HP = "Label-HPNum";
	public const string STATUS_CHAR_ATK = "Label-ATKNum";
	public const string STATUS_CHAR_DEF = "Label-DEFNum";
	public const string STATUS_CHAR_WEAPON = "Label-WeaponText";
	public const string STATUS_CHAR_ACCESSORY = "Label-AccessoryText";
    public static string STATUS_BUTTON_2BACK = "Button-toBack";



    //装備変更画面
    public const string EQUIP_VIEW_OBJECT = "EquipView";

	public class Text
	{
		/// <summary>
		/// NGUI markup: [ff0000] colours the bracketed {0} red and [-] restores the previous
		/// colour, so {1} follows in the normal colour.
		/// </summary>
		public const string CLASS_INFO_VIEW = "[ff0000]【{0}】[-]  {1}";
		public const string DONT_CHANGE_EQUIP = "Cannot change Equipment\n during exploration";
		public const string EQUIP_LABEL_OK = "Change";
		public const string EQUIP_LABEL_NG = "Cancel";
	}
}
