using UnityEngine;

/// <summary>
/// Additional-reinforcement screen: shows the item the chosen base and materials will make, and
/// lets the player pick up to Util.GetCompoAddCount() of the seven stats, each raised by
/// Util.GetCompoAddParam(). The taps reach OnAddHp … OnAddDark on this object. CompoSkillCheck
/// copies the item display from here, so the child widgets are looked up in Start.
/// </summary>
public class CompoAdditional : MonoBehaviour {
	public	UILabel			m_labelName;
	private UILabel 		m_labelParam;
	private UILabel 		m_labelElement;
	public	UISprite		m_spriteIcon;
	public	UISprite		m_spriteFrame;

	public	UILabel 		m_labelAddSkillType1;
	public	UILabel 		m_labelAddSkill1;
	public	UILabel 		m_labelAddSkillType2;
	public	UILabel 		m_labelAddSkill2;
	public	UISprite 		m_spriteAddSkillTypeBack1;
	public	UISprite 		m_spriteAddSkillTypeBack2;

	private UILabel			m_labelAddInfo;
	private UILabel[]		m_labelAddParams;

	public	ItemInv[]		m_addItemInvs;					// 消費する素材（空きスロットはnull）
	public	bool[]			m_bAddFlag = new bool[7];		// 強化する能力 0:HP 1:ATK 2:DEF 3:Fire 4:Ice 5:Light 6:Dark
	public	int				m_iAddParam;					// 1項目あたりの強化値
	private int				m_iAddCount;					// 選べる項目数

	/// <summary>
	/// Chance in percent that the crafted item gets a state skill (m_iExState) and an element
	/// skill (m_iExElement); EquipInv rolls each once, its kind at random.
	/// </summary>
	public	int				m_iExState;
	public	int				m_iExElement;

	private EquipInv		m_baseInv;

	private static string[] ADD_PARAM_NAME = { "HP", "ATK", "DEF", "Fire", "Ice", "Light", "Dark" };

	void Start() {
		// CreatedItem
		m_labelName = transform.FindChild ("CreatedItem/CreatedItemName").GetComponent<UILabel> ();
		m_labelParam = transform.FindChild ("CreatedItem/CreatedItemParam").GetComponent<UILabel> ();
		m_labelElement = transform.FindChild ("CreatedItem/CreatedItemElement").GetComponent<UILabel> ();
		m_spriteIcon = transform.FindChild ("CreatedItem/CreatedItemIcon").GetComponent<UISprite> ();
		m_spriteFrame = transform.FindChild ("CreatedItem/CreatedItemIconFrame").GetComponent<UISprite> ();

		m_labelAddSkillType1 = transform.FindChild ("Status/AddSkillType1").GetComponent<UILabel> ();
		m_labelAddSkill1 = transform.FindChild ("Status/AddSkill1").GetComponent<UILabel> ();
		m_labelAddSkillType2 = transform.FindChild ("Status/AddSkillType2").GetComponent<UILabel> ();
		m_labelAddSkill2 = transform.FindChild ("Status/AddSkill2").GetComponent<UILabel> ();
		m_spriteAddSkillTypeBack1 = transform.FindChild ("Status/AddSkillTypeBack1").GetComponent<UISprite> ();
		m_spriteAddSkillTypeBack2 = transform.FindChild ("Status/AddSkillTypeBack2").GetComponent<UISprite> ();

		// 強化項目のボタン
		m_labelAddInfo = transform.FindChild ("AddParam/AddInfo").GetComponent<UILabel> ();
		m_labelAddParams = new UILabel[ADD_PARAM_NAME.Length];
		for (int i = 0; i < m_labelAddParams.Length; ++i) {
			m_labelAddParams[i] = transform.FindChild ("AddParam/AddButton" + (i + 1) + "/Label").GetComponent<UILabel> ();
		}
	}

	void Update() {
	}

