/*
 * Drives a three-page character status screen and its equipment-change flow. A horizontally sprung
 * panel holds one page per character, and a select panel can replace it. Button handlers switch
 * the layout or open a shared item list for the weapon or accessory slot. Each frame, Update works
 * out whether the panel has settled on a page and shows or hides the page arrows. In the EQUIP
 * phase it waits for the list to close, shows a confirm window comparing the current and chosen
 * item, and applies or reopens the choice from the answer that OnEquipChangeYes or OnEquipChangeNo
 * stored. A numbered tutorial sequence also advances one step at a time inside Update.
 */
using UnityEngine;

public class StatusMain : MainSceneBehaviour
{
	enum PHASE
	{
		SELECT,
		STATUS,
		EQUIP
	}

	/// <summary>
	/// Set in Initialize from Player.instance; every method that reads characters or inventories
	/// needs Initialize to have run first.
	/// </summary>
	Player _player;

	// _______________________________________________________ //

	public SpringPanel m_statusPanel;
	public SpringPosition m_selectPanel;

	/// <summary>
	/// Offset used to push a panel off-screen vertically: the status panel moves up by it and the
	/// select panel moves down by it.
	/// </summary>
	private float m_fHideLength = 960.0f;
	/// <summary>
	/// Width of one character page; it matches the 640 used by the page arithmetic in Update,
	/// SetEquipListW/A and the arrow buttons.
	/// </summary>
	private float m_fGridCelWidth = 640.0f;

	/// <summary>
	/// Starts in STATUS because Initialize opens page 0 directly and keeps the select panel
	/// inactive.
	/// </summary>
	private StatusMain.PHASE m_phase = StatusMain.PHASE.STATUS;

	/// <summary>
	/// Page index captured when an equip list is opened; Update uses it to read and change that
	/// character's equipment.
	/// </summary>
	private int m_iSelectCharID;

	private ItemSelectView m_list;

	/// <summary>
	/// Recomputed at the start of every Update; while true, the page, equip and back buttons ignore
	/// input.
	/// </summary>
	private bool m_bStatusPaneMoving = false;

	// 装備 or アクセ 選択.
	public bool m_bSelectWeapon;

	// 左右画像.
	private GameObject m_goRightArrow;
	private GameObject m_goLeftArrow;

	// チュートリアル.
	private int m_iTutorialPhase;
	private float m_fTime;

	// _______________________________________________________ //

	// 装備変更確認ウィンドウ用.
	public GameObject m_equipPanel;
	private GameObject m_goEquipShade;
	private GameObject m_goEquipFrame;
	private ItemSelectViewCell m_nowEquip;
	private UILabel m_nowSkillLabel;
	private UISprite m_nowSkillSprite;
	private ItemSelectViewCell m_nextEquip;
	private UILabel m_nextSkillLabel;
	private UISprite m_nextSkillSprite;
	
	private EquipInv m_einvNowEquip;
	private EquipInv m_einvNextEquip;
	/// <summary>
	/// Written only by OnEquipChangeYes/No and reset to 0 by OpenEquipWindow and CloseEquipWindow,
	/// so only the first answer per window counts.
	/// </summary>
	private int m_iEquipChange;//0:無 1:装備する -1:しない
	/// <summary>
	/// Separates the two EQUIP sub-steps in Update: open the window once the list closes, then wait
	/// for an answer.
	/// </summary>
	private bool m_bEquipWindowOpened;

	public UILabel m_labelEquipChoiceOK;
	public UILabel m_labelEquipChoiceNG;

	/// <summary>
	/// Width limit passed to Util.AdjustXUILabelScale for the base names of the weapon and
	/// accessory.
	/// </summary>
	private float equipNameMax = 265;

	// ************************************************************ //

	private void Start()
	{
		// Registers the scene before Initialize so that SceneManager members are in place for the
		// rest of setup.
		RegisterSceneManager ("Status");

		Initialize ();
	}

