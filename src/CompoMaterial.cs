/*
 * Drives one material slot on the crafting screen. Start caches its child labels and sprites and
 * clears the slot. SetItemType shows a placeholder name and icon for a material category, and
 * SetItemData then fills in a real inventory item. Start must run before either setter, because
 * both write through the cached references.
 */
using UnityEngine;

public class CompoMaterial : MonoBehaviour {
	public	int			iType;
	private UILabel		m_labelName;
	private UILabel		m_labelParam;
	private UISprite	m_spriteIcon;
	private UISprite	m_spriteFrame;
	public	ItemInv		m_itemInv;

	// Use this for initialization
	void Start(){
		m_labelName = transform.FindChild ("MaterialName").GetComponent<UILabel>();
		m_labelParam = transform.FindChild ("MaterialParam").GetComponent<UILabel> ();
		m_spriteIcon = transform.FindChild ("MaterialIcon").GetComponent<UISprite>();
		m_spriteFrame = transform.FindChild ("MaterialIconFrame").GetComponent<UISprite>();

		InitData ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// 初期化
	public void InitData() {
		// Also called at the start of SetItemType, so every type or item change first wipes the
		// previous text, frame and item.
		m_labelName.text = string.Empty;
		m_labelParam.text = string.Empty;
		m_spriteIcon.spriteName = "BlankIcon";
		m_spriteFrame.spriteName = Util.GetRealityFrameName(0);
		m_itemInv = null;
	}

	// アイテムタイプの設定
	public void SetItemType( int iType ){
		// The reset clears m_itemInv, which is why SetItemData assigns the item only after this
		// call. Types other than the five listed keep the blank icon and empty name.
		this.InitData ();
		this.iType = iType;
		if (iType == Const.ITEM_TYPE_METAL) {
			m_labelName.text = "(Metal)";
			m_spriteIcon.spriteName = "MetalIcon";
		} else if (iType == Const.ITEM_TYPE_PLANT) {
			m_labelName.text = "(Plant)";
			m_spriteIcon.spriteName = "PlantIcon";
		} else if (iType == Const.ITEM_TYPE_WATER) {
			m_labelName.text = "(Liquid)";
			m_spriteIcon.spriteName = "WaterIcon";
		} else if (iType == Const.ITEM_TYPE_JEWEL) {
			m_labelName.text = "(Gem)";
			m_spriteIcon.spriteName = "JewelIcon";
		} else if (iType == Const.ITEM_TYPE_VIRUS) {
			m_labelName.text = "(Virus)";
			m_spriteIcon.spriteName = "VirusIcon";
		}
	}

	// アイテムデータ設定
	public void SetItemData( ItemInv inv ){
		// inv must be non-null. The type placeholder is applied first and is then overwritten by
		// the real name.
		this.SetItemType (inv.item.type);
		this.m_itemInv = inv;

		this.m_labelName.text = inv.item.name;
		// Stats that are zero add nothing, so only the item's non-zero stats appear, one per line.
		this.m_labelParam.text = this.GetItemText ("HP", inv.item.hp) +
								 this.GetItemText ("ATK", inv.item.atk) +
								 this.GetItemText ("DEF", inv.item.def) +
								 this.GetItemText ("Fire", inv.item.fire) +
								 this.GetItemText ("Ice", inv.item.ice) +
								 this.GetItemText ("Light", inv.item.light) +
								 this.GetItemText ("Dark", inv.item.dark);

		this.SetReality (inv.rarity);
	}
	/// <summary>
	/// Builds one stat line from its sign and absolute value; for example ("ATK", -3) gives
	/// "ATK-3\n", and ("HP", 5) gives "HP+5\n".
	/// </summary>
	private string GetItemText( string str, int i ){
		if( i != 0 ){
			return str + (i > 0 ? "+" : "-") + Mathf.Abs (i) + "\n";
		}
		return string.Empty;
	}

	// レアリティの設定
	public void SetReality( int iReality ){
		this.m_spriteFrame.spriteName = Util.GetRealityFrameName (iReality);
	}
}
