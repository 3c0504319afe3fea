using UnityEngine;

/// <summary>
/// Base-equipment slot of the material screen: the chosen blueprint's icon, name, stats and rarity
/// frame, the kinds of material its slots take, and the coins the craft needs. The child widgets
/// are looked up in Start, so the setters must not run before Start (as in CompoMaterial).
/// </summary>
public class CompoBase : MonoBehaviour {
	private UILabel		m_labelName;
	private UILabel		m_labelParam;
	private UILabel		m_labelPrice;
	private UISprite	m_spriteIcon;
	private UISprite	m_spriteFrame;
	private UISprite[]	m_spriteMaterialTypes;
	public	EquipInv	m_equipInv;
	public	bool		m_bSelected;

	// Use this for initialization
	void Start(){
		m_labelName = transform.FindChild ("BaseName").GetComponent<UILabel>();
		m_labelParam = transform.FindChild ("BaseParam").GetComponent<UILabel> ();
		m_labelPrice = transform.FindChild ("BasePrice").GetComponent<UILabel> ();
		m_spriteIcon = transform.FindChild ("BaseIcon").GetComponent<UISprite>();
		m_spriteFrame = transform.FindChild ("BaseIconFrame").GetComponent<UISprite>();

		m_spriteMaterialTypes = new UISprite[4];
		for (int i = 0; i < m_spriteMaterialTypes.Length; ++i) {
			m_spriteMaterialTypes[i] = transform.FindChild ("MaterialType" + (i + 1)).GetComponent<UISprite>();
		}

		SetItemType (Const.EQUIP_TYPE_WEAPON);
	}

	// Update is called once per frame
	void Update () {

	}

	// 装備タイプの設定（未選択に戻す）
	public void SetItemType( int iType ){
		m_equipInv = null;
		m_bSelected = false;

		if (iType == Const.EQUIP_TYPE_WEAPON) {
			m_labelName.text = "(Weapon)";
			m_spriteIcon.spriteName = "WeaponIcon";
		} else {
			m_labelName.text = "(Armor)";
			m_spriteIcon.spriteName = "AccessoryIcon";
		}
		m_labelParam.text = string.Empty;
		m_labelPrice.text = string.Empty;
		m_spriteFrame.spriteName = Util.GetRealityFrameName(0);

		SetMaterialType (new int[]{ -1, -1, -1, -1 });
	}

	// 装備データ設定
	public void SetItemData( EquipInv inv ){
		// SetItemType clears m_equipInv, so the reference is stored after it.
		this.SetItemType (inv.type);
		this.m_equipInv = inv;
		this.m_bSelected = true;

		this.m_labelName.text = inv.name;
		this.m_labelParam.text = this.GetItemText ("HP", inv.hp) +
								 this.GetItemText ("ATK", inv.atk) +
								 this.GetItemText ("DEF", inv.def) +
								 this.GetItemText ("Fire", inv.fire) +
								 this.GetItemText ("Ice", inv.ice) +
								 this.GetItemText ("Light", inv.light) +
								 this.GetItemText ("Dark", inv.dark);
		this.m_spriteFrame.spriteName = Util.GetRealityFrameName (inv.rarity);

		// No material is slotted yet.
		this.SetPrice (0);
	}
	private string GetItemText( string str, int i ){
		if( i != 0 ){
			return str + (i > 0 ? "+" : "-") + Mathf.Abs (i) + "\n";
		}
		return string.Empty;
	}

	// 素材タイプの設定（-1 = 使わないスロット）
	public void SetMaterialType( int[] iTypes ){
		for (int i = 0; i < m_spriteMaterialTypes.Length; ++i) {
			int iType = (i < iTypes.Length) ? iTypes[i] : -1;
			m_spriteMaterialTypes[i].gameObject.SetActive (iType != -1);
			m_spriteMaterialTypes[i].spriteName = GetMaterialIconName (iType);
		}
	}
	private string GetMaterialIconName( int iType ){
		if (iType == Const.ITEM_TYPE_METAL) {
			return "MetalIcon";
		} else if (iType == Const.ITEM_TYPE_PLANT) {
			return "PlantIcon";
		} else if (iType == Const.ITEM_TYPE_WATER) {
			return "WaterIcon";
		} else if (iType == Const.ITEM_TYPE_JEWEL) {
			return "JewelIcon";
		} else if (iType == Const.ITEM_TYPE_VIRUS) {
			return "VirusIcon";
		}
		return "BlankIcon";
	}

	/// <summary>
	/// iPrice is the sum of the slotted materials' prices; the base's own price is added here, so
	/// the label shows the coins the craft needs (CompoMain.GetNeedCoin).
	/// </summary>
	public void SetPrice( int iPrice ){
		if (m_equipInv == null) {
			m_labelPrice.text = string.Empty;
			return;
		}
		m_labelPrice.text = (m_equipInv.price + iPrice).ToString ();
	}
}
