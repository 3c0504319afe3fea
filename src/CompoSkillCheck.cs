/*
 * Shows the crafting confirmation panel: a preview of the created item and two rows of three
 * crystal-level buttons, each row with a movable cursor. Start lays out the buttons, caches the UI
 * references and puts both cursors on level 0. SetData copies the preview from a CompoAdditional,
 * and the OnAddSkill and OnRareSkill handlers move a cursor and record the chosen level, which
 * callers read through the two properties. The Press and Release handlers show a help window while
 * held.
 */
using UnityEngine;

public class CompoSkillCheck : MonoBehaviour {
	public	UILabel			m_labelName;
	private UILabel 		m_labelParam;
	private UILabel 		m_labelElement;
	public	UISprite		m_spriteIcon;
	public	UISprite		m_spriteFrame;

	private UILabel 		m_labelAddSkillType1;
	private UILabel 		m_labelAddSkill1;
	private UILabel 		m_labelAddSkillType2;
	private UILabel 		m_labelAddSkill2;
	private UISprite 		m_spriteAddSkillTypeBack1;
	private UISprite 		m_spriteAddSkillTypeBack2;

	private int				m_iAddSkillLevel = 0;
	private GameObject 		m_goCursorAddSkill;
	
	private int				m_iRareSkillLevel = 0;
	private GameObject 		m_goCursorRareSkill;

	private float[]			m_fSkillPos;

	void Start() {
		// 図形のかいず
		float[] lPos = { -165.0f, 0.0f, 107.0f, +214.0f, 0.0f };
		float[] lSca = { 200.0f, 108.0f, 108.0f, 108.0f, 118.0f };
		string sParent = "AddCrystalComp/";
		string[,] arrName2 = {
			{"AddSkillInfoButton", "AddSkillButton1", "AddSkillButton2", "AddSkillButton3", "AddSkillCursor" },
			{"RareSkillInfoButton", "RareSkillButton1", "RareSkillButton2", "RareSkillButton3", "RareSkillCursor" }
		};
		// Only the three level buttons have a child "Label" object that must follow their x
		// position.
		bool[] bText = { false, true, true, true, false };
		for (int i = 0; i < 2; ++i) {
			for (int j = 0; j < 5; ++j) {
				string s = sParent + arrName2[i, j];
				GameObject go;
				go = transform.FindChild (s).gameObject;
				if (go != null) {
					Util.SetPosX (go.transform, lPos[j]);
					Vector3 v = go.transform.localScale;
					v.x = lSca [j];
					go.transform.localScale = v;
				}
				if (bText [j]) {
					go = transform.FindChild (s + "Label").gameObject;
					if (go != null) {
						Util.SetPosX (go.transform, lPos [j]);
					}
				}
			}
		}

		// CreatedItem
		m_labelName = transform.FindChild ("CreatedItem/CreatedItemName").GetComponent<UILabel> ();
		m_labelParam = transform.FindChild ("CreatedItem/CreatedItemParam").GetComponent<UILabel> ();
		m_labelElement = transform.FindChild ("CreatedItem/CreatedItemElement").GetComponent<UILabel> ();
		m_spriteIcon = transform.FindChild ("CreatedItem/CreatedItemIcon").GetComponent<UISprite> ();
		m_spriteFrame = transform.FindChild ("CreatedItem/CreatedItemIconFrame").GetComponent<UISprite> ();

		m_goCursorAddSkill = transform.FindChild ("AddCrystalComp/AddSkillCursor").gameObject;
		m_goCursorRareSkill = transform.FindChild ("AddCrystalComp/RareSkillCursor").gameObject;

		// Read after the layout loop, so these become {0, 107, 214}. The rare-skill cursor reuses
		// them, which works because both rows got the same lPos.
		m_fSkillPos = new float[3];
		for (int i = 0; i < 3; ++i) {
			GameObject go;
			go = transform.FindChild ("AddCrystalComp/AddSkillButton" + (i + 1)).gameObject;
			m_fSkillPos[i] = go.transform.localPosition.x;
		}

		// Puts both cursors on level 0 with no tween time and no sound. This call needs
		// m_fSkillPos and the cursor references, so it must come after them.
		OnSkill (0, 0, false);
		OnSkill (1, 0, false);

		m_labelAddSkillType1 = transform.FindChild ("Status/AddSkillType1").GetComponent<UILabel> ();
		m_labelAddSkill1 = transform.FindChild ("Status/AddSkill1").GetComponent<UILabel> ();
		m_labelAddSkillType2 = transform.FindChild ("Status/AddSkillType2").GetComponent<UILabel> ();
		m_labelAddSkill2 = transform.FindChild ("Status/AddSkill2").GetComponent<UILabel> ();
		m_spriteAddSkillTypeBack1 = transform.FindChild ("Status/AddSkillTypeBack1").GetComponent<UISprite> ();
		m_spriteAddSkillTypeBack2 = transform.FindChild ("Status/AddSkillTypeBack2").GetComponent<UISprite> ();

		// The added-skill labels are shown only when the manager reports a positive percentage at
		// the minimum extra power; both backgrounds start hidden.
		bool bAddedSkillOn = CompoManager.instance.getExPowPercent (Const.EQUIP_EX_POW_MIN) > 0;
		m_labelAddSkillType1.gameObject.SetActive (bAddedSkillOn);
		m_labelAddSkill1.gameObject.SetActive (bAddedSkillOn);
		m_labelAddSkillType2.gameObject.SetActive (bAddedSkillOn);
		m_labelAddSkill2.gameObject.SetActive (bAddedSkillOn);
		m_spriteAddSkillTypeBack1.gameObject.SetActive (false);
		m_spriteAddSkillTypeBack2.gameObject.SetActive (false);
	}	
	
