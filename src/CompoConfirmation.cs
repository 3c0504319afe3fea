/*
 * Shows the confirmation before crafting. SetData copies the name, icon and rarity frame that a
 * CompoSkillCheck already shows, then turns its two chosen boost levels into crystal counts. Both
 * Start methods must have run first, because the widgets are only looked up there.
 */
using UnityEngine;

/// <summary>
/// Confirmation screen before crafting: the item about to be made, copied from a CompoSkillCheck
/// in SetData, and the crystals its chosen boosts cost (5 for level 1, 10 for level 2, as
/// CompoMain charges them).
/// </summary>
public class CompoConfirmation : MonoBehaviour {
	private UILabel		m_labelName;
	private UISprite	m_spriteIcon;
	private UISprite	m_spriteFrame;
	private UILabel		m_labelAddSkillCrystal;
	private UILabel		m_labelRareSkillCrystal;
	private UILabel		m_labelCrystal;

	void Start() {
		// CreatedItem
		m_labelName = transform.FindChild ("CreatedItem/CreatedItemName").GetComponent<UILabel> ();
		m_spriteIcon = transform.FindChild ("CreatedItem/CreatedItemIcon").GetComponent<UISprite> ();
		m_spriteFrame = transform.FindChild ("CreatedItem/CreatedItemIconFrame").GetComponent<UISprite> ();

		// Crystal
		m_labelAddSkillCrystal = transform.FindChild ("Crystal/AddSkillCrystal").GetComponent<UILabel> ();
		m_labelRareSkillCrystal = transform.FindChild ("Crystal/RareSkillCrystal").GetComponent<UILabel> ();
		m_labelCrystal = transform.FindChild ("Crystal/CrystalInfo").GetComponent<UILabel> ();
	}

	void Update() {
	}

	// SkillCheckからコピー
	public void SetData( CompoSkillCheck skillCheck ){
		// Copies from the CompoSkillCheck widgets rather than from item data, so this screen
		// always matches what the previous screen showed.
		m_labelName.text = skillCheck.m_labelName.text;
		m_spriteIcon.spriteName = skillCheck.m_spriteIcon.spriteName;
		m_spriteFrame.spriteName = skillCheck.m_spriteFrame.spriteName;

		int iAddCrystal = GetNeedCrystal (skillCheck.addSkillCrystalLevel);
		int iRareCrystal = GetNeedCrystal (skillCheck.rareSkillCrystalLevel);

		m_labelAddSkillCrystal.text = "Skill rate up: " + iAddCrystal + " Crystal(s)";
		m_labelRareSkillCrystal.text = "Skill rank up: " + iRareCrystal + " Crystal(s)";

		// The sum picks the prompt. For example, add level 1 and rare level 2 give 5 + 10 = 15,
		// and " 15" is put into the CHECK_CRYSTAL_COMPO_START format. A sum of 0 uses the fixed
		// no-crystal text.
		if (iAddCrystal + iRareCrystal > 0) {
			m_labelCrystal.text = string.Format (CompoConst.CHECK_CRYSTAL_COMPO_START, " " + (iAddCrystal + iRareCrystal));
		} else {
			m_labelCrystal.text = "No Crystals used.\n\n Start Crafting.";
		}
	}

	// レベル → 結晶数（0:0 1:5 2:10）
	private int GetNeedCrystal( int iLevel ){
		// Any level other than 1 or 2, negative ones included, costs nothing.
		return iLevel == 1 ? CompoConst.COMPO_NEED_CRYSTAL1 : iLevel == 2 ? CompoConst.COMPO_NEED_CRYSTAL2 : 0;
	}
}
