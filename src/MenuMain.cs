/*
 * Drives the main menu scene. Start registers the scene as "Menu", collects each of the five
 * buttons' IReusable component and calls Initialize, which resets them and hides every button
 * during the composition, status, quest or laboratory tutorial steps. In Update, an active talk
 * event takes over the frame; otherwise Update picks one tutorial routine from the current game
 * step. Each routine is a phase machine on the shared m_iPhase that chains tutorial texts and
 * finally points an arrow at one button and reveals it. Reinitialize sets m_iPhase back to 0, so
 * rerunning it restarts the current routine from its first text.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuMain : MainSceneBehaviour {
	//---------- initialize-release ----------

	private Player _player;

	public GameObject 	m_goStatusButton;
	public GameObject 	m_goQuestButton;
	public GameObject 	m_goCompoButton;
	public GameObject 	m_goReportButton;
	public GameObject 	m_goShopButton;

	public UISprite    m_spriteBG;

	/// <summary>
	/// Values double as loop indices: Reinitialize walks 0 to SIZE-1 (0..4) through
	/// SetActiveButton, and GetButton maps LABO to m_goReportButton. SIZE maps to no button.
	/// </summary>
	private enum MENU_BUTTON{
		QUEST	= 0,
		STATUS,
		SHOP,
		LABO,
		COMPO,
		SIZE,
	}

	/// <summary>
	/// Start builds this only when it is still null, in the order status, quest, compo, report,
	/// shop. Reinitialize calls Reinitialize on every entry, so Start must fill the list before its
	/// own Initialize call.
	/// </summary>
	public List<IReusable>  m_initInterfaces = null;
	/// <summary>
	/// Step counter shared by all five tutorial routines; Update runs at most one routine per
	/// frame, and Init_ and Reinitialize set it back to 0.
	/// </summary>
	private int m_iPhase;
	
	// Use this for initialization
	void Start () {
		RegisterSceneManager("Menu");

		if (m_initInterfaces == null)
		{
			System.Type compType = typeof(IReusable);
			m_initInterfaces = new List<IReusable>();
			m_initInterfaces.Add(this.m_goStatusButton.GetComponent(compType) as IReusable);
			m_initInterfaces.Add(this.m_goQuestButton.GetComponent(compType) as IReusable);
			m_initInterfaces.Add(this.m_goCompoButton.GetComponent(compType) as IReusable);
			m_initInterfaces.Add(this.m_goReportButton.GetComponent(compType) as IReusable);
			m_initInterfaces.Add(this.m_goShopButton.GetComponent(compType) as IReusable);
		}

		Initialize ();
	}

	/// <summary>
	/// Sets all five buttons to full white with colliders on. During the composition, status or
	/// pre-dungeon-1 quest tutorial it then dims them to 30% white and turns their colliders off;
	/// the 1e-5 s tweens make each colour change effectively immediate.
	/// </summary>
	public void Init_(){
		_player = Player.instance;
		
		m_iPhase = 0;
		Time.timeScale = 1;

		// ゲーム開始時の加工不可「一時」処理
		Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(m_goStatusButton, 1e-5f, Color.white) );
		m_goStatusButton.GetComponent<Collider> ().enabled = true;
		Util.UITweenerPreBegin<TweenColor> (TweenColor.Begin (m_goCompoButton, 1e-5f, Color.white));
		m_goCompoButton.GetComponent<Collider> ().enabled = true;
		Util.UITweenerPreBegin<TweenColor> (TweenColor.Begin (m_goQuestButton, 1e-5f, Color.white));
		m_goQuestButton.GetComponent<Collider> ().enabled = true;
		Util.UITweenerPreBegin<TweenColor> (TweenColor.Begin (m_goReportButton, 1e-5f, Color.white));
		m_goReportButton.GetComponent<Collider> ().enabled = true;
		Util.UITweenerPreBegin<TweenColor> (TweenColor.Begin (m_goShopButton, 1e-5f, Color.white));
		m_goShopButton.GetComponent<Collider> ().enabled = true;

		if( Util.IsGameStepCompositionTutorial(false) || Util.IsGameStepStatusTutorial(false) || (Util.IsGameStepQuestTutorial(true) && !Util.IsGameStepDungeonEnd(1, true)))
		{
			Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(m_goStatusButton, 1e-5f, Color.white * 0.3f) );
			m_goStatusButton.GetComponent<Collider>().enabled = false;
			Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(m_goCompoButton, 1e-5f, Color.white * 0.3f) );
			m_goCompoButton.GetComponent<Collider>().enabled = false;
			Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(m_goQuestButton, 1e-5f, Color.white * 0.3f) );
			m_goQuestButton.GetComponent<Collider>().enabled = false;
			Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(m_goReportButton, 1e-5f, Color.white * 0.3f) );
			m_goReportButton.GetComponent<Collider>().enabled = false;
			Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(m_goShopButton, 1e-5f, Color.white * 0.3f) );
			m_goShopButton.GetComponent<Collider>().enabled = false;
		}

}
	
	// Update is called once per frame
	void Update () {
		// Space reruns Initialize, which resets m_iPhase to 0 and so restarts the current
		// tutorial's text chain.
		if (Input.GetKeyDown(KeyCode.Space)) {
			Initialize();
		}
		// An active talk event consumes the frame and skips the tutorial routines, except in the
		// laboratory and tutorial-end steps, where the tutorials keep running.
		if (TalkEvent.isEvent &&
		    !Util.IsGameStepLaboratoryTutorial(false) &&
		    !Util.IsGameStepTutorialEnd(false))
		{
			TalkEventUpdate();
			return;
		}

		if (Util.IsAndroidMenuDebug (false)
			&& _player.getCurrentQuestInv () != null) {
			_player.getCurrentQuestInv().UnlockNextFloor();
		}

		// The first matching step wins; the quest check passes true and is skipped once
		// IsGameStepDungeonEnd(1, true) holds.
		if( Util.IsGameStepCompositionTutorial(false) ) {
			CompoTutorialUpdate();
		} else
		if( Util.IsGameStepStatusTutorial(false) ) {
			StatusTutorialUpdate();
		} else
		if( Util.IsGameStepQuestTutorial(true) && !Util.IsGameStepDungeonEnd(1, true) ) {
			QuestTutorialUpdate();
		} else
		if( Util.IsGameStepLaboratoryTutorial(false) ) {
			LaboratoryTutorialUpdate();
		} else
		if( Util.IsGameStepTutorialEnd(false) ) {
			TutorialEndUpdate();
		}
	}

	/// <summary>
	/// Phase 0 starts MENU_0; phases 1 to 3 each wait until EndTutorialText reports the current
	/// text done, then start the next one. Phase 3 ends by placing the arrow and revealing the
	/// composition button; at phase 4 no case matches and the routine idles. The status, quest and
	/// laboratory routines follow the same pattern.
	/// </summary>
	private void CompoTutorialUpdate()
	{
		switch (m_iPhase) {
		case 0:
			Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_0);
			m_iPhase ++;
			break;

		case 1:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_0) )
			{
				m_iPhase ++;
				Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_1);
			}
			break;

		case 2:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_1) )
			{
				m_iPhase ++;
				Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_2);
			}
			break;
		    
		case 3:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_2) )
			{
				m_iPhase ++;
				// The arrow sits 100 units right of and 75 below the button's local position; a
				// button at (200, 50) gives an arrow at (300, -25).
				SceneManager.messageSystem.BeginTutorialArrow(m_goCompoButton.transform.localPosition.x + 100, m_goCompoButton.transform.localPosition.y - 75 );
				ShowButton( MENU_BUTTON.COMPO );
			}
			break;
		}
	}

	private void StatusTutorialUpdate()
	{
		switch (m_iPhase) {
		case 0:
			Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_3);
			m_iPhase ++;
			break;

		case 1:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_3) )
			{
				Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_4);
				m_iPhase ++;
			}
			break;
			
		case 2:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_4) )
			{
				Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_5);
				m_iPhase ++;
			}
			break;
			
		case 3:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_5) )
			{
				m_iPhase ++;
				SceneManager.messageSystem.BeginTutorialArrow(m_goStatusButton.transform.localPosition.x + 100, m_goStatusButton.transform.localPosition.y - 75 );
				ShowButton( MENU_BUTTON.STATUS );
			}
			break;
		}
	}

	private void QuestTutorialUpdate()
	{
		switch (m_iPhase) {
		case 0:
			Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_6);
			m_iPhase ++;
			break;

		case 1:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_6) )
			{
				SceneManager.messageSystem.BeginTutorialArrow(m_goQuestButton.transform.localPosition.x + 100, m_goQuestButton.transform.localPosition.y - 75 );
				ShowButton( MENU_BUTTON.QUEST );
				m_iPhase ++;
			}
			break;
		}
	}

	private void LaboratoryTutorialUpdate()
	{
		switch (m_iPhase) {
		case 0:
			Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_7);
			m_iPhase ++;
			break;

		case 1:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_7) )
			{
				Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_8);
				m_iPhase ++;
			}
			break;
			
		case 2:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_8) )
			{
				Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_9);
				m_iPhase ++;
			}
			break;
			
		case 3:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_9) )
			{
				SceneManager.messageSystem.BeginTutorialArrow(m_goReportButton.transform.localPosition.x + 100, m_goReportButton.transform.localPosition.y - 75 );
				// LABO is reset to default before it is shown because Reinitialize may have grayed
				// it out, which leaves its collider and MenuButton disabled.
				Button2Default( MENU_BUTTON.LABO );
				ShowButton( MENU_BUTTON.LABO );
				m_iPhase ++;
			}
			break;
		}
	}

	/// <summary>
	/// Phases 2 and 3 only advance, so ChangeNextStep runs on the third frame after the frame that
	/// found MENU_10 done; phase 5 then idles.
	/// </summary>
	private void TutorialEndUpdate()
	{
		switch (m_iPhase) {
		case 0:
			Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.MENU_10);
			m_iPhase ++;
			break;
			
		case 1:
			if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.MENU_10) )
			{
				m_iPhase ++;
			}
			break;

		case 2:
			m_iPhase ++;
			break;

		case 3:
			m_iPhase ++;
			break;
			
		case 4:
			Util.ChangeNextStep();
			m_iPhase ++;
			break;
		}
	}

	private void HideButton( MENU_BUTTON button ){
		SetActiveButton(button, false );
	}

	private void ShowButton( MENU_BUTTON button ){
		SetActiveButton(button, true );
	}

	private void SetActiveButton( MENU_BUTTON button, bool bActive ){
		GameObject goButton = GetButton(button);
		if( goButton != null )
		{
			goButton.SetActive(bActive);
		}
	}

	private GameObject GetButton(MENU_BUTTON button){
		GameObject goButton = null;
		switch( button ){
		case MENU_BUTTON.QUEST:
			goButton = m_goQuestButton;
			break;
		case MENU_BUTTON.STATUS:
			goButton = m_goStatusButton;
			break;
		case MENU_BUTTON.SHOP:
			goButton = m_goShopButton;
			break;
		case MENU_BUTTON.LABO:
			goButton = m_goReportButton;
			break;
		case MENU_BUTTON.COMPO:
			goButton = m_goCompoButton;
			break;
		}
		return goButton;
	}

	/// <summary>
	/// Disables the collider and the MenuButton component, which stops its rotation Update, and
	/// tints every child UISprite gray through a 0.0001 s tween; Button2Default undoes all three
	/// with white.
	/// </summary>
	private void Button2Grayout(MENU_BUTTON button)
	{
		GameObject goButton = GetButton(button);
		if( goButton != null )
		{
			goButton.GetComponent<Collider>().enabled = false;
			goButton.GetComponent<MenuButton>().enabled = false;
			foreach( UISprite sprite in goButton.GetComponentsInChildren<UISprite>() )
			{
				Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(sprite.gameObject, 0.0001f, Color.gray) );
			}
		}
	}

	private void Button2Default(MENU_BUTTON button)
	{
		GameObject goButton = GetButton(button);
		if( goButton != null )
		{
			goButton.GetComponent<Collider>().enabled = true;
			goButton.GetComponent<MenuButton>().enabled = true;
			foreach( UISprite sprite in goButton.GetComponentsInChildren<UISprite>() )
			{
				Util.UITweenerPreBegin<TweenColor>( TweenColor.Begin(sprite.gameObject, 0.0001f, Color.white) );
			}
		}
	}

	private void TalkEventUpdate()
	{
		TalkEvent.EventUpdate();
	}

	public override void Initialize()
	{
		Reinitialize ();
	}
	
	/// <summary>
	/// Hides every button while any tutorial step holds, so each tutorial routine reveals only its
	/// own button; outside the tutorials all five are shown.
	/// </summary>
	public override void Reinitialize()
	{
		_player = Player.instance;
		
		m_iPhase = 0;
		Time.timeScale = 1;

		for (int i = 0; i < m_initInterfaces.Count; i++)
		{
			m_initInterfaces[i].Reinitialize();
		}

		bool bHide = false;
		bHide = bHide || Util.IsGameStepCompositionTutorial(false);
		bHide = bHide || Util.IsGameStepStatusTutorial(false);
		bHide = bHide || (Util.IsGameStepQuestTutorial(true) && !Util.IsGameStepDungeonEnd(1, true));
		bHide = bHide || Util.IsGameStepLaboratoryTutorial(false);

		for (int i = 0; i < (int)MENU_BUTTON.SIZE; i++)
		{
			SetActiveButton((MENU_BUTTON)i, !bHide);
		}

		// LABO is first restored and then grayed out again unless
		// IsGameStepLaboratoryTutorial(true) holds, so the result does not depend on its previous
		// state.
		Button2Default (MENU_BUTTON.LABO);
		if( !Util.IsGameStepLaboratoryTutorial(true) ) {
			Button2Grayout(MENU_BUTTON.LABO);
		}

		SceneManager.messageSystem.commonInfoBar.SetAutoRefreshOn();

	}

	public override void Cleanup()
	{

	}
}