	void Update() {
	}

	// Additionalからコピー
	public void SetData( CompoAdditional additional ){
		// m_goSkillInfoWindow must be assigned before this runs. Each new preview also resets both
		// crystal levels to 0.
		m_goSkillInfoWindow.SetActive (false);

		// カーソル初期化
		OnSkill (0, 0, false);
		OnSkill (1, 0, false);

		m_labelName.text = additional.m_labelName.text;
		m_labelParam.text = additional.GetStatusParamText ();
		m_labelElement.text = additional.GetElementParamText ();
		m_spriteIcon.spriteName = additional.m_spriteIcon.spriteName;
		m_spriteFrame.spriteName = additional.m_spriteFrame.spriteName;

		Debug.Log (this.m_spriteAddSkillTypeBack1);
		// Copies each background's own active flag (activeSelf), not whether it is visible in the
		// scene, so the preview matches the source panel's own setting.
		this.m_spriteAddSkillTypeBack1.gameObject.SetActive (additional.m_spriteAddSkillTypeBack1.gameObject.activeSelf);
		this.m_spriteAddSkillTypeBack2.gameObject.SetActive (additional.m_spriteAddSkillTypeBack2.gameObject.activeSelf);
		this.m_labelAddSkillType1.text = additional.m_labelAddSkillType1.text;
		this.m_labelAddSkill1.text = additional.m_labelAddSkill1.text;
		this.m_labelAddSkillType2.text = additional.m_labelAddSkillType2.text;
		this.m_labelAddSkill2.text = additional.m_labelAddSkill2.text;
	}

	public int addSkillCrystalLevel {
		get { return m_iAddSkillLevel; }
	}
	public int rareSkillCrystalLevel {
		get { return m_iRareSkillLevel; }
	}

	private void OnSkill(int iType, int iLevel, bool bMove = true){
		// During the composition tutorial the call does nothing, so the levels and cursors keep
		// their current values.
		if (Util.IsGameStepCompositionTutorial (false)) {
			return;
		}

		// A move uses a near-zero tween duration; the initial placement uses 0 so the cursor is
		// positioned at once.
		float fTime = (bMove == true) ? 0.0003f : 0;
		if (iType == 0) {
			m_iAddSkillLevel = iLevel;
			Vector3 pos = m_goCursorAddSkill.transform.localPosition;
			// iLevel indexes m_fSkillPos, so it must be 0, 1 or 2; for example level 2 places the
			// cursor at x = 214.
			pos.x = m_fSkillPos [m_iAddSkillLevel];
			Util.UITweenerPreBegin(
				TweenPosition.Begin(m_goCursorAddSkill, fTime, pos)
			);
		} else {
			m_iRareSkillLevel = iLevel;
			Vector3 pos = m_goCursorRareSkill.transform.localPosition;
			pos.x = m_fSkillPos [m_iRareSkillLevel];
			Util.UITweenerPreBegin(
				TweenPosition.Begin(m_goCursorRareSkill, fTime, pos)
			);
		}

		if (bMove) {
			Util.PlaySEofDecision ();
		}
	}

	/// <summary>
	/// The three handlers in each row map buttons 1 to 3 onto levels 0 to 2.
	/// </summary>
	private void OnAddSkill1() {
		OnSkill (0, 0);
	}
	private void OnAddSkill2() {
		OnSkill (0, 1);
	}
	private void OnAddSkill3() {
		OnSkill (0, 2);
	}
	private void OnRareSkill1() {
		OnSkill (1, 0);
	}
	private void OnRareSkill2() {
		OnSkill (1, 1);
	}
	private void OnRareSkill3() {
		OnSkill (1, 2);
	}

	public GameObject m_goSkillInfoWindow;
	public UILabel m_labelSkillInfoWindow;
	/// <summary>
	/// The window stays open only while the button is held; the matching Release handler closes it.
	/// </summary>
	private void PressAddSkillInfo() {
		m_labelSkillInfoWindow.text = CompoConst.ADD_SKILL_UP_INFO;
		m_goSkillInfoWindow.SetActive (true);
	}
	private void ReleaseAddSkillInfo() {
		m_goSkillInfoWindow.SetActive (false);
	}
	private void PressRareSkillInfo() {
		m_labelSkillInfoWindow.text = CompoConst.ADD_RARE_SKILL_INFO;
		m_goSkillInfoWindow.SetActive (true);
	}
	private void ReleaseRareSkillInfo() {
		m_goSkillInfoWindow.SetActive (false);
	}

}