	/// <summary>
	/// Caches the child widgets of the confirm window by path and starts the frame at scale zero
	/// with a near-instant tween, so it stays hidden until OpenEquipWindow scales it up.
	/// </summary>
	private void InitEquipWindow()
	{
		m_goEquipShade = m_equipPanel.transform.FindChild("Shade").gameObject;
		m_goEquipFrame = m_equipPanel.transform.FindChild("Frame").gameObject;
		m_nowEquip = m_goEquipFrame.transform.FindChild("EquipFrame1/ItemListViewCell").GetComponent<ItemSelectViewCell>();
		m_nowSkillLabel = m_goEquipFrame.transform.FindChild("EquipFrame1/SkillLabel").GetComponent<UILabel>();
		m_nowSkillSprite = m_goEquipFrame.transform.FindChild("EquipFrame1/SkillWindow").GetComponent<UISprite>();
		m_nextEquip = m_goEquipFrame.transform.FindChild("EquipFrame2/ItemListViewCell").GetComponent<ItemSelectViewCell>();
		m_nextSkillLabel = m_goEquipFrame.transform.FindChild("EquipFrame2/SkillLabel").GetComponent<UILabel>();
		m_nextSkillSprite = m_goEquipFrame.transform.FindChild("EquipFrame2/SkillWindow").GetComponent<UISprite>();
		m_goEquipShade.SetActive(false);
		Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin(m_goEquipFrame, 0.00001f, Vector3.zero) );
		m_labelEquipChoiceOK.text = StatusConst.Text.EQUIP_LABEL_OK;
		m_labelEquipChoiceNG.text = StatusConst.Text.EQUIP_LABEL_NG;
	}

	private void Update()
	{
		// Fetched lazily from SceneManager; the EQUIP phase and tutorial steps 5 and 6 below need
		// it.
		if( m_list == null )
		{
			m_list = SceneManager.itemSelectView;
		}

		m_bStatusPaneMoving = true;

		if (m_statusPanel != null)
		{
			// The panel counts as settled when its x is within 15 units of a multiple of 640. For
			// x = -640: 320 - (640+320)%640 = 0, so it is settled. For x = -320: 320 - 640%640 =
			// 320, so it is still moving. For x = -630: 320 - 950%640 = 10, so it is treated as
			// settled.
			int iPaneX= ( int ) m_statusPanel.transform.localPosition.x;
			
			iPaneX = 320 - ( Mathf.Abs( iPaneX ) + 320 ) % 640 ;
			
			if ( -15 < iPaneX && iPaneX < 15 )
			{
				m_bStatusPaneMoving = false;
			}
		}

		if( Util.IsGameStepStatusTutorial() == false )
		{
			// 左右画像表示.
			switch( ( - (int)m_statusPanel.target.x + 320 ) / 640 )
			{
			case 0:
				m_goLeftArrow.SetActive( false );
				m_goRightArrow.SetActive( true );
				break;

			case 1:
				m_goLeftArrow.SetActive( true );
				m_goRightArrow.SetActive( true );
				break;
			
			case 2:
				m_goLeftArrow.SetActive( true );
				m_goRightArrow.SetActive( false );
				break;
			}
		}

		switch ( m_phase )
		{
		case StatusMain.PHASE.SELECT:
			break;
		
		case StatusMain.PHASE.STATUS:
			break;

		case StatusMain.PHASE.EQUIP:
			// The list being shown blocks everything else; the work below starts only after the
			// player has left it.
			if( m_list.IsRunning() == false )
			{
				if( m_bEquipWindowOpened == false )
				{
					m_einvNextEquip = null;
					// The slot that is compared is chosen by m_bSelectWeapon, which SetEquipListW
					// or SetEquipListA set when the list was opened.
					m_einvNowEquip = _player.characters[m_iSelectCharID].getEquipInv( m_bSelectWeapon ? Const.EQUIP_TYPE_WEAPON : Const.EQUIP_TYPE_ACCE );
					if( m_list.GetSelectedItem(0) != null && m_list.GetSelectedItem(0).equipInv != null )//0はブランクだったり
					{
						m_einvNextEquip = m_list.GetSelectedItem(0).equipInv;
					}
					// The window opens only when something was picked and at least one side is a
					// real item. Swapping a blank for a blank, or picking nothing, just returns to
					// STATUS without a prompt.
					if( m_einvNextEquip != null && (m_einvNowEquip.equipId != Const.EQUIP_BLANK_ID||m_einvNextEquip.equipId != Const.EQUIP_BLANK_ID ) )
					{
						SceneManager.messageSystem.commonInfoBar.HideBackHome();
						OpenEquipWindow();
					}
					else
					{
						ChangePhase( StatusMain.PHASE.STATUS );
					}
				}
				else if( m_iEquipChange != 0 )
				{
					// Positive answer: a blank selection clears the slot, and any other item is
					// equipped with the equip sound. The page is then redrawn so that the stats
					// reflect the change.
					if( m_iEquipChange > 0 )
					{
						if( m_list.GetSelectedItem(0) != null && m_list.GetSelectedItem(0).equipInv != null )
						{
							if( m_list.GetSelectedItem(0) != null && m_list.GetSelectedItem(0).equipInv.equipId == Const.EQUIP_BLANK_ID )
							{
								_player.characters[m_iSelectCharID].setBlankEquipInv( m_bSelectWeapon ? Const.EQUIP_TYPE_WEAPON : Const.EQUIP_TYPE_ACCE );
							}
							else
							{
								Util.PlaySEofEquiped ();
								_player.characters[m_iSelectCharID].setEquipInv( m_list.GetSelectedItem(0).equipInv );
							}
							ResetStatusView();
						}
						CloseEquipWindow();
						ChangePhase ( StatusMain.PHASE.STATUS );
						// m_iTutorialPhase is 0 only outside the tutorial, so the back/home bar
						// stays hidden while the tutorial runs.
						if( m_iTutorialPhase == 0 )
						{
							SceneManager.messageSystem.commonInfoBar.ShowBackHome();
						}
					}
					else
					{
						if( m_iTutorialPhase == 0 )
						{
							SceneManager.messageSystem.commonInfoBar.ShowBackHome();
						}
						// Negative answer: the same list is rebuilt and the phase stays EQUIP, so
						// the player can choose again and this branch starts over when the list
						// closes.
						if( m_bSelectWeapon )
						{
							SetEquipListW();
						}
						else
						{
							SetEquipListA();
						}
						CloseEquipWindow();
					}
				}
			}
			break;
		}

		// Tutorial sequence, advanced one step per satisfied condition. Step 1 locks dragging and
		// shows the first text. Steps 2 to 4 chain texts and then point an arrow at the equip
		// button. Step 5 waits for the list to open. Step 6 waits for the flow to finish. Step 7
		// leaves to the menu. Step 8 has no case, so the sequence stops there.
		switch ( m_iTutorialPhase )
		{
		case 1:
			// カラ押し禁止.
			m_statusPanel.GetComponent< UIDraggablePanel >().enabled = false;
			Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.STATUS_0 );
			
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
			
			m_iTutorialPhase++;
			break;
		
		case 2:
			if( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.STATUS_0 ) )
			{
				m_iTutorialPhase++;
			}
			break;
		
		case 3:
			Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.STATUS_1 );
			
			m_iTutorialPhase++;
			break;
		
		case 4:
			if( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.STATUS_1 ) )
			{
				SceneManager.messageSystem.BeginTutorialArrow( 40, -130 );
				
				m_iTutorialPhase++;
			}
			break;
		
		case 5:
			if( m_list.IsRunning() )
			{
				SceneManager.messageSystem.EndTutorialArrow();
				
				m_iTutorialPhase++;
			}
			break;
		
		case 6:
			if( ( m_list.IsRunning() == false ) && ( m_phase != PHASE.EQUIP ) )
			{
				// The tutorial counts as done only once this character's weapon slot is filled;
				// otherwise it goes back to step 3 and repeats the text and arrow.
				if( _player.noman.getEquipInv( Const.EQUIP_TYPE_WEAPON ).equipId == Const.EQUIP_BLANK_ID )
				{
					m_iTutorialPhase = 3;
				}
				else
				{
					Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.STATUS_2 );
					
					m_iTutorialPhase++;
					m_fTime = 0.0f;
					
					// The game step moves on as soon as the final text starts; leaving the scene
					// waits for step 7.
					Util.ChangeNextStep();
				}
			}
			break;
		
		case 7:
			if ( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.STATUS_2 ) )
			{
				thisSceneManager.ChangeSceneMenu();
				
				m_iTutorialPhase++;
			}
			break;
		}
	}

	/// <summary>
	/// Select labels are filled before the status pages; both read _player, which Initialize sets
	/// before calling this.
	/// </summary>
	void InitData()
	{
		InitSelectView();

		ResetStatusView();
	}

	// セットと添字の規約.
	void InitSelectView()
	{
		// Labels "CharSelect1" to "CharSelect3" map to characters 0 to 2.
		for( int i = 0; i < 3; i++ )
		{
			string strControlName = "CharSelect" + ( i + 1 ).ToString();

			Transform tControl = m_selectPanel.transform.Find( strControlName );

			UILabel ui = tControl.GetComponentInChildren< UILabel >();
			if ( ui != null )
			{
				tControl.GetComponentInChildren< UILabel >().text = _player.characters[ i ].name;
			}
		}
	}

	void ResetStatusView()
	{
		// Rebuilds all three pages, "CharStatus1" to "CharStatus3", from the current character
		// data. It is called at start and after every confirmed equipment change.
		for( int i = 0; i < 3; i++ )
		{
			string strMakingPath = ( i == 0 ? "norman_" : ( i == 1 ? "celis_" : "lily_" ) ); 
			Character cCharacter = _player.characters[ i ];
			string strControlName = "CharStatus" + ( i + 1 ).ToString();
			
			Transform tControl = m_statusPanel.GetComponentInChildren< UIGrid >().transform.Find( strControlName );
			
			// 名前.
			string strParts = "CharNameInitial";
			UISprite uis = tControl.Find( strParts ).GetComponent< UISprite >();
			
			// Sprite suffix from class rank. Rank 2 gives 4 or 5 depending on whether
			// classType/100 is 1. Rank 1 gives 2 or 3 depending on whether classType/10 is 1.
			// Otherwise it is 1. For example, rank 1 with classType 12 gives 12/10 = 1, so the
			// suffix is 2.
			int iNumPlus = 1;
			if( Util.GetClassRank( i ) == 2 )
			{
				if( cCharacter.classType/100 == 1 )
				{
					iNumPlus = 4;
				}
				else
				{
					iNumPlus = 5;
				}
			}
			else if( Util.GetClassRank( i ) == 1 )
			{
				if( cCharacter.classType/10 == 1 )
				{
					iNumPlus = 2;
				}
				else
				{
					iNumPlus = 3;
				}
			}
			Debug.Log( iNumPlus );
			uis.spriteName = strMakingPath + ( iNumPlus ); 
			// Both name sprites are sized to their atlas inner rectangle. vec then carries the
			// initial's position shifted right by its width plus 5, which is where the name sprite
			// is placed.
			Vector3 vec = uis.transform.localScale;
			vec.x = uis.GetAtlasSprite().inner.width;
			vec.y = uis.GetAtlasSprite().inner.height;
			uis.transform.localScale = vec;
			vec = uis.transform.localPosition;
			vec.x += uis.GetAtlasSprite().inner.width + 5;// スペース入れます
			
			strParts = "CharName";
			uis = tControl.Find( strParts ).GetComponent< UISprite >(); 
			uis.spriteName = strMakingPath + 0; 
			// 名前座標調整.
			uis.transform.localPosition = vec;
			vec = uis.transform.localScale;
			vec.x = uis.GetAtlasSprite().inner.width;
			vec.y = uis.GetAtlasSprite().inner.height;
			uis.transform.localScale = vec;
			
			// 職業説明.
			strParts = "ClassCaption/Label-Info";
			UILabel uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.caption;
			
			// スキルの描画.
			uil.text = string.Empty;
			// The index advances after every check whether or not the class skill is owned, so
			// slots 0 to 4 in CLASS_SKILL_INFO always match the five class types. Newlines go only
			// between the entries that are shown.
			int iClassNum = 0;

			// ブランクなし.
			if( Util.HaveClassSkill( i, Const.CLASS_TYPE.ELEMENTARY_CLASS ) )
			{
				if( uil.text.Length != 0 )
				{
					uil.text += "\n";
				}
				
				uil.text += GetClassInfo( i, iClassNum ); 
			}
			
			iClassNum++;
			
			if( Util.HaveClassSkill( i, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA ) )
			{
				if( uil.text.Length != 0 )
				{
					uil.text += "\n";
				}
				
				uil.text += GetClassInfo( i, iClassNum ); 
			}
			
			iClassNum++;
			
			if( Util.HaveClassSkill( i, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB ) )
			{
				if( uil.text.Length != 0 )
				{
					uil.text += "\n";
				}
				
				uil.text += GetClassInfo( i, iClassNum ); 
			}

			iClassNum++;
			
			if( Util.HaveClassSkill( i, Const.CLASS_TYPE.HIGH_CLASS_TYPEX ) )
			{
				if( uil.text.Length != 0 )
				{
					uil.text += "\n";
				}
				
				uil.text += GetClassInfo( i, iClassNum ); 
			}
			
			iClassNum++;
			
			if( Util.HaveClassSkill( i, Const.CLASS_TYPE.HIGH_CLASS_TYPEY ) )
			{
				if( uil.text.Length != 0 )
				{
					uil.text += "\n";
				}
				
				uil.text += GetClassInfo( i, iClassNum ); 
			}
			
			// レベル.
			strParts = "CharParam/ParamCell1/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.level.ToString ();
			
			// ネクスト.
			strParts = "CharParam/ParamCell2/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			// Remaining experience to the next table entry. When level+1 is past the end of
			// CHARA_EXP_TABLE the character is at the cap, and "---" is shown instead of indexing
			// out of range.
			if( ( cCharacter.level + 1 ) < Const.CHARA_EXP_TABLE.Length )
			{
				uil.text = string.Empty + ( Const.CHARA_EXP_TABLE[ cCharacter.level + 1 ] - cCharacter.exp );
			}
			else
			{
				uil.text = "---";
			}
			
			// HP.
			strParts = "CharParam/ParamCell3/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.hp.ToString();
			// Shows the total, then in parentheses the total minus the equipment part. For
			// example, hp 120 with equipHp 20 shows "120 ( 100 )".
			uil.text += " ( " + ( cCharacter.hp - cCharacter.equipHp ) + " )";
			// ATK.
			strParts = "CharParam/ParamCell4/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.atk.ToString();
			uil.text += " ( " + ( cCharacter.atk - cCharacter.equipAtk ) + " )";
			// DEF.
			strParts = "CharParam/ParamCell5/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.def.ToString();
			uil.text += " ( " + ( cCharacter.def - cCharacter.equipDef ) + " )";
			
			// 増減.
			// The change columns are always cleared and hidden on refresh.
			strParts = "CharParam/ParamCell3/addvalue";
			tControl.Find( strParts ).GetComponent< UILabel >().text = string.Empty;
			strParts = "CharParam/ParamCell3/addtag";
			tControl.Find( strParts ).GetComponent< UILabel >().enabled = false;
			
			strParts = "CharParam/ParamCell4/addvalue";
			tControl.Find( strParts ).GetComponent< UILabel >().text = string.Empty;
			strParts = "CharParam/ParamCell4/addtag";
			tControl.Find( strParts ).GetComponent< UILabel >().enabled = false;
			
			strParts = "CharParam/ParamCell5/addvalue";
			tControl.Find( strParts ).GetComponent< UILabel >().text = string.Empty;
			strParts = "CharParam/ParamCell5/addtag";
			tControl.Find( strParts ).GetComponent< UILabel >().enabled = false;
			
			// 属性.
			// Fire.
			strParts = "CharElement/ParamCell2/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.fire.ToString ();
			// Ice.
			strParts = "CharElement/ParamCell3/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.ice.ToString ();
			// Light.
			strParts = "CharElement/ParamCell4/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.light.ToString ();
			// Dark.
			strParts = "CharElement/ParamCell5/value";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = cCharacter.dark.ToString ();
			
			// 装備_____________________________________________________________________ //
			// Weapon.
			string strCapText = Util.GetExPrefixName( cCharacter.weapon );
			string strBaseName;
			string strPrefix;
			
				strPrefix =
					Const.EQUIP_EX_ELEMENT_NAME[ cCharacter.weapon.exElement, cCharacter.weapon.exElementPow ];
				strPrefix += ( strPrefix.Length != 0 )? " " : string.Empty;
				strPrefix += Const.EQUIP_EX_STATE_NAME[ cCharacter.weapon.exState, cCharacter.weapon.exStatePow ] + " ";
				
				strBaseName = cCharacter.weapon.name.Replace( strPrefix, string.Empty );
			
			strParts = "CharEquip/Button-WeaponEquip/Label-WeaponCapText";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = strCapText;
			strParts = "CharEquip/Button-WeaponEquip/Label-WeaponText";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = strBaseName;

			Util.AdjustXUILabelScale(strBaseName, uil, equipNameMax);
			
			// Accs.
			strCapText = Util.GetExPrefixName( cCharacter.acce );
			strPrefix = Const.EQUIP_EX_ELEMENT_NAME[ cCharacter.acce.exElement, cCharacter.acce.exElementPow ];
			strPrefix += (strPrefix.Length != 0)? " " : string.Empty;
			strPrefix += Const.EQUIP_EX_STATE_NAME[ cCharacter.acce.exState, cCharacter.acce.exStatePow ] + " ";
			
			strBaseName = cCharacter.acce.name.Replace( strPrefix, string.Empty );
			
			strParts = "CharEquip/Button-AccessoryEquip/Label-AccessoryCapText";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = strCapText;
			strParts = "CharEquip/Button-AccessoryEquip/Label-AccessoryText";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = strBaseName;

			Util.AdjustXUILabelScale(strBaseName, uil, equipNameMax);
			
			
			// 装備_____________________________________________________________________ //
			// Weapon.
			int iKind = 0;
			int iPow = 0;
			
			// Each weapon and accessory skill line uses NGUI colour markup: a colour code from the
			// COLOR table, the bracketed type name, "[-]" to end the colour, then the skill text.
			// A line is added only when the name table entry for that kind and power is non-empty.
			string strType = string.Empty;
			string strSkill = string.Empty;
			
			strParts = "CharCaption/Label-WInfo";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = string.Empty;
			
			iKind = cCharacter.weapon.exElement;  
			iPow = cCharacter.weapon.exElementPow;
			
			strType = Const.EQUIP_EX_ELEMENT_NAME[ iKind, iPow ];
			strSkill = Util.GetElementSkillInfo( cCharacter.weapon );
			if( strType != string.Empty )
			{
				uil.text += Const.EQUIP_EX_ELEMENT_COLOR[ iKind ] + "【" +
					strType + "】[-]  " + strSkill + "\n" ;
			}
			
			iKind = cCharacter.weapon.exState;  
			iPow = cCharacter.weapon.exStatePow;
			
			strType = Const.EQUIP_EX_STATE_NAME[ iKind, iPow ];
			strSkill = Util.GetStateSkillInfo( cCharacter.weapon );
			if( strType != string.Empty )
			{
				uil.text += Const.EQUIP_EX_STATE_COLOR[ iKind ] + "【" +
					strType + "】[-]  " + strSkill + "\n" ;
			}
			
			// Accs.
			strParts = "CharCaption/Label-AInfo";
			uil = tControl.Find( strParts ).GetComponent< UILabel >();
			uil.text = string.Empty;
			
			iKind = cCharacter.acce.exElement;  
			iPow = cCharacter.acce.exElementPow;
			
			strType = Const.EQUIP_EX_ELEMENT_NAME[ iKind, iPow ];
			strSkill = Util.GetElementSkillInfo( cCharacter.acce );
			if( strType != string.Empty )
			{
				uil.text += Const.EQUIP_EX_ELEMENT_COLOR[ iKind ] + "【" +
					strType + "】[-]  " + strSkill + "\n" ;
			}   
			
			iKind = cCharacter.acce.exState;  
			iPow = cCharacter.acce.exStatePow;  
			
			strType = Const.EQUIP_EX_STATE_NAME[ iKind, iPow ];
			strSkill = Util.GetStateSkillInfo( cCharacter.acce );
			if( strType != string.Empty )
			{
				uil.text += Const.EQUIP_EX_STATE_COLOR[ iKind ] + "【" +
					strType + "】[-]  " + strSkill + "\n" ;
			}
		}
	}

	/// <summary>
	/// Sets the absolute local position; unlike the arrow buttons, this bypasses the spring target.
	/// </summary>
	void MoveStatusPanel( float x = 0, float y = 0, float z = 0 )
	{
		m_statusPanel.transform.localPosition = new Vector3( x, y, z );
	}

	void MoveSelectPanel( float x = 0, float y = 0, float z = 0 )
	{
		m_selectPanel.transform.localPosition = new Vector3( x, y, z );
	}

	/// <summary>
	/// A negative argument shows the select panel and lifts the status pages out of view. An index
	/// from 0 to 2 shows that page at x = -640 * index and drops the select panel out of view.
	/// </summary>
	void ChangeLayout( int iCharNum = -1 )
	{
		if( iCharNum < 0 )
		{
			// キャラ非表示、選択ビュー表示.
			MoveStatusPanel( 0, m_fHideLength, 0 ); 
			MoveSelectPanel( 0, 0, 0 );
		}
		else
		{
			// キャラ表示、選択ビュー非表示.
			MoveStatusPanel( - m_fGridCelWidth * iCharNum, 0, 0 );
			MoveSelectPanel( 0, -m_fHideLength, 0 );
		}
	}

	/// <summary>
	/// Only stores the phase; the switch cases do nothing, so all behaviour per phase lives in
	/// Update and the button handlers.
	/// </summary>
	void ChangePhase( StatusMain.PHASE phase )
	{
		m_phase = phase;
		switch ( m_phase )
		{
		case StatusMain.PHASE.SELECT:

			break;
		
		case StatusMain.PHASE.STATUS:

			break;

		case StatusMain.PHASE.EQUIP:

			break;
		}
	}

	// ************************************************************ //

	void ButtonBack()
	{
		// Input is ignored while the equip flow is active. From STATUS it leaves only once the
		// panel has settled, so a page is never left mid-scroll.
		switch( m_phase )
		{
		case StatusMain.PHASE.SELECT:
			thisSceneManager.ChangeSceneMenu();
			break;
		
		case StatusMain.PHASE.STATUS:
			if( m_bStatusPaneMoving == false )
			{
				thisSceneManager.ChangeSceneMenu();
			}
			break;

		case StatusMain.PHASE.EQUIP:
			break;
		}
	}

	void Button1()
	{			
		// During the tutorial this button works only at step 5, when the arrow points at it.
		if( Util.IsGameStepStatusTutorial() && m_iTutorialPhase != 5 )
		{
			return;
		}
		
		switch( m_phase )
		{
		case StatusMain.PHASE.SELECT:
			if( m_bStatusPaneMoving == false )
			{
				ChangeLayout( 0 );
				ChangePhase( StatusMain.PHASE.STATUS );
			}
			break;
		
		case StatusMain.PHASE.STATUS:
			if( m_bStatusPaneMoving == false )
			{
				// Equipment can be changed only when the player has no current quest. Otherwise a
				// notice is shown, and it is not restarted while one is already running.
				if( _player.getCurrentQuestInv() == null )
				{
					SetEquipListW();
					ChangePhase( StatusMain.PHASE.EQUIP );
				}
				else if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
				{
					SceneManager.messageSystem.commonMessageWindow.SetMessage(StatusConst.Text.DONT_CHANGE_EQUIP, 520, 520);
					SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
					SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
				}
			}
			break;

		case StatusMain.PHASE.EQUIP:
			break;
		}
	}

	// ************************************************************ //

	void Button2()
	{
		// The accessory button is blocked for the whole tutorial.
		if( Util.IsGameStepStatusTutorial() )
		{
			return;
		}
		
		switch( m_phase )
		{
		case StatusMain.PHASE.SELECT:
			if( m_bStatusPaneMoving == false )
			{
				ChangeLayout( 1 );
				ChangePhase( StatusMain.PHASE.STATUS );
			}
			break;
		
		case StatusMain.PHASE.STATUS:
			if( m_bStatusPaneMoving == false )
			{
				if( _player.getCurrentQuestInv() == null )
				{
					SetEquipListA();
					ChangePhase( StatusMain.PHASE.EQUIP );
				}
				else if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
				{
					SceneManager.messageSystem.commonMessageWindow.SetMessage(StatusConst.Text.DONT_CHANGE_EQUIP, 520, 520);
					SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
					SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
				}
			}
			break;

		case StatusMain.PHASE.EQUIP:
			break;
		}
	}

	// ************************************************************ //

	void Button3()
	{
		switch( m_phase )
		{
		case StatusMain.PHASE.SELECT:
			if( m_bStatusPaneMoving == false )
			{
				ChangeLayout( 2 );
				ChangePhase( StatusMain.PHASE.STATUS );
			}
			break;

		case StatusMain.PHASE.STATUS:
			break;

		case StatusMain.PHASE.EQUIP:
			break;
		}
	}

	// ************************************************************ //

	void SetEquipListW()
	{
		// Same page formula as in Update, taken from the spring target; target -640 selects
		// character 1.
		m_iSelectCharID = ( - (int)m_statusPanel.target.x +320 ) / 640;
		
		m_list.Begin("WeaponList");
		m_list.SetIconType( ItemSelectView.ICON_TYPE.WEAPON );
		m_bSelectWeapon = true;
		
		EquipInv einvNowWeapon = _player.characters[ m_iSelectCharID ].weapon;
		// A blank entry goes first when the slot is filled, so picking it unequips the item. When
		// the slot is already blank, no blank is offered.
		if( einvNowWeapon.equipId != Const.EQUIP_BLANK_ID )
		{
			m_list.AddEquipInv( EquipInv.getBlank() );
		}
		
		var equipInv = _player.getEquipInvs( Const.EQUIP_TYPE_WEAPON, Const.EQUIP_CREATED ) as System.Collections.Generic.List<EquipInv>;
		Util.SortEquipID(equipInv);
		// Only items not held by any character (charaId -1) are listed. Items that have never been
		// equipped get the "new" mark.
		foreach ( EquipInv inv in equipInv) {
			if( inv.charaId != -1 )
			{
				continue;
			}
			ItemSelectViewCell tCell1 = m_list.AddEquipInv( inv );
			tCell1.SetNew( !inv.equipped );
		}

		// When nothing is listed, a blank is added so the list always has at least one cell.
		if( m_list.GetItemCount() == 0 )
		{
			// カラ描画.
			m_list.AddEquipInv( EquipInv.getBlank() );
		}
		
		m_list.ItemReposition();
		
		Util.PlaySEofDecision();
	}
	
	/// <summary>
	/// Same as SetEquipListW, for the accessory slot and the "ArmorList" view; it also sets
	/// m_bSelectWeapon to false for Update and SetEquipData.
	/// </summary>
	void SetEquipListA()
	{
		m_iSelectCharID = ( - (int)m_statusPanel.target.x +320 ) / 640;
		
		m_list.Begin("ArmorList");
		m_list.SetIconType( ItemSelectView.ICON_TYPE.ACCESSORY );
		m_bSelectWeapon = false;		
		
		EquipInv einvNowAcce = _player.characters[ m_iSelectCharID ].acce;
		if( einvNowAcce.equipId != Const.EQUIP_BLANK_ID )
		{
			m_list.AddEquipInv( EquipInv.getBlank() );
		}
		
		var equipInv = _player.getEquipInvs( Const.EQUIP_TYPE_ACCE, Const.EQUIP_CREATED ) as System.Collections.Generic.List<EquipInv>;
		Util.SortEquipID(equipInv);
		foreach ( EquipInv inv in equipInv) {
			if( inv.charaId != -1 )
			{
				continue;
			}
			ItemSelectViewCell tCell1 = m_list.AddEquipInv( inv );
			tCell1.SetNew( !inv.equipped );
		}
		
		if( m_list.GetItemCount() == 0 )
		{
			// カラ描画.
			m_list.AddEquipInv( EquipInv.getBlank() );
		}
		
		m_list.ItemReposition();

		Util.PlaySEofDecision();
	}

	// ************************************************************ //

	void OnLeftButton()
	{
		Debug.Log("OnLeftButton");

		// Moves the spring target one page and enables the spring so it animates there. Update
		// hides this arrow on page 0, and hides the right arrow on page 2.
		m_statusPanel.target.x += 640;
		m_statusPanel.enabled = true;	

		Util.PlaySEofCancel();
	}
	
	void OnRightButton()
	{
		Debug.Log("OnRightButton");

		m_statusPanel.target.x -= 640;
		m_statusPanel.enabled = true;

		Util.PlaySEofCancel();
	}

	// ************************************************************ //

	void OnEquipChangeYes()
	{
		// The answer is stored only in the EQUIP phase and only if no answer is pending; Update
		// consumes it on a later frame.
		if( m_phase == PHASE.EQUIP )
		{
			if( m_iEquipChange == 0 )
			{
				m_iEquipChange = 1;
			}
		}

		Util.PlaySEofDecision();
	}

	void OnEquipChangeNo()
	{
		if( m_phase == PHASE.EQUIP )
		{
			if( m_iEquipChange == 0 )
			{
				m_iEquipChange = -1;
			}
		}

		Util.PlaySEofCancel();
	}

	// ************************************************************ //

	void OpenEquipWindow()
	{
		// Needs m_einvNextEquip to be non-null; Update opens the window only after checking that.
		m_goEquipShade.SetActive(true);
		Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin(m_goEquipFrame, 0.3f, Vector3.one) );

		m_bEquipWindowOpened = true;
		m_iEquipChange = 0;
		SetEquipData( m_nowEquip, m_einvNowEquip );
		string skill = string.Empty;
		int exState = m_einvNowEquip.exState;
		// The power shown is looked up from the POW table by kind and level, then formatted into
		// the caption. State comes before element, and each part is added only when its kind is
		// not NONE.
		int exStatePow = Const.EQUIP_EX_STATE_POW[ exState, m_einvNowEquip.exStatePow ];
		if ( exState != (int)Const.STATE_TYPE.NONE )
		{
			skill += Const.EQUIP_EX_STATE_COLOR[ exState ] + string.Format( Const.EQUIP_EX_STATE_CAPTION[ exState ], exStatePow ) + "\n";
		}
		
		int exElement = m_einvNowEquip.exElement;
		int exElementPow = Const.EQUIP_EX_ELEMENT_POW[ exElement, m_einvNowEquip.exElementPow ];
		if( exElement != (int)Const.ELEMENT_TYPE.NONE )
		{
			skill += Const.EQUIP_EX_ELEMENT_COLOR[ exElement ] + string.Format( Const.EQUIP_EX_ELEMENT_CAPTION[ exElement ], exElementPow ) + "\n";
		}
		
		m_nowSkillLabel.text = skill;
		// The skill backdrop is shown only when there is text, and the cell's collider is turned
		// off so the preview cells ignore taps.
		m_nowSkillSprite.enabled = skill.Length != 0;
		m_nowEquip.GetComponent<Collider>().enabled = false;
		
		SetEquipData( m_nextEquip, m_einvNextEquip );
		skill = string.Empty;
		exState = m_einvNextEquip.exState;
		exStatePow = Const.EQUIP_EX_STATE_POW[ exState, m_einvNextEquip.exStatePow ];
		if ( exState != (int)Const.STATE_TYPE.NONE )
		{
			skill += Const.EQUIP_EX_STATE_COLOR[ exState ] + string.Format( Const.EQUIP_EX_STATE_CAPTION[ exState ], exStatePow ) + "\n";
		}
		
		exElement = m_einvNextEquip.exElement;
		exElementPow = Const.EQUIP_EX_ELEMENT_POW[ exElement, m_einvNextEquip.exElementPow ];
		if( exElement != (int)Const.ELEMENT_TYPE.NONE )
		{
			skill += Const.EQUIP_EX_ELEMENT_COLOR[ exElement ] + string.Format( Const.EQUIP_EX_ELEMENT_CAPTION[ exElement ], exElementPow ) + "\n";
		}
		
		m_nextSkillLabel.text = skill;
		m_nextSkillSprite.enabled = skill.Length != 0;
		m_nextEquip.GetComponent<Collider>().enabled = false;
	}

	void CloseEquipWindow()
	{
		m_goEquipShade.SetActive(false);
		// Scales the frame back to zero and clears both flags, so the next list close in Update
		// opens a fresh window.
		Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin(m_goEquipFrame, 0.3f, Vector3.zero) );

		m_bEquipWindowOpened = false;
		m_iEquipChange = 0;
	}

	void SetEquipData( ItemSelectViewCell cell, EquipInv inv  )
	{
		ItemSelectViewCellData data = new ItemSelectViewCellData( inv );
		data.m_iID = inv.equipId;
		data.m_iKind = inv.type + 1;
		data.m_iKind = m_bSelectWeapon ? 1 : 2;
		data.m_iReality = inv.rarity;
		data.m_strName = inv.name;
		
		// Stats that are zero produce no text, so the strings list only non-zero values.
		data.m_strParam = GetItemText( "HP", inv.hp ) + GetItemText( "ATK", inv.atk ) + GetItemText( "DEF", inv.def );
		data.m_strAttribute = GetItemText( "Fire", inv.fire ) + GetItemText( "Ice", inv.ice ) + GetItemText( "Light", inv.light ) + GetItemText( "Dark", inv.dark );
		
		data.m_bShowPrice = false;
		data.m_iPrice = inv.price;
		
		cell.SetData( data );
		cell.SetNew( !inv.equipped );
	}
	
	string GetItemText( string str, int i )
	{
		// For i = 5 and "ATK" this gives " ATK+5". For i = -3 it gives " ATK-3". For 0 it gives an
		// empty string.
		string strFig = i != 0 ? " " + str + ( i > 0 ? "+" : "-" ) + Mathf.Abs( i ) : string.Empty;
		
		return strFig;
	}
	
	string GetClassInfo( int charID, int classType )
	{
		// Entry 0 of the last index is the skill word and entry 1 is its description; both are
		// formatted into CLASS_INFO_VIEW.
		string strWord = Const.CLASS_SKILL_INFO[ charID, classType, 0 ];
		string strDescription = Const.CLASS_SKILL_INFO[ charID, classType, 1 ];
		
		return string.Format( StatusConst.Text.CLASS_INFO_VIEW, strWord, strDescription );
	}

	// ************************************************************ //
	public override void Initialize()
	{
		_player = Player.instance;

		InitData();

		m_selectPanel.gameObject.SetActive( false );
		// Resets the panel position, clip offset and spring target together and then opens page 0,
		// so a reinitialised scene always starts on the first character.
		m_statusPanel.transform.position = Vector3.zero;
		Vector4 p = ( m_statusPanel.GetComponent< UIPanel > () ).clipRange;
		p.x = 0;
		p.y = 75;
		m_statusPanel.GetComponent< UIPanel > ().clipRange = p;
		m_statusPanel.target.x = 0;
		ChangeLayout( 0 );

		// The arrows are looked up by scene name only once. They stay hidden here until Update
		// shows them outside the tutorial.
		if( m_goRightArrow == null )
		{
			m_goRightArrow = GameObject.Find( "RightArrow" ).gameObject;
		}
		if( m_goLeftArrow == null )
		{
			m_goLeftArrow = GameObject.Find( "LeftArrow" ).gameObject;
		}
		
		m_iTutorialPhase = 0;
		if( Util.IsGameStepStatusTutorial() )
		{
			m_iTutorialPhase = 1;
		}
		
		m_goLeftArrow.SetActive( false );
		m_goRightArrow.SetActive( false );

		// Runs last; it uses the m_equipPanel reference and the label fields that are assigned on
		// the component.
		InitEquipWindow ();
	}

	public override void Reinitialize()
	{
		// Restores the dragging that tutorial step 1 disables, and then runs the full setup again.
		m_statusPanel.GetComponent< UIDraggablePanel >().enabled = true;
		
		Initialize();
	}

	public override void Cleanup()
	{}

}