	/// <summary>
	/// bReset is true when coming from the material screen (the choice starts over) and false when
	/// coming back from the skill check (the choice stays).
	/// </summary>
	public void SetCompoFactor( EquipInv baseInv, ItemInv[] materials, bool bReset ){
		m_baseInv = baseInv;
		m_addItemInvs = materials;

		m_iAddParam = Util.GetCompoAddParam ();
		m_iAddCount = Util.GetCompoAddCount ();

		if (bReset) {
			for (int i = 0; i < m_bAddFlag.Length; ++i) {
				m_bAddFlag[i] = false;
			}
		}

		m_labelName.text = baseInv.name;
		m_spriteIcon.spriteName = ((baseInv.type == Const.EQUIP_TYPE_WEAPON) ? "Weapon" : "Accessory") + "Icon";
		m_spriteFrame.spriteName = Util.GetRealityFrameName (baseInv.rarity);

		// 追加スキル（ステータス／属性）の発現率
		m_iExState = CompoManager.instance.getExPowPercent (Const.EQUIP_EX_POW_MIN);
		m_iExElement = CompoManager.instance.getExPowPercent (Const.EQUIP_EX_POW_MIN);

		m_labelAddSkillType1.text = "Status Skill";
		m_labelAddSkill1.text = string.Format (CompoConst.ADD_SKILL_INFO_FORMAT, " " + m_iExState + "%");
		m_labelAddSkillType2.text = "Element Skill";
		m_labelAddSkill2.text = string.Format (CompoConst.ADD_SKILL_INFO_FORMAT, " " + m_iExElement + "%");
		m_labelAddSkillType1.gameObject.SetActive (m_iExState > 0);
		m_labelAddSkill1.gameObject.SetActive (m_iExState > 0);
		m_labelAddSkillType2.gameObject.SetActive (m_iExElement > 0);
		m_labelAddSkill2.gameObject.SetActive (m_iExElement > 0);
		m_spriteAddSkillTypeBack1.gameObject.SetActive (m_iExState > 0);
		m_spriteAddSkillTypeBack2.gameObject.SetActive (m_iExElement > 0);

		UpdateAddParam ();
	}

	// 能力値（HP ATK DEF）
	public string GetStatusParamText(){
		return GetItemText ("HP", GetParam (0)) +
			   GetItemText ("ATK", GetParam (1)) +
			   GetItemText ("DEF", GetParam (2));
	}

	// 属性値（Fire Ice Light Dark）
	public string GetElementParamText(){
		return GetItemText ("Fire", GetParam (3)) +
			   GetItemText ("Ice", GetParam (4)) +
			   GetItemText ("Light", GetParam (5)) +
			   GetItemText ("Dark", GetParam (6));
	}

	/// <summary>
	/// The value the crafted item will have: the base's, plus every material's, plus m_iAddParam
	/// when the stat is chosen (the same sum Player.compoEquip and CompoMain.createBonus make).
	/// </summary>
	private int GetParam( int iIndex ){
		int[] baseParams = { m_baseInv.hp, m_baseInv.atk, m_baseInv.def, m_baseInv.fire, m_baseInv.ice, m_baseInv.light, m_baseInv.dark };
		int iParam = baseParams[iIndex];
		foreach (ItemInv inv in m_addItemInvs) {
			if (inv != null && inv.item != null) {
				int[] itemParams = { inv.item.hp, inv.item.atk, inv.item.def, inv.item.fire, inv.item.ice, inv.item.light, inv.item.dark };
				iParam += itemParams[iIndex];
			}
		}
		if (m_bAddFlag[iIndex]) {
			iParam += m_iAddParam;
		}
		return iParam;
	}

	private string GetItemText( string str, int i ){
		return i != 0 ? str + ( i > 0 ? "+" : "-" ) + Mathf.Abs(i) + " " : string.Empty;
	}

	private int GetAddFlagCount(){
		int iCount = 0;
		foreach (bool bFlag in m_bAddFlag) {
			if (bFlag) {
				iCount++;
			}
		}
		return iCount;
	}

	// 表示更新
	private void UpdateAddParam(){
		m_labelParam.text = GetStatusParamText ();
		m_labelElement.text = GetElementParamText ();

		m_labelAddInfo.text = string.Format (CompoConst.ADD_PARAM_FORMAT, " +" + m_iAddParam, m_iAddCount - GetAddFlagCount ());
		for (int i = 0; i < m_labelAddParams.Length; ++i) {
			m_labelAddParams[i].text = ADD_PARAM_NAME[i] + (m_bAddFlag[i] ? " +" + m_iAddParam : string.Empty);
		}
	}

	/// <summary>
	/// A tap on a chosen stat takes it back; a tap on another one chooses it while the count
	/// allows.
	/// </summary>
	private void OnAddParam( int iIndex ){
		if (!m_bAddFlag[iIndex] && GetAddFlagCount () >= m_iAddCount) {
			Util.PlaySEofCancel ();
			return;
		}
		m_bAddFlag[iIndex] = !m_bAddFlag[iIndex];
		UpdateAddParam ();
		Util.PlaySEofDecision ();
	}

	private void OnAddHp() {
		OnAddParam (0);
	}
	private void OnAddAtk() {
		OnAddParam (1);
	}
	private void OnAddDef() {
		OnAddParam (2);
	}
	private void OnAddFire() {
		OnAddParam (3);
	}
	private void OnAddIce() {
		OnAddParam (4);
	}
	private void OnAddLight() {
		OnAddParam (5);
	}
	private void OnAddDark() {
		OnAddParam (6);
	}
}
