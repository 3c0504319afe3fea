/*
 * Runs the quest base screen as a phase state machine: choose a dungeon on the map, set how many
 * floors to go, optionally pick material skills within an SP budget, then start the quest on a
 * timer or finish it at once by paying EX coins. ChangePhase stores the phase, shows the matching
 * panels through scale tweens and saves the player. Update polls every frame: it refreshes labels
 * for the current phase, resolves the instant-return dialog and steps a tutorial sequence. init_
 * (through Initialize and Reinitialize) finds the scene objects and picks the starting phase from
 * the player's current quest. Cleanup restores drag components and buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestMain : MainSceneBehaviour {

	//---------- QUESTのContext

	///拠点の遷移
	enum PHASE
	{
		//ダンジョンを選択中
		DUNGEON_SELECT,
		//ダンジョン設定中
		FLOOR_SETTING,
		//スキル設定中
		SET_SKILL,
		//出発中
		DEPARTURE,
		//ダンジョン中
		STILL_DUNGEON,
		//帰還
		GET_BACK,
	}
	///拠点
	PHASE m_phase;
	/// <summary>
	/// Cached from Player.instance in init_; every method below reads quest, skill, SP and coin
	/// data through it.
	/// </summary>
	private Player _player;
	///QuestSelect入場演出
	TweenScale m_selectTweenScale;
	///QuestInfo入場演出
	TweenScale m_infoTweenScale;
	///QuestDeparture入場演出
	TweenScale m_departureTweenScale;
	/// <summary>
	/// The "CheckButton" child of the departure panel; ChangePhase turns it on for the departure,
	/// in-dungeon and return phases.
	/// </summary>
	GameObject m_departureCheckButton;
	///QuestPoint
	private GameObject[] m_questPoint = new GameObject[7];
	///行けるフロアの上限
	private int m_iMaxFloor;
	///行きたいフロア
	private int m_iGoFloor;
	///分
	private int m_iMinutesPerFloor;
	///帰還
	private DateTime m_dateTimeGetBack;
	///出発先
	private string m_strDepartureName;
	/// <summary>
	///  選択中のクエストID
	/// </summary>
	private int m_iSelectedQuestId ;
	/// <summary>
	///  即時帰還チェックに使う
	/// </summary>
	private bool m_bSpeedDeparture ;
	///最大SP
	private int m_iMaxSP;
	///残りSP
	private int m_iRestSP;
	/// <summary>
	/// Root of the "QuestMaterialSkill" panel; it is hidden by tweening its scale to zero and shown
	/// by scaling it to one.
	/// </summary>
	private GameObject m_goAddSkill;
	///追加最大
	private UISprite[] m_spriteAddSkill = new UISprite[9];
	///ボタンのテクスチャ
	private string[] m_strButtonSprite = {"CommonButtonBlack","CommonButtonGray"};
	///スキル情報ウィンドウ
	private GameObject m_goSkillInfo;

	/// <summary>
	/// Detail slots "SkillInfo1" to "SkillInfo4"; ChangeAddSkill fills them with the selected
	/// skills in index order.
	/// </summary>
	private GameObject[] m_goSettingSkill = new GameObject[4];
	/// <summary>
	/// False where the player's material skill at that index holds the blank ID; SetSkill ignores
	/// taps on such indexes.
	/// </summary>
	private bool[] m_bActiveSkill = new bool[9];
	///スキルの使用　、フラグ
	private bool[] m_bAddSkill = new bool[9];
	private UILabel m_labelSP;
	/// <summary>
	///  天候を表す背景
	/// </summary>
	private UISprite m_spriteWorldSky;
	private UISprite m_spriteFog;
	/// <summary>
	///  マップを見えなくするパネル
	/// </summary>
	private GameObject m_goMapFade;
	/// <summary>
	///   EXCOIN　**追加** 
	/// </summary>
	private int m_iNeedEXCoin = 3 ;

	/// <summary>
	/// The next four fields are set in the inspector and receive their English text in init_.
	/// </summary>
	public UILabel m_labelNormalQuest;
	public UILabel m_labelFastQuest;
	public UILabel m_labelAffirmation;
	public List<UILabel> m_listLabelBackButton;
	/// <summary>
	/// 0 means no tutorial; init_ sets 1 during the quest tutorial, and Update advances it through
	/// cases 1 to 9, with 10 having no case.
	/// </summary>
	private int m_iTutorialPhase = 0;


	// Use this for initialization
	void Start () {
		RegisterSceneManager("Quest");
		Initialize();
	}

	// 文字の差し込み
	void init_(){
		m_labelNormalQuest.text = "Proceeding";
		m_labelFastQuest.text = "Return\nImmediately";
		m_labelAffirmation.text = "Confirm";
		foreach(UILabel l in m_listLabelBackButton){
			l.text = "Return";
		}
		_player = Player.instance;
		m_iTutorialPhase = 0;

		m_phase = PHASE.DUNGEON_SELECT;
		m_bSpeedDeparture = false;
		
		// Each lookup runs only while the field is null, so a later Reinitialize reuses the cached
		// objects.
		if(m_selectTweenScale == null){
			m_selectTweenScale = GameObject.Find("QuestSelect").GetComponent<TweenScale>();
			
		}
		if(m_infoTweenScale == null){
			m_infoTweenScale = GameObject.Find("QuestInfo").GetComponent<TweenScale>();
			
		}
		if(m_departureTweenScale == null){
			m_departureTweenScale = GameObject.Find("QuestDeparture").GetComponent<TweenScale>();
			
		}
		if(m_departureCheckButton == null){
			m_departureCheckButton = m_departureTweenScale.transform.FindChild("CheckButton").gameObject;
		}
		
		if(m_spriteFog == null){
			m_spriteFog = GameObject.Find("Fog").GetComponent<UISprite>();
		}
		if(m_spriteWorldSky == null){
			m_spriteWorldSky = GameObject.Find("WorldSky").GetComponent<UISprite>();
		}
		if(m_goMapFade == null){
			m_goMapFade = GameObject.Find("MapFade");
		}
		// The step-7 check comes first so the furthest reached step wins: WorldSky3 with fog, then
		// WorldSky2, else WorldSky1.
		if ( Util.IsGameStepDungeonAdvent( 7, true ) ) {
			m_spriteWorldSky.spriteName = "WorldSky3";
			m_spriteFog.gameObject.SetActive( true );
		}
		else if ( Util.IsGameStepDungeonAdvent( 6, true ) ) {
			m_spriteWorldSky.spriteName = "WorldSky2";
			m_spriteFog.gameObject.SetActive( false );
		}
		else {
			m_spriteWorldSky.spriteName = "WorldSky1";
			m_spriteFog.gameObject.SetActive( false );
		}
		
		// Must run before ChangePhase, because every phase scales m_goAddSkill, which is looked up
		// here.
		InitAddSkill();
		// No current quest opens dungeon selection; an endTime still in the future means the quest
		// is running; otherwise it is ready to report back.
		if(_player.getCurrentQuestInv() == null){
			ChangePhase(PHASE.DUNGEON_SELECT);
		}
		else if(_player.getCurrentQuestInv().endTime.Ticks > System.DateTime.Now.Ticks)
		{
			m_strDepartureName = _player.getCurrentQuestInv().quest.name;
			m_dateTimeGetBack = _player.getCurrentQuestInv().endTime;
			ChangePhase(PHASE.STILL_DUNGEON);
		}else{
			m_strDepartureName = _player.getCurrentQuestInv().quest.name;
			m_dateTimeGetBack = _player.getCurrentQuestInv().endTime;
			ChangePhase(PHASE.GET_BACK);
		}
		// A point is shown and numbered only when its dungeon's advent step is reached; the others
		// are hidden and deactivated.
		for( int i = 0 ; i < m_questPoint.Length ; i ++ ) {
			if(m_questPoint[i] == null){
				m_questPoint[i] = GameObject.Find("QuestPoint" + (i+1));
			}
			if (!Util.IsGameStepDungeonAdvent( i + 1, true ) ) {
				m_questPoint[i].GetComponent<QuestPoint>().HidePoint();
				m_questPoint[i].SetActive( false );
			}
			else {
				m_questPoint[i].SetActive( true );
				m_questPoint[i].GetComponent<QuestPoint>().SetQuestNum( i + 1 );
			}
		}

		ResetMapPos();

		// During the quest tutorial the info panel's Back and OK buttons lose their colliders and
		// turn gray, point 1 is forced visible, and map dragging is switched off.
		if ( Util.IsGameStepQuestTutorial() ) {
			m_infoTweenScale.gameObject.transform.FindChild("BackButton").GetComponent<Collider>().enabled = false;
			m_infoTweenScale.gameObject.transform.FindChild("OKButton").GetComponent<Collider>().enabled = false;
			// A duration of 0.00001 seconds applies the gray color in effect at once; Cleanup
			// undoes it with white.
			Util.UITweenerPreBegin( TweenColor.Begin( m_infoTweenScale.gameObject.transform.FindChild("BackButton").gameObject, 0.00001f, Color.gray ) );
			Util.UITweenerPreBegin( TweenColor.Begin( m_infoTweenScale.gameObject.transform.FindChild("OKButton").gameObject, 0.00001f, Color.gray ) );
			m_questPoint[0].SetActive( true );
			m_questPoint[0].GetComponent<QuestPoint>().SetQuestNum( 1 );
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
			m_iTutorialPhase = 1;

			UIDragObject[] dragObj = m_questPoint[0].GetComponentsInChildren<UIDragObject>();
			foreach ( UIDragObject obj in dragObj ) {
				obj.enabled = false;
			}
			UIDragObject[] dragObj2 = m_questPoint[0].transform.parent.GetComponents<UIDragObject>();
			foreach ( UIDragObject obj in dragObj2 ) {
				obj.enabled = false;
			}
		}
	}

	/// <summary>
	/// Re-enables every drag object under the root with no drag effect and puts its target at a
	/// fixed map position. The position is (200, -80) once dungeon 1 is opened, else (370, 20).
	/// </summary>
	void ResetMapPos () {
		UIDragObject[] dragObj = transform.root.GetComponentsInChildren<UIDragObject>();
		for ( int i = 0; i < dragObj.Length; ++i ) {
			UIDragObject d = dragObj[i];
			d.target = dragObj[i].target;
			d.restrictWithinPanel = dragObj[i].restrictWithinPanel;

			d.dragEffect = UIDragObject.DragEffect.None;
			d.enabled = true;

			// The SpringPosition is removed so a running spring animation cannot move the target
			// away from the position set below.
			SpringPosition sp = dragObj[i].target.GetComponent<SpringPosition>();
			if ( sp != null ) {
				GameObject.Destroy( sp );
			}

			Vector3 vPos = d.target.localPosition;
			if ( Util.IsGameStepDungeonOpened( 1, true ) ) {
				vPos.x = 200f;
				vPos.y = -80f;
			}
			else {
				// Before dungeon 1 opens, the "Map-Ground/Name" child next to the quest points is
				// hidden.
				Transform goMapName = m_questPoint[0].transform.parent.FindChild("Map-Ground/Name");
				if ( goMapName != null ) {
					goMapName.gameObject.SetActive( false );
				}
				vPos.x = 370f;
				vPos.y = 20f;
			}
			vPos.z = 0f;
			d.target.localPosition = vPos;
			Debug.Log( i + "\t\t\t\t\t" + d.target.transform.localPosition.ToString() );
		}
	}

	/// <summary>
	/// Walks the nine selection flags in order and writes each selected skill's name, caption and
	/// SP into the next free slot. If skills 2 and 5 are selected, slot 0 shows skill 2, slot 1
	/// shows skill 5, and slots 2 and 3 are hidden.
	/// </summary>
	void ChangeAddSkill()
	{
		int iSlot = 0;
		bool []bShowSlot = new bool [4];
		for(int i = 0 ; i < 9 ; i ++){
			if(m_bAddSkill[i])
			{
				bShowSlot[iSlot] = true;
				MaterialSkill mat = _player.getMaterialSkill(i);
				UILabel labelSkillName = m_goSettingSkill[iSlot].transform.FindChild("SkillName/Label").GetComponent<UILabel>();//スキル情報のラベル
				UILabel labelSkillInfo = m_goSettingSkill[iSlot].transform.FindChild("SkillInfo/Label").GetComponent<UILabel>();//スキル情報のラベル
				UILabel labelSkillSP = m_goSettingSkill[iSlot].transform.FindChild("SPLabel").GetComponent<UILabel>();//情報のラベル

				labelSkillName.text = mat.name;					
				labelSkillInfo.text = mat.captionOnPow;					
				labelSkillSP.text = "SP " +  mat.sp;
				iSlot ++;
			}
		}

		for(int i = 0 ; i < bShowSlot.Length; i ++){
			m_goSettingSkill[i].SetActive(bShowSlot[i]);
		}
		
		// Shows remaining SP against the maximum, both kept by SetSkill and InitAddSkill.
		m_labelSP.text = string.Format("SP {0}／最大SP {1}",m_iRestSP,m_iMaxSP);// スキル詳細画面のSP
	}

	/// <summary>
	/// Builds the skill panel: hides the four detail slots, shrinks the panel to zero and labels
	/// each of the nine skill buttons. It then resets SP to spMax with nothing selected.
	/// </summary>
	void InitAddSkill(){

		m_goAddSkill = GameObject.Find("QuestMaterialSkill").gameObject;
		m_goSkillInfo = m_goAddSkill.transform.FindChild("SkillInfoWindow").gameObject;

		for(int i=0;i<4;i ++){
			m_goSettingSkill[i] = m_goSkillInfo.transform.FindChild("SkillInfo" + (i + 1)).gameObject;
			m_goSettingSkill[i].SetActive(false);
		}



		Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.00001f, Vector3.zero ) );

		for(int i = 0 ; i < 9 ; i ++){
			GameObject goAddSkillWindow = m_goAddSkill.transform.FindChild("SkillAddWindow/Skill" + (i + 1)).gameObject;
			m_spriteAddSkill[i] = goAddSkillWindow.GetComponent<UISprite>();

			UILabel labelAddSkill = goAddSkillWindow.transform.FindChild("Label").GetComponent<UILabel>();
			m_spriteAddSkill[i] = goAddSkillWindow.transform.FindChild("Sprite").GetComponent<UISprite>();
			
			MaterialSkill mat = _player.getMaterialSkill(i);
			
			m_bActiveSkill[i] = true;
			m_bAddSkill[i] = false;

			labelAddSkill.text = string.Empty;
			// A blank skill is made unselectable, and its button shows the name of the player's
			// next material skill after a gray color tag.
			if(mat.id == Const.MATERIAL_SKILL_BLANK_ID ){
				m_bActiveSkill[i] = false;
				mat = _player.getNextMaterialSkill(i);
				labelAddSkill.text = "[777777]";
			}

			labelAddSkill.text += mat.name;
		}

		// Every call restarts the budget at full, since all selection flags were just cleared.
		m_iMaxSP = _player.spMax;
		m_iRestSP = m_iMaxSP;
		m_labelSP = m_goAddSkill.transform.FindChild("SkillInfoWindow/SP").GetComponent<UILabel>();

		ChangeAddSkill();
	}
	
	/// <summary>
	/// Called every frame in SET_SKILL so each button sprite follows its selection flag.
	/// </summary>
	void UpdateAddSkill()
	{
		for(int i = 0 ; i < 9 ; i ++){
			m_spriteAddSkill[i].spriteName =m_strButtonSprite[( m_bAddSkill[i] ? 0 : 1 )];
		}
	}
	
	
	/// <summary>
	/// Copies the selection into the current quest after clearing its old skills; it does nothing
	/// when there is no current quest, so it must follow addQuest.
	/// </summary>
	void SetMaterialSkill()
	{
		QuestInv quest = _player.getCurrentQuestInv();
		if(quest != null){
			quest.ResetMaterialSkill();
			
			for(int i = 0 ; i < m_bActiveSkill.Length ; i ++){
				if(m_bAddSkill[i]){
					quest.SetMaterialSkill(i);
					
				}
				
			}
		}
	}

	/// <summary>
	/// Handlers OnSkill1 to OnSkill9 map the nine buttons to indexes 0 to 8.
	/// </summary>
	void OnSkill1(){
		SetSkill(0);
	}
	
	void OnSkill2(){
		SetSkill(1);
	}
	
	void OnSkill3(){
		SetSkill(2);
	}
	
	void OnSkill4(){
		SetSkill(3);
	}
	
	void OnSkill5(){
		SetSkill(4);
	}
	
	void OnSkill6(){
		SetSkill(5);
	}
	
	void OnSkill7(){
		SetSkill(6);
	}
	
	void OnSkill8(){
		SetSkill(7);
	}
	
	void OnSkill9(){
		SetSkill(8);
	}
	
	/// <summary>
	/// Toggles one skill. Removing it refunds its SP; adding needs enough SP left, e.g. with 5 left
	/// a cost of 3 leaves 2, while a cost of 6 only opens a message. The detail panel is refreshed
	/// in every case.
	/// </summary>
	void SetSkill(int iNum){
		if(m_bActiveSkill[iNum]){
			if(m_bAddSkill[iNum]){
				m_iRestSP += _player.getMaterialSkill(iNum).sp;
				m_bAddSkill[iNum] = !m_bAddSkill[iNum];
			}
			else{
				if(m_iRestSP >= _player.getMaterialSkill(iNum).sp){
					m_iRestSP -= _player.getMaterialSkill(iNum).sp;
					m_bAddSkill[iNum] = !m_bAddSkill[iNum];
				}
				else{
					SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
					SceneManager.messageSystem.commonMessageWindow.SetMessage( "SPが足りません。\nセット出来ませんでした。\n\n" + _player.getMaterialSkill(iNum).name +"\n必要SP " + _player.getMaterialSkill(iNum).sp + " / 使用可能SP " + m_iRestSP, 520f, 520f );
					SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
				}
			}
		}



		Debug.Log(m_iRestSP);
		
		ChangeAddSkill();
	}
	
	/// <summary>
	/// Per-frame work depends on m_phase; the tutorial switch after it runs in every phase.
	/// </summary>
	void Update (){
		switch(m_phase)
		{
		case PHASE.DUNGEON_SELECT:


		break;
		case PHASE.FLOOR_SETTING:


			// Set by OnSpeedDeparture: while the Yes/No window is open nothing happens; Yes checks
			// coins, and any other result clears the flag.
			if(m_bSpeedDeparture){
				if ( SceneManager.messageSystem.commonMessageWindow.isRunning ){
				}
				else if ( SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES() ) {

					// EXCOIN不足なら
					if ( m_iNeedEXCoin > Player.instance.exCoin ) {
						// Not enough EX coins: suggest the shop and drop the instant-return
						// request.
						thisSceneManager.SuggestRMShopList();

						m_bSpeedDeparture = false;
					}
					else {
						// Each floor counts as three rooms, so 4 floors registers 12.
						_player.addQuest(m_iSelectedQuestId,m_iGoFloor * 3);

						 Player.instance.mm_iBlinkBackConsumption +=m_iNeedEXCoin ;
 						 _player.deleteExCoin(m_iNeedEXCoin);

						SceneManager.messageSystem.commonInfoBar.UpdateInfoBar();
						_player.getCurrentQuestInv().UnlockAllFloor();
						ChangePhase(PHASE.GET_BACK);
						SceneManager.messageSystem.commonInfoBar.HideBackHome();
					}
				}
				else{
					m_bSpeedDeparture = false;
				}
			}
			else{
				// Preview of duration and return time, e.g. 30 minutes per floor and 2 floors give
				// 60 minutes from now.
				int iTime = m_iMinutesPerFloor * m_iGoFloor;
				m_dateTimeGetBack = DateTime.Now.AddMinutes(m_iMinutesPerFloor * m_iGoFloor);
				UILabel labelQuestFloor = m_infoTweenScale.transform.Find("QuestFloor").GetComponentInChildren<UILabel>();
				UILabel labelQuestTimer = m_infoTweenScale.transform.Find("QuestTimer").GetComponentInChildren<UILabel>();
				if(labelQuestFloor != null){
					labelQuestFloor.text = string.Format("Floor[FF0000]{0}[-] / {1}",m_iGoFloor ,m_iMaxFloor);
					labelQuestTimer.text = string.Format("Total spending time[FF0000]{0}[-]mins\n Will be complete at{1}",iTime , ChangeTimeText(m_dateTimeGetBack, false));
				}
			}

		
		break;
		case PHASE.SET_SKILL:
			UpdateAddSkill();
			
		break;
		case PHASE.DEPARTURE:
			// Shows the departure message; once the current quest's nextFloor is nonzero, the
			// panel closes and the dungeon scene loads.
			m_dateTimeGetBack = DateTime.Now.AddMinutes(m_iMinutesPerFloor * m_iGoFloor);
			UILabel labelPhase1 = m_departureTweenScale.transform.Find("Label1").GetComponentInChildren<UILabel>();
			UILabel labelPhase2 = m_departureTweenScale.transform.Find("Label2").GetComponentInChildren<UILabel>();
			UILabel labelPhase3 = m_departureTweenScale.transform.Find("Label3").GetComponentInChildren<UILabel>();
			UISprite spritePase6 = m_departureTweenScale.transform.Find("Information").GetComponentInChildren<UISprite>();
			spritePase6.spriteName = "CommonPanel";

			if ( labelPhase1 != null ) {
				labelPhase1.text = string.Format( "Proceeding to\n\n{0}", _player.getCurrentQuestInv().quest.name );
			}
			if ( labelPhase2 != null ) {
				labelPhase2.text = string.Format( "Expected to complete exploration at\n{0}\n", ChangeTimeText(_player.getCurrentQuestInv().endTime, false) );	
			}
			if ( labelPhase3 != null ) {
				labelPhase3.text = "You cannot change the equipment during the exploration.";
			}

			if(_player.getCurrentQuestInv().nextFloor != 0){
				Util.PlayUITweenReverse(m_departureTweenScale, false);

				thisSceneManager.ChangeSceneDungeon();
			}
		break;
		case PHASE.STILL_DUNGEON:
			// Same panel as DEPARTURE with in-progress text and no automatic scene change.
			m_dateTimeGetBack = DateTime.Now.AddMinutes(m_iMinutesPerFloor * m_iGoFloor);
			UILabel labelPhase4 = m_departureTweenScale.transform.Find("Label1").GetComponentInChildren<UILabel>();
			UILabel labelPhase5 = m_departureTweenScale.transform.Find("Label2").GetComponentInChildren<UILabel>();
			UILabel labelPhase6 = m_departureTweenScale.transform.Find("Label3").GetComponentInChildren<UILabel>();
			UISprite spritePase7 = m_departureTweenScale.transform.Find("Information").GetComponentInChildren<UISprite>();
			spritePase7.spriteName = "CommonPanel";

			if ( labelPhase4 != null ) {
				labelPhase4.text = string.Format( "In the way to\n\n{0}", _player.getCurrentQuestInv().quest.name );
			}
			if ( labelPhase5 != null ) {
				labelPhase5.text = string.Format( "Expected to complete exploration at\n{0}\n", ChangeTimeText(_player.getCurrentQuestInv().endTime, false) );	
			}
			if ( labelPhase6 != null ) {
				labelPhase6.text = "You may check the progress of exploration.";
			}
			
		break;
		case PHASE.GET_BACK:
			// Uses the finish panel sprite and clears the time line, because the quest has ended.
			m_dateTimeGetBack = DateTime.Now.AddMinutes(m_iMinutesPerFloor * m_iGoFloor);
			UILabel labelPhase7 = m_departureTweenScale.transform.Find("Label1").GetComponentInChildren<UILabel>();
			UILabel labelPhase8 = m_departureTweenScale.transform.Find("Label2").GetComponentInChildren<UILabel>();
			UILabel labelPhase9 = m_departureTweenScale.transform.Find("Label3").GetComponentInChildren<UILabel>();
			UISprite spritePase8 = m_departureTweenScale.transform.Find("Information").GetComponentInChildren<UISprite>();
			spritePase8.spriteName = "QuestFinishPanel";


			if ( labelPhase7 != null ) {
				labelPhase7.text = string.Format( "{0}\n\n Exploration complete.", _player.getCurrentQuestInv().quest.name );
			}
			if ( labelPhase8 != null ) {
				labelPhase8.text = string.Empty;
			}
			if ( labelPhase9 != null ) {
				labelPhase9.text = "You may check the result of exploration.";
			}
			
		break;
		}

		// Tutorial script: show texts 0 and 1, then point an arrow 100 right and 40 below point 1
		// and keep it there until floor setting opens. After text 2 it grants 3 EX coins, shows
		// text 3 and an arrow at (180, -310). It waits for the message window to open and close,
		// repeating from step 6 on No and advancing the game step otherwise.
		switch ( m_iTutorialPhase ) {
		case 1:
			Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_0 );
			m_iTutorialPhase ++;
			break;
		case 2:
			if ( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_0 ) ) {
				Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_1 );
				m_iTutorialPhase ++;
			}
			break;
		case 3:
			if ( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_1 ) ) {
				SceneManager.messageSystem.BeginTutorialArrow( m_questPoint[0].transform.parent.localPosition.x + m_questPoint[0].transform.localPosition.x + 100.0f, m_questPoint[0].transform.parent.localPosition.y + m_questPoint[0].transform.localPosition.y - 40.0f );
 				m_iTutorialPhase ++;
			}
			break;
		case 4:
			if ( m_phase == PHASE.FLOOR_SETTING ) {
				Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_2 );
				SceneManager.messageSystem.EndTutorialArrow();
				m_iTutorialPhase ++;
			}
			else {
				SceneManager.messageSystem.SetPosTutorialArrow( m_questPoint[0].transform.parent.localPosition.x + m_questPoint[0].transform.localPosition.x + 100.0f, m_questPoint[0].transform.parent.localPosition.y + m_questPoint[0].transform.localPosition.y - 40.0f );
			}
			break;
		case 5:
			if ( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_2 ) ) {
				_player.addExCoin( 3 );
				m_iTutorialPhase ++;
			}
			break;
		case 6:
			Util.BeginTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_3 );
			m_iTutorialPhase ++;
			break;
		case 7:
			if ( Util.EndTutorialText( Const.TUTORIAL_TEXT_ID.QUEST_3 ) ) {
				SceneManager.messageSystem.BeginTutorialArrow( 180.0f, -310.0f );
				m_iTutorialPhase ++;
			}
			break;
		case 8:
			if ( SceneManager.messageSystem.commonMessageWindow.isRunning ) {
				SceneManager.messageSystem.EndTutorialArrow();
				m_iTutorialPhase ++;
			}
			break;
		case 9:
			if ( !SceneManager.messageSystem.commonMessageWindow.isRunning ) {
				if ( SceneManager.messageSystem.commonMessageWindow.IsSelectResultNO() ) {
					m_iTutorialPhase = 6;
				}
				else {
					Util.ChangeNextStep();
					m_iTutorialPhase ++;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// SET_SKILL has no case, so there Back does nothing but play the cancel sound.
	/// </summary>
	void OnBackButon(){
		switch(m_phase)
		{
		case PHASE.DUNGEON_SELECT:
			thisSceneManager.ChangeSceneMenu();
			break;
		case PHASE.FLOOR_SETTING:
			ChangePhase(PHASE.DUNGEON_SELECT);
			break;
		case PHASE.DEPARTURE:
			
			thisSceneManager.ChangeSceneMenu();
			break;
		case PHASE.STILL_DUNGEON:
			thisSceneManager.ChangeSceneMenu();
			break;
		case PHASE.GET_BACK:
			thisSceneManager.ChangeSceneMenu();
			break;
		}
		Util.PlaySEofCancel();
	}

	/// <summary>
	/// Keeps the chosen floor at least 1.
	/// </summary>
	void OnDArrow(){
		Util.PlaySEofDecision();
		
		if(m_iGoFloor > 1){
			m_iGoFloor --;
		}
	}
	
	/// <summary>
	/// Keeps the chosen floor at most m_iMaxFloor from QuestInfoSetup.
	/// </summary>
	void OnUArrow(){
		Util.PlaySEofDecision();
	
		if(m_iGoFloor < m_iMaxFloor){
			m_iGoFloor ++ ;
		}
	}

	/// <summary>
	/// Only acts in DUNGEON_SELECT; taps arriving in any other phase are ignored.
	/// </summary>
	public void OnQuestSelectButon(GameObject obj){
		if(m_phase !=  PHASE.DUNGEON_SELECT){
			return;
		}
		
		// The quest number is the last character of the object's name, e.g. "QuestPoint3" gives 3,
		// so only one digit is read.
		QuestInfoSetup(Quest.ID(int.Parse(string.Empty + obj.name[obj.name.Length-1])));
		ChangePhase(PHASE.FLOOR_SETTING);
		Util.PlaySEofDecision();
	}


	/// <summary>
	/// Coroutine: closes the departure panel and starts a 0.15-second blackout. In DEPARTURE it
	/// goes straight to the menu; in any other phase it waits 0.5 seconds and loads the dungeon
	/// scene.
	/// </summary>
	public IEnumerator OnDepartureCheckButton(){

		
		Util.PlaySEofDecision();

		Util.PlayUITweenReverse( m_departureTweenScale, false );
		SceneManager.messageSystem.BeginBlackout( 0.15f, false );

		if(m_phase == PHASE.DEPARTURE){
			thisSceneManager.ChangeSceneMenu();
		}
		else{
			yield return new WaitForSeconds( 0.5f );
			thisSceneManager.ChangeSceneDungeon();
		}
		
	}

	
	/// <summary>
	/// Fills the info panel for the chosen quest and resets floor settings: the maximum floor from
	/// Util.GetGoFloor, minutes per floor, floor 1 and the selected ID.
	/// </summary>
	private void QuestInfoSetup(Quest quest){

		UILabel labelInfo = m_infoTweenScale.transform.Find("Infomation").GetComponentInChildren<UILabel>();//ダンジョン情報のラベル
		UILabel labelQuestTitle = m_infoTweenScale.transform.Find("QuestTitle").GetComponentInChildren<UILabel>();
		
		labelInfo.text = quest.caption;
		labelQuestTitle.text = quest.name;
		
		m_iMaxFloor =  Util.GetGoFloor(quest.id);
		
		// Integer division means a quest.time below 60 gives 0 minutes per floor.
		m_iMinutesPerFloor = (quest.time / 60)* 3;
		m_iGoFloor =  1;

		m_iSelectedQuestId = quest.id;
		
	}

	/// <summary>
	/// Registers the quest first so SetMaterialSkill finds it. An instant return pays the coins,
	/// unlocks all floors and jumps to GET_BACK; otherwise the quest departs.
	/// </summary>
	void OnSkillOK () {
		_player.addQuest(m_iSelectedQuestId, m_iGoFloor * 3);

		if ( m_bSpeedDeparture ) {
			Player.instance.mm_iBlinkBackConsumption += m_iNeedEXCoin ;
			_player.deleteExCoin( m_iNeedEXCoin );
			SceneManager.messageSystem.commonInfoBar.UpdateInfoBar();

			_player.getCurrentQuestInv().UnlockAllFloor();
			ChangePhase( PHASE.GET_BACK );
		}
		else {
			ChangePhase( PHASE.DEPARTURE );
		}

		SetMaterialSkill();
	}

	/// <summary>
	/// Starts the quest with the current floor count and no material skills applied.
	/// </summary>
	void OnDeparture(){
		_player.addQuest(m_iSelectedQuestId,m_iGoFloor * 3);
		ChangePhase(PHASE.DEPARTURE);
		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Only asks: cost is 3 EX coins per floor (4 floors gives 12), and Update's FLOOR_SETTING
	/// branch acts on the Yes/No answer.
	/// </summary>
	void OnSpeedDeparture(){
		m_bSpeedDeparture = true;
		m_iNeedEXCoin = m_iGoFloor * 3;

		string message = string.Format( "There are 3 rooms in each floor, currently reaching {0} floor. Use\n\n{1}\n\n may complete exploration right away.", m_iGoFloor, Const.COUNT_EXCOIN_TEXT( m_iNeedEXCoin ) );
		
		CommonMessageWindow msgWindow = SceneManager.messageSystem.commonMessageWindow;
		msgWindow.SetMessage( message, 520f, 520f );
		msgWindow.SetSelectTypeYesNo( "Yes", "No" );
		msgWindow.BeginMessageWindow();

		Util.PlaySEofDecision();
	}
	
	/// <summary>
	/// Shows the Back-Home button first, so only phases that hide it again lose it. The select,
	/// info and departure panels then tween in or out. The skill panel reaches full scale only in
	/// SET_SKILL. The player is saved on every change.
	/// </summary>
	private void ChangePhase(PHASE phase){
		m_phase = phase;

		if(SceneManager.messageSystem && SceneManager.messageSystem.commonInfoBar){
			SceneManager.messageSystem.commonInfoBar.ShowBackHome();
		}
		switch(m_phase)
		{
		case PHASE.DUNGEON_SELECT:
			m_goMapFade.SetActive(false);

			Util.PlayUITweenForward(m_selectTweenScale, false);
			Util.PlayUITweenReverse(m_infoTweenScale, false);
			Util.PlayUITweenReverse(m_departureTweenScale, false);
			
			Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.2f, Vector3.zero ) );

		break;
		case PHASE.FLOOR_SETTING:
			m_goMapFade.SetActive(true);
			SceneManager.messageSystem.commonInfoBar.HideBackHome();

			Util.PlayUITweenReverse(m_selectTweenScale, false);
			Util.PlayUITweenForward(m_infoTweenScale, false);
			Util.PlayUITweenReverse(m_departureTweenScale, false);

			Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.2f, Vector3.zero ) );

		break;
		case PHASE.SET_SKILL:
			m_goMapFade.SetActive(true);
			SceneManager.messageSystem.commonInfoBar.HideBackHome();

			Util.PlayUITweenReverse(m_selectTweenScale, false);
			Util.PlayUITweenReverse(m_infoTweenScale, false);
			Util.PlayUITweenReverse(m_departureTweenScale, false);
			
			Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.2f, Vector3.one ) );
		break;
		case PHASE.DEPARTURE:
			m_goMapFade.SetActive(true);

			Util.PlayUITweenReverse(m_selectTweenScale, false);
			Util.PlayUITweenReverse(m_infoTweenScale, false);
			Util.PlayUITweenForward(m_departureTweenScale, false);

			m_departureCheckButton.SetActive(true);

			Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.2f, Vector3.zero ) );
			break;
		case PHASE.STILL_DUNGEON:
			m_goMapFade.SetActive(true);

			Util.PlayUITweenReverse(m_selectTweenScale, false);
			Util.PlayUITweenReverse(m_infoTweenScale, false);
			Util.PlayUITweenForward(m_departureTweenScale, false);

			m_departureCheckButton.SetActive(false);
			m_departureCheckButton.SetActive(true);
			
			Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.2f, Vector3.zero ) );
			break;
		case PHASE.GET_BACK:
			m_goMapFade.SetActive(true);
			SceneManager.messageSystem.commonInfoBar.HideBackHome();

			Util.PlayUITweenReverse(m_selectTweenScale, false);
			Util.PlayUITweenReverse(m_infoTweenScale, false);
			Util.PlayUITweenForward(m_departureTweenScale, false);
			
			m_departureCheckButton.SetActive(true);

			Util.UITweenerPreBegin( TweenScale.Begin( m_goAddSkill, 0.2f, Vector3.zero ) );
			break;
			
		}
		_player.saving(false);
	}

	#region タイトルから継承:Context
	
	#region 初期化：Init
	
	/// <summary>
	/// Initialize and Reinitialize both end in init_.
	/// </summary>
	public override void Initialize() {
		Reinitialize();
	}
	
	public override void Reinitialize() {
		init_();
	}

	/// <summary>
	/// Swaps each drag component for a new one carrying the same target and panel restriction. It
	/// removes springs and resets map positions like ResetMapPos, then tweens the panels with the
	/// second argument true and restores the buttons disabled by the tutorial.
	/// </summary>
	public override void Cleanup() {
		
		UIDragObject[] dragObj = transform.root.GetComponentsInChildren<UIDragObject>();
		for ( int i = 0; i < dragObj.Length; ++i ) {
			UIDragObject d = dragObj[i].gameObject.AddComponent< UIDragObject >();
			d.target = dragObj[i].target;
			d.restrictWithinPanel = dragObj[i].restrictWithinPanel;

			d.dragEffect = UIDragObject.DragEffect.None;

			SpringPosition sp = dragObj[i].target.GetComponent<SpringPosition>();

			if ( sp != null ) {
				GameObject.Destroy( sp );
			}

			GameObject.Destroy( dragObj[i] );

			Vector3 vPos = d.target.localPosition;
			if ( Util.IsGameStepDungeonOpened( 1, true ) ) {
				vPos.x = 200f;
				vPos.y = -80f;
			}
			else {
				vPos.x = 370f;
				vPos.y = 20f;
			}
			vPos.z = 0f;
			d.target.localPosition = vPos;
			Debug.Log( i + "\t\t\t\t\t" + d.target.transform.localPosition.ToString() );
		}

		Util.PlayUITweenForward( m_selectTweenScale, true );
		Util.PlayUITweenForward( m_infoTweenScale, true );
		Util.PlayUITweenForward( m_departureTweenScale, true );

		m_goMapFade.SetActive( false );

		m_infoTweenScale.gameObject.transform.FindChild("BackButton").GetComponent<Collider>().enabled = true;
		m_infoTweenScale.gameObject.transform.FindChild("OKButton").GetComponent<Collider>().enabled = true;

		Util.UITweenerPreBegin( TweenColor.Begin( m_infoTweenScale.gameObject.transform.FindChild("BackButton").gameObject, 0.00001f, Color.white ) );
		Util.UITweenerPreBegin( TweenColor.Begin( m_infoTweenScale.gameObject.transform.FindChild("OKButton").gameObject, 0.00001f, Color.white ) );
	}
	
	#endregion
	
	#endregion
	
	/// <summary>
	/// Formats a date as "yyyy/MM/dd HH:mm", or "HH:mm" when bMSOnly is true, e.g. 9:05 gives
	/// "09:05".
	/// </summary>
	public static string ChangeTimeText(DateTime date, bool bMSOnly = false)
	{
		string strTime = string.Empty;
		int iYear = date.Year;
		int iMonth = date.Month;
		int iDay = date.Day;
		int iHour = date.Hour;
		int iMinute = date.Minute;
		
		if ( bMSOnly ) {
			strTime = string.Format( "{0:D2}:{1:D2}", iHour, iMinute );
		}
		else {
			strTime = string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}",iYear,iMonth,iDay,iHour,iMinute);
		}
		
		return strTime;
	}
}
