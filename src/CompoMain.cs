/*
 * Runs a crafting screen as a state machine: ChangeUpdate plays every panel tween in reverse,
 * plays the chosen panel forward and stores that screen's handler in m_update, which Update calls
 * each frame. The forward path runs type select, material select, additional, an optional skill
 * check with crystal confirmation, the craft show, then finished; each button handler acts
 * according to which handler is current. Choosing materials moves items between cached per-type
 * inventory lists and the four slot objects, and coin totals are summed from the base and material
 * prices. Coins and crystals are taken from the player when crafting starts. During the
 * composition tutorial, CompoTutorialUpdate runs after the handler each frame and watches m_update
 * and the item list to show texts and arrows and to lock buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompoMain : MainSceneBehaviour
{
	/// <summary>
	/// Assigned from Player.instance in Reinitialize. Update reads compoLevel from it every frame,
	/// so it must be set before the first frame; Start does this through Initialize.
	/// </summary>
	private Player _player;
	/// <summary>
	/// The six panel tweens. ChangeUpdate reverses all of them and plays one forward. Once a tween
	/// stops, Update switches its game object on or off from its tween factor.
	/// </summary>
	public UITweener m_tweenTypeSelect;
	public UITweener m_tweenMaterialSelect;
	public UITweener m_tweenAdditional;
	public UITweener m_tweenFinished;
	public UITweener m_tweenSkillInfo;
	public UITweener m_tweenConfirmation;

	public CompoShow m_goCompoShow;
	public GameObject m_goBaseItem;

	/// <summary>
	/// Four material slots. Slot i matches m_iSelectNum i + 1 and m_iCompoMaterialTypes[i], and
	/// several methods index 0 to 3 directly, so the array must hold four entries.
	/// </summary>
	public CompoMaterial[] m_materials;
	public CompoBase m_base;
	/// <summary>
	/// How many material slots the chosen base uses, copied from its materials length. OnButton2 to
	/// OnButton5 open the list for slot n only when this is at least n.
	/// </summary>
	private int	iMaterialCount;

	private bool m_bTutorial;

	private delegate void UpdateFunc();
	/// <summary>
	/// Besides being called each frame, this delegate is compared against handler methods by the
	/// button handlers and the tutorial to tell which screen is showing.
	/// </summary>
	private UpdateFunc m_update;

	/// <summary>
	/// The crafting level before SetFinishedData adds EXP. The level-up loop in CompoFinishedUpdate
	/// raises it by one per message until it reaches the player's level.
	/// </summary>
	int m_iOldLV;
	/// <summary>
	/// Level-up loop phase: 0 idle, 1 compare levels and show the next message, 2 wait for that
	/// window to close, 3 return to type select.
	/// </summary>
	int m_iCompoLvUpPhase;
	/// <summary>
	/// Retry phase: 0 idle, 1 open the dialog, 2 read the answer, 3 wait for the shop to close.
	/// </summary>
	int m_iRecompoPhase;
	/// <summary>
	/// Confirmation phase: 0 waits for OK, 1 works out the crystal cost, 2 waits for the shop, 3
	/// waits for the Yes/No answer.
	/// </summary>
	int m_iCompoCheckPhase;
	/// <summary>
	/// True while the craft being shown is a paid retry. It selects BeginRecompo, recompoEquip and
	/// ReFINISHED, and it stops SetFinishedData from granting EXP.
	/// </summary>
	bool m_bReCompo;

	/// <summary>
	/// Tutorial step index read by CompoTutorialUpdate.
	/// </summary>
	private int m_iPhase;

	/// <summary>
	/// Each value picks one branch of ChangeUpdate. FINISHED and ReFINISHED differ only in the flag
	/// they pass to SetFinishedData.
	/// </summary>
	private enum UPDATE_TYPE
	{
		TYPE_SELECT,
		MATERIAL_SELECT,
		ADDITIONAL,
		SKILL_CHECK,
		COMPO_CHECK,
		COMPO_SHOW,
		FINISHED,
		ReFINISHED
	}


	// Use this for initialization
	private void Start()
	{
		RegisterSceneManager("Compo");

		// Initialize runs Reinitialize, which picks up the player, opens type select and applies
		// the tutorial locks. Only after that are the captions filled in.
		Initialize();

		foreach( UILabel label in m_listLabelNext)
		{
			label.text = CompoConst.PHSE_NEXT_TEXT;
		}
		foreach( UILabel label in m_listLabelBack)
		{
			label.text = "Return";
		}
		foreach( UILabel label in m_listLabelCompo)
		{
			label.text = CompoConst.PHSE_COMPO_TEXT;
		}
		m_labelhFinish.text = "OK";
		m_labelhRetry.text = CompoConst.LABEL_RETRY;
		m_labelAddMat.text = "Addition Material";
		m_labelNeadCoin.text = "Coin";
	}

	/// <summary>
	/// First re-enables every control, so locks left by an earlier tutorial run are cleared. During
	/// the composition tutorial step it then hides the back/home bar, disables the A_button so only
	/// the W_button path is open, and starts at phase 0. Otherwise m_bTutorial stays false and
	/// Update never calls CompoTutorialUpdate.
	/// </summary>
	public void init()
	{
		m_bTutorial = false;
		InitButtonEnable();
		if( Util.IsGameStepCompositionTutorial(false) == true)
		{
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
			
			GameObject goButton = m_tweenTypeSelect.transform.FindChild("A_button").gameObject;

			Util.SetDisableButton(goButton);
			m_bTutorial = true;
			m_iPhase = 0;
		}
	}

	/// <summary>
	/// Restores every button and collider that CompoTutorialUpdate can disable on any of the six
	/// panels, and resets the x scale of three children to fixed widths. Any new tutorial lock
	/// needs a matching restore here.
	/// </summary>
	void InitButtonEnable()
	{
		// 武器画面
		Transform TempChild;

		TempChild = m_tweenTypeSelect.transform.FindChild("W_button/Label");
		var tScale = TempChild.localScale;
		tScale.x = 200;
		TempChild.localScale = tScale;
		
		TempChild = m_tweenTypeSelect.transform.FindChild("A_button/Label");
		tScale = TempChild.localScale;
		tScale.x = 200;
		TempChild.localScale = tScale;

		TempChild = m_tweenTypeSelect.transform.FindChild("CompoLV/Sprite");
		tScale = TempChild.localScale;
		tScale.x = 272;
		TempChild.localScale = tScale;

		// ボタンのアクティブを戻す

		GameObject goButton = m_tweenTypeSelect.transform.FindChild("A_button").gameObject;

		Util.SetEnableButton(goButton, true);

		// 素材選択

		m_tweenMaterialSelect.transform.FindChild("CompoBase").GetComponent<Collider>().enabled = true;

		m_tweenMaterialSelect.transform.FindChild("CompoMaterial1/Sprite (Button)").GetComponent<Collider>().enabled = true;
		m_tweenMaterialSelect.transform.FindChild("CompoMaterial2/Sprite (Button)").GetComponent<Collider>().enabled = true;
		m_tweenMaterialSelect.transform.FindChild("CompoMaterial3/Sprite (Button)").GetComponent<Collider>().enabled = true;
		m_tweenMaterialSelect.transform.FindChild("CompoMaterial4/Sprite (Button)").GetComponent<Collider>().enabled = true;

		// ボタンのアクティブを戻す

		goButton = m_tweenMaterialSelect.transform.FindChild("OKButton").gameObject;
		Util.SetEnableButton(goButton, true);

		goButton = m_tweenMaterialSelect.transform.FindChild("BackButton").gameObject;
		Util.SetEnableButton(goButton, true);

		// 追加用のシステム

		goButton = m_tweenAdditional.transform.FindChild("BackButton").gameObject;
		Util.SetEnableButton(goButton, true);

		goButton = m_tweenAdditional.transform.FindChild("OKButton").gameObject;
		Util.SetEnableButton(goButton, true);

		// スキル確認システム

		goButton = m_tweenSkillInfo.transform.FindChild("BackButton").gameObject;
		Util.SetEnableButton(goButton, true);

		goButton = m_tweenSkillInfo.transform.FindChild("OKButton").gameObject;
		Util.SetEnableButton(goButton, true);

		// 確認システム

		goButton = m_tweenConfirmation.transform.FindChild("BackButton").gameObject;
		Util.SetEnableButton(goButton, true);

		goButton = m_tweenConfirmation.transform.FindChild("OKButton").gameObject;
		Util.SetEnableButton(goButton, true);
		
		// 完了画面

		goButton = m_tweenFinished.transform.FindChild("OKButton").gameObject;
		Util.SetEnableButton(goButton, true);

		goButton = m_tweenFinished.transform.FindChild("RetryButton").gameObject;
		Util.SetEnableButton(goButton, true);
	}
	

	/// <summary>
	/// Steps that begin a text or place an arrow advance at once, and the step after each one polls
	/// until the text ends. The other steps wait for the screen to change (m_update) or for m_list
	/// to open or close. If a list closes with nothing chosen, the phase is sent back so the
	/// instruction replays: 12 returns to 8, 19 to 15, 24 to 20. After phase 42 no case matches and
	/// the method does nothing.
	/// </summary>
	void CompoTutorialUpdate()
	{
		GameObject goButton;

		switch (m_iPhase)
		{

				// アメのお声

				case 0:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_0);

					m_iPhase ++;
					break;

				case 1:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_0, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// アメのお声

				case 2:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_1);

					m_iPhase ++;
					break;

				case 3:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_1, false) == true)
					{
						m_iPhase ++;
					}
					break;

				case 4:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_2);

					m_iPhase ++;
					break;

				case 5:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_2, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// 矢印を付ける: 武器ボタン

				case 6:
					Transform tm6 = m_tweenTypeSelect.transform.FindChild("W_button");

					// The arrow's position is the panel's local position plus the button's local
					// position plus a fixed offset. With the panel at (0, 100) and the button at
					// (-200, 50) this gives (-50, 120).
					SceneManager.messageSystem.BeginTutorialArrow( (m_tweenTypeSelect.transform.localPosition.x + tm6.localPosition.x + 150), (m_tweenTypeSelect.transform.localPosition.y + tm6.localPosition.y -30));

					m_iPhase ++;

					break;

				// 素材選択をタップしたら

				case 7:
					// Advances only after the player has pressed the W_button, because that button
					// calls ChangeUpdate, which sets this handler.
					if( m_update == CompoMaterialSelectUpdate )
					{
						// ボタンを押せないようにしておく

						goButton = m_tweenMaterialSelect.transform.FindChild("OKButton").gameObject;
						Util.SetDisableButton(goButton);

						goButton = m_tweenMaterialSelect.transform.FindChild("BackButton").gameObject;
						Util.SetDisableButton(goButton);

						SceneManager.messageSystem.EndTutorialArrow();

						m_iPhase ++;
					}
					break;

				// アメのお声

				case 8:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_3);
					m_iPhase ++;
					break;

				case 9:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_3, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// 素材選択の矢印を付ける

				case 10:
					// Locks all four material slots and both panel buttons, so the base icon is
					// the only thing that can be tapped.
					Transform tm = m_tweenMaterialSelect.transform.FindChild("CompoBase/BaseIcon").transform;

					m_tweenMaterialSelect.transform.FindChild("CompoMaterial1/Sprite (Button)").GetComponent<Collider>().enabled = false;
					m_tweenMaterialSelect.transform.FindChild("CompoMaterial2/Sprite (Button)").GetComponent<Collider>().enabled = false;
					m_tweenMaterialSelect.transform.FindChild("CompoMaterial3/Sprite (Button)").GetComponent<Collider>().enabled = false;
					m_tweenMaterialSelect.transform.FindChild("CompoMaterial4/Sprite (Button)").GetComponent<Collider>().enabled = false;

					m_tweenMaterialSelect.transform.FindChild("BackButton").GetComponent<Collider>().enabled = false;
					m_tweenMaterialSelect.transform.FindChild("OKButton").GetComponent<Collider>().enabled = false;

					SceneManager.messageSystem.BeginTutorialArrow((m_tweenMaterialSelect.transform.localPosition.x + tm.localPosition.x + 40), 
					                                              (m_tweenMaterialSelect.transform.localPosition.y + tm.localPosition.y - 40));

					m_iPhase ++;
					break;

				// 選択アイテムリストでボタンが押された時

				case 11:
					// Phase 11 waits for the list to open. Phase 12 then waits for it to close.
					if( m_list.IsRunning() == true)
					{ 
						SceneManager.messageSystem.EndTutorialArrow();

						m_iPhase ++;
					}
					break;

				// リストで武器を選んだら

				case 12:
					if( m_list.IsRunning() == false)
					{
						if( m_base != null && m_base.m_equipInv != null)
						{
							// 押せなくしておく

							m_tweenMaterialSelect.transform.FindChild("CompoBase").GetComponent<Collider>().enabled = false;

							m_iPhase ++;
						}
						else
						{
							// 序章に戻す
							m_iPhase = 8;
						}
					}
					break;
					
				// アメのお声: 素材選択

				case 13:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_4);
					
					m_iPhase ++;
					break;

				case 14:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_4, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// アメのお声

				case 15:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_5);

					m_iPhase ++;
					break;

				case 16:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_5, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// 矢印つける

				case 17:
					m_tweenMaterialSelect.transform.FindChild("CompoMaterial1/Sprite (Button)").GetComponent<Collider>().enabled = true;

					Transform tm17 = m_tweenMaterialSelect.transform.FindChild("CompoMaterial1").transform;

					SceneManager.messageSystem.BeginTutorialArrow((m_tweenMaterialSelect.transform.localPosition.x + tm17.localPosition.x), 
					                                              (m_tweenMaterialSelect.transform.localPosition.y + tm17.localPosition.y - 85));

					m_iPhase ++;
					break;

				// リストボタンが押された時

				case 18:
					if( m_list.IsRunning() == true)
					{
						SceneManager.messageSystem.EndTutorialArrow();

						m_iPhase ++;
					}
					break;

				// リストで素材を選んだ

				case 19:
					if( m_list.IsRunning() == false)
					{
						// Slot 0 must now hold an item; if not, the list was closed without a
						// choice and phase 15 replays the instruction.
						if( m_materials != null && m_materials[0] != null && m_materials[0].m_itemInv != null)
						{
							// 押せなくしておく

							m_tweenMaterialSelect.transform.FindChild("CompoMaterial1/Sprite (Button)").GetComponent<Collider>().enabled = false;


							m_iPhase ++;
						}
						else
						{
							m_iPhase = 15;
						}
					}
					break;


				// 次の素材選択
					
				// アメのお声

				case 20:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_6);

					m_iPhase ++;
					break;

				case 21:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_6, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// 矢印つける

				case 22:
					m_tweenMaterialSelect.transform.FindChild("CompoMaterial2/Sprite (Button)").GetComponent<Collider>().enabled = true;

					Transform tm22 = m_tweenMaterialSelect.transform.FindChild("CompoMaterial2").transform;
					SceneManager.messageSystem.BeginTutorialArrow((m_tweenMaterialSelect.transform.localPosition.x + tm22.localPosition.x), 
					                                              (m_tweenMaterialSelect.transform.localPosition.y + tm22.localPosition.y - 85));

					m_iPhase ++;
					break;

				// 選択アイテムリストでボタンが押された時

				case 23:
					if( m_list.IsRunning() == true)
					{
						SceneManager.messageSystem.EndTutorialArrow();

						m_iPhase ++;
					}
					break;

				// 選択アイテムリストでアイテムが選ばれたら

				case 24:
					if( m_list.IsRunning() == false)
					{
						if( m_materials != null && m_materials[1] != null && m_materials[1].m_itemInv != null)
						{
							// 押せなくしておく

							m_tweenMaterialSelect.transform.FindChild("CompoMaterial2/Sprite (Button)").GetComponent<Collider>().enabled = false;


							m_iPhase ++;
						}
						else
						{
							m_iPhase = 20;
						}
					}
					break;

				// アメのお声

				case 25:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_7);

					m_iPhase ++;
					break;

				case 26:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_7, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// OKボタンをアクティブにして矢印を付ける

				case 27:
					goButton = m_tweenMaterialSelect.transform.FindChild("OKButton").gameObject;
					Util.SetEnableButton(goButton, true);

					Transform tm27 = goButton.transform;
					SceneManager.messageSystem.BeginTutorialArrow( (m_tweenMaterialSelect.transform.localPosition.x + tm27.localPosition.x + 100), 
					                                               (m_tweenMaterialSelect.transform.localPosition.y + tm27.localPosition.y - 20));

					m_iPhase ++;
					break;

				case 28:
					// This handler is set only when OnButtonOK found a base chosen and CheckCoin
					// passed.
					if( m_update == CompoAdditionalUpdate )
					{
						SceneManager.messageSystem.EndTutorialArrow();

						// 押せなくしておく

						goButton = m_tweenAdditional.transform.FindChild("BackButton").gameObject;
						Util.SetDisableButton(goButton);

						goButton = m_tweenAdditional.transform.FindChild("OKButton").gameObject;
						Util.SetDisableButton(goButton);

						m_iPhase ++;


					}
					break;

					// アメのお声

				case 29:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_8);
					m_iPhase ++;
					break;

				case 30:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_8, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// 矢印つける: OKボタン

				case 31:
					goButton = m_tweenAdditional.transform.FindChild("OKButton").gameObject;
					Util.SetEnableButton(goButton, true);

					Transform tm31 = goButton.transform;
					SceneManager.messageSystem.BeginTutorialArrow((m_tweenAdditional.transform.localPosition.x + tm31.localPosition.x + 100),
					                                              (m_tweenAdditional.transform.localPosition.y + tm31.localPosition.y - 20));
					m_iPhase ++;
					break;

				case 32:
					// Advances only on the path where OnButtonOK opened SKILL_CHECK, which needs
					// getExPowPercent to be above zero.
					if( m_update == CompoSkillCheckUpdate )
					{
						// 押せなくしておく

						goButton = m_tweenSkillInfo.transform.FindChild("BackButton").gameObject;
						Util.SetDisableButton(goButton);

						goButton = m_tweenSkillInfo.transform.FindChild("OKButton").gameObject;
						Util.SetDisableButton(goButton);

						// アメのお声

						Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_9);

						m_iPhase ++;
					}
					break;

				case 33:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_9, false) == true)
					{
						m_iPhase ++;
					}
					break;

				// 矢印つける: OKボタン

				case 34:
					goButton = m_tweenSkillInfo.transform.FindChild("OKButton").gameObject;
					Util.SetEnableButton(goButton, true);

					Transform tm34 = m_tweenSkillInfo.transform.FindChild("OKButton").transform;
					SceneManager.messageSystem.BeginTutorialArrow((m_tweenAdditional.transform.localPosition.x + tm34.localPosition.x + 100 + 25),
					                                              (m_tweenAdditional.transform.localPosition.y + tm34.localPosition.y - 20));
					m_iPhase ++;
					break;

				case 35:
					// Leaves BackButton locked and only points at OKButton. The tutorial does not
					// disable the OK button on this screen.
					if( m_update == CompoCheckUpdate )
					{
						// 押せなくしておく

						goButton = m_tweenConfirmation.transform.FindChild("BackButton").gameObject;
						Util.SetDisableButton(goButton);

						Transform tm35 = m_tweenConfirmation.transform.FindChild("OKButton").transform;
						SceneManager.messageSystem.BeginTutorialArrow((m_tweenConfirmation.transform.localPosition.x + tm35.localPosition.x + 100),
						                                              (m_tweenConfirmation.transform.localPosition.y + tm35.localPosition.y - 20));

						m_iPhase ++;
					}
					break;

				case 36:
					// Fires once the confirmation screen is left by either route: OK leads on to
					// the show, Back leads to skill check. The Back button is unlocked in both
					// cases.
					if( m_update != CompoCheckUpdate )
					{
						// 押せるように戻す

						goButton = m_tweenConfirmation.transform.FindChild("BackButton").gameObject;
						Util.SetEnableButton(goButton, true);

						SceneManager.messageSystem.EndTutorialArrow();

						m_iPhase ++;
					}
					break;

				case 37:
					// Util.ChangeNextStep is called once, as soon as the craft show begins.
					if( m_update == CompoShowUpdate )
					{
						Util.ChangeNextStep();

						m_iPhase ++;
					}
					break;

				case 38:
					if( m_update == CompoFinishedUpdate )
					{
						// 押せなくしておく

						goButton = m_tweenFinished.transform.FindChild("OKButton").gameObject;
						Util.SetDisableButton(goButton);

						goButton = m_tweenFinished.transform.FindChild("RetryButton").gameObject;
						Util.SetDisableButton(goButton);

						SceneManager.messageSystem.EndTutorialArrow();

						m_iPhase ++;
					}
					break;

				// アメのお声

				case 39:
					Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_10);

					m_iPhase ++;
					break;

				case 40:
					if( Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.COMPO_10, false) == true)
					{
						m_iPhase ++;
					}
					break;

				case 41:
				// 矢印つける: OKボタン

					goButton = m_tweenFinished.transform.FindChild("OKButton").gameObject;
					Util.SetEnableButton(goButton, true);

					Transform tm41 = m_tweenFinished.transform.FindChild("OKButton").transform;
					SceneManager.messageSystem.BeginTutorialArrow((m_tweenFinished.transform.localPosition.x + tm41.localPosition.x + 100),
					                                              (m_tweenFinished.transform.localPosition.y + tm41.localPosition.y - 20));

					m_iPhase ++;
					break;

				case 42:
					// Leaving the finished screen sends the tutorial back to the menu scene.
					if( m_update != CompoFinishedUpdate )
					{
						thisSceneManager.ChangeSceneMenu();

						m_iPhase ++;
					}
					break;

		}
	}


	// Update is called once per frame
	private void Update()
	{
		// リストを得る

		if( m_list == null)
		{
			// Fetched on the first frame. The button handlers and the tutorial call m_list with no
			// null check, so they rely on this fetch.
			m_list = SceneManager.itemSelectView;
		}

		int iLv = _player.compoLevel;

		// The level is drawn as digit sprites named by their digit. Level 7 shows only sprite "7",
		// and level 23 shows "2" and "3".
		if( iLv < 10)
		{	
			m_spriteCompoLv1.gameObject.SetActive(true);
			m_spriteCompoLv2.gameObject.SetActive(false);

			m_spriteCompoLv1.spriteName = "" + iLv;
		}
		else
		{
			m_spriteCompoLv1.gameObject.SetActive(true);
			m_spriteCompoLv2.gameObject.SetActive(true);

			m_spriteCompoLv1.spriteName = "" + (iLv / 10);
			m_spriteCompoLv2.spriteName = "" + (iLv % 10);
		}

		// Once a panel's tween has stopped, the panel is switched off if it rests at factor 0
		// (fully reversed) and switched back on if it rests anywhere else. The same rule repeats
		// for each panel below.
		if( m_tweenTypeSelect.enabled == false)
		{
			if(m_tweenTypeSelect.gameObject.activeSelf == true && m_tweenTypeSelect.tweenFactor == 0)
			{
				m_tweenTypeSelect.gameObject.SetActive(false);
				Debug.Log("m_tweenTypeSelect:false");
			}
			else if( m_tweenTypeSelect.gameObject.activeSelf == false && m_tweenTypeSelect.tweenFactor != 0)
			{
				m_tweenTypeSelect.gameObject.SetActive(true);
			}
		}
		if( m_tweenMaterialSelect.enabled == false)
		{
			if(m_tweenMaterialSelect.gameObject.activeSelf == true && m_tweenMaterialSelect.tweenFactor == 0)
			{
				m_tweenMaterialSelect.gameObject.SetActive(false);
				Debug.Log("m_tweenMaterialSelect:false");
			}
			else if( m_tweenMaterialSelect.gameObject.activeSelf == false && m_tweenMaterialSelect.tweenFactor != 0)
			{
				m_tweenMaterialSelect.gameObject.SetActive(true);
			}
		}
		if( m_tweenAdditional.enabled == false)
		{
			if(m_tweenAdditional.gameObject.activeSelf == true && m_tweenAdditional.tweenFactor == 0)
			{
				m_tweenAdditional.gameObject.SetActive(false);
				Debug.Log("m_tweenAdditional:false");
			}
			else if( m_tweenAdditional.gameObject.activeSelf == false && m_tweenAdditional.tweenFactor != 0)
			{
				m_tweenAdditional.gameObject.SetActive(true);
			}
		}
		if( m_tweenSkillInfo.enabled == false)
		{
			if(m_tweenSkillInfo.gameObject.activeSelf == true && m_tweenSkillInfo.tweenFactor == 0)
			{
				m_tweenSkillInfo.gameObject.SetActive(false);
				Debug.Log("m_tweenSkillInfo:false");
			}
			else if( m_tweenSkillInfo.gameObject.activeSelf == false && m_tweenSkillInfo.tweenFactor != 0)
			{
				m_tweenSkillInfo.gameObject.SetActive(true);
			}
		}
		if( m_tweenConfirmation.enabled == false)
		{
			if(m_tweenConfirmation.gameObject.activeSelf == true && m_tweenConfirmation.tweenFactor == 0)
			{
				m_tweenConfirmation.gameObject.SetActive(false);
				Debug.Log("m_tweenConfirmation:false");
			}
			else if( m_tweenConfirmation.gameObject.activeSelf == false && m_tweenConfirmation.tweenFactor != 0)
			{
				m_tweenConfirmation.gameObject.SetActive(true);
			}
		}
		if( m_tweenFinished.enabled == false)
		{
			if(m_tweenFinished.gameObject.activeSelf == true && m_tweenFinished.tweenFactor == 0)
			{
				m_tweenFinished.gameObject.SetActive(false);
				Debug.Log("m_tweenFinished:false");
			}
			else if( m_tweenFinished.gameObject.activeSelf == false && m_tweenFinished.tweenFactor != 0)
			{
				m_tweenFinished.gameObject.SetActive(true);
			}
		}

		// The screen handler runs before the tutorial step, so the tutorial sees any screen change
		// the handler made in this frame.
		if( m_update != null)
		{
			m_update();
		}

		// チュートリアルなら
		if( m_bTutorial == true)
		{
			CompoTutorialUpdate();
		}
	}
	
	private void CompoTypeSelectUpdate()
	{
	}

	/// <summary>
	/// The list request waiting to be handled: -1 none, 0 the base equipment list, 1 to 4 a
	/// material slot. A button handler sets it and CompoMaterialSelectUpdate clears it after the
	/// list closes.
	/// </summary>
	int m_iSelectNum			= -1;
	
	/// <summary>
	/// The material type of each slot, or -1 for slots beyond the base's material count.
	/// </summary>
	int [] m_iCompoMaterialTypes = new int [4];

	/// <summary>
	/// Does nothing while the list is open. After it closes, applies the pending choice once and
	/// resets m_iSelectNum, even if nothing was selected.
	/// </summary>
	private void CompoMaterialSelectUpdate()
	{
		if( m_list.IsRunning() == true) return;

		if( m_iSelectNum != -1 )
		{
			ItemSelectViewCellData _selectData = m_list.GetSelectedItem(0);
			if( _selectData != null )
			{
				// 基本装備を変更したっぽい
				if( m_iSelectNum == 0 )
				{
					EquipInv _inv = _selectData.equipInv;
					m_base.SetItemData(_inv);

					// A new base resets every slot. For example, a base with two materials gives
					// slots 0 and 1 their types, while slots 2 and 3 are cleared and set to -1.
					iMaterialCount = _inv.equip.materials.Length;

					for( int i = 0; i < m_materials.Length; i ++ )
					{
						// 素材変更
						if( i < iMaterialCount )
						{
							m_iCompoMaterialTypes[i] = _inv.equip.materials[i];
							m_materials[i].SetItemType(m_iCompoMaterialTypes[i]);
						}
						else
						{
							m_iCompoMaterialTypes[i] = -1;
							m_materials[i].InitData();
						}
					}

					m_base.SetMaterialType(m_iCompoMaterialTypes);


					// リスト更新
					ReSetItemList();
				}
				else
				{
					ItemInv _itemInv = _selectData.itemInv;

					if(_itemInv != null)
					{
						// A real item leaves the available list, and any item the slot held goes
						// back into it. The blank entry empties the slot: the held item is
						// returned and the slot goes back to showing only its type.
						if(_itemInv.id != Const.ITEM_BLANK_ID)
						{
							m_itemInvs[_itemInv.type].Remove( _itemInv);

							if( m_materials[m_iSelectNum - 1].m_itemInv != null)
							{
								m_itemInvs[_itemInv.type].Add( m_materials[m_iSelectNum - 1].m_itemInv);
							}
							m_materials[m_iSelectNum - 1].SetItemData(_itemInv);
						}
						else
						{
							// 何も持っていない
							if( m_materials[m_iSelectNum - 1].m_itemInv != null)
							{
								m_itemInvs[m_materials[m_iSelectNum - 1].m_itemInv.type].Add( m_materials[m_iSelectNum - 1].m_itemInv);
							}
							
							m_materials[m_iSelectNum - 1].SetItemType(m_materials[m_iSelectNum - 1].iType);
						}

					}

					// Adds up only the material prices for the base's display. GetNeedCoin also
					// counts the base itself.
					int _price = 0;
					for(int i = 0; i < m_materials.Length; ++i){

						if( m_materials[i].m_itemInv != null && m_materials[i].m_itemInv.item != null ){
							_price += m_materials[i].m_itemInv.item.price;
						}
						
					}

					m_base.SetPrice( _price );
				}
			}
			m_iSelectNum = -1;
		}
	}

	private void CompoAdditionalUpdate()
	{
	}

	private void CompoSkillCheckUpdate(){}
	/// <summary>
	/// Driven by m_iCompoCheckPhase; OnButtonOK sets phase 1 only from phase 0.
	/// </summary>
	private void CompoCheckUpdate()
	{
		switch(m_iCompoCheckPhase)
		{
			case 0:
			break;
			case 1:
				CompoSkillCheck _skill = m_tweenSkillInfo.GetComponent<CompoSkillCheck>();
				if(_skill != null){

					// When both crystal levels are 0, no dialog appears and crafting starts at
					// once with the levels OnButtonOK reset to 0.
					if(_skill.addSkillCrystalLevel != 0 || _skill.rareSkillCrystalLevel != 0)
					{
						m_iExBonus = _skill.addSkillCrystalLevel;
						m_iPowBonus = _skill.rareSkillCrystalLevel;
						int need_coin =0;
						// Level 1 costs COMPO_NEED_CRYSTAL1, level 2 costs COMPO_NEED_CRYSTAL2,
						// and any other level costs 0. For example, add level 1 with rare level 2
						// costs CRYSTAL1 + CRYSTAL2.
						need_coin += _skill.addSkillCrystalLevel  == 1 ? CompoConst.COMPO_NEED_CRYSTAL1: _skill.addSkillCrystalLevel == 2? CompoConst.COMPO_NEED_CRYSTAL2:0;
						need_coin += _skill.rareSkillCrystalLevel == 1 ? CompoConst.COMPO_NEED_CRYSTAL1: _skill.rareSkillCrystalLevel == 2? CompoConst.COMPO_NEED_CRYSTAL2:0;
						int cur_coin = _player.exCoin;
						if(need_coin > cur_coin)
						{
							thisSceneManager.SuggestRMShopList();
							m_iCompoCheckPhase ++;
						}else
						{
							SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo("Yes", "No");
							SceneManager.messageSystem.commonMessageWindow.SetMessage("Use" + need_coin + " Crystal(s)\n\n Start Crafting.",520f,520f);
							SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();

							// The two increments skip phase 2, which is only for waiting on the
							// shop, and go straight to the Yes/No wait in phase 3.
							m_iCompoCheckPhase ++;

							m_iCompoCheckPhase ++;
						}
						break;
					}
				}
				ChangeUpdate(UPDATE_TYPE.COMPO_SHOW);
				break;
			case 2:
				if(thisSceneManager.IsRMShoping() == false)
				{
					// Returns to idle, so OK must be pressed again to re-check the cost after
					// shopping.
					m_iCompoCheckPhase = 0;
				}
			break;
			case 3:
				if(SceneManager.messageSystem.commonMessageWindow.isRunning == false)
				{
					if(SceneManager.messageSystem.commonMessageWindow.IsSelectResultNO()){
						
						m_iCompoCheckPhase = 0;
						
					}else
					{
						// Recomputes the same amount from the stored levels. Each level's share is
						// added to its own consumption counter before the crystals are deducted.
						int need_coin =0;
						need_coin += m_iExBonus  == 1 ? CompoConst.COMPO_NEED_CRYSTAL1: m_iExBonus == 2? CompoConst.COMPO_NEED_CRYSTAL2:0;
						need_coin += m_iPowBonus == 1 ? CompoConst.COMPO_NEED_CRYSTAL1: m_iPowBonus == 2? CompoConst.COMPO_NEED_CRYSTAL2:0;

						_player.mm_iSkillRateUpConsumption += m_iExBonus  == 1 ? CompoConst.COMPO_NEED_CRYSTAL1: m_iExBonus == 2? CompoConst.COMPO_NEED_CRYSTAL2:0;
						_player.mm_iSkillRareUpConsumption += m_iPowBonus == 1 ? CompoConst.COMPO_NEED_CRYSTAL1: m_iPowBonus == 2? CompoConst.COMPO_NEED_CRYSTAL2:0;
						
						_player.deleteExCoin(need_coin);
						ChangeUpdate(UPDATE_TYPE.COMPO_SHOW);
					}
			}
			break;
		}
	}

	private void CompoShowUpdate()
	{
		// A retry ends on ReFINISHED so that no crafting EXP is granted a second time.
		if( m_goCompoShow.IsEndCompoShow() == true)
		{
			if(m_bReCompo == false)ChangeUpdate(UPDATE_TYPE.FINISHED);
			else ChangeUpdate(UPDATE_TYPE.ReFINISHED);
		}
	}

	private void CompoFinishedUpdate()
	{
		// Two separate machines run each frame: the retry dialog first, then the level-up
		// messages.
		switch(m_iRecompoPhase)
		{
			// Retry flow: phase 1 opens the Yes/No dialog. Phase 2 retries on Yes and ends on No. Phase 3
			// waits for the shop to close and then returns to 0.
			case 1:
				SceneManager.messageSystem.commonMessageWindow.SetMessage(CompoConst.CHECK_RETRY_COMPO,520,520);
				SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo("Yes","No");
				SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
				m_iRecompoPhase ++;
				break;
			case 2:
				// Yes without enough crystals opens the shop. Any other closed answer returns to
				// idle.
				if(SceneManager.messageSystem.commonMessageWindow.isRunning == false  && SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES()){
					if(CompoConst.RETRY_NEED_CRYSTAL > Player.instance.exCoin){
						thisSceneManager.SuggestRMShopList();
						m_iRecompoPhase++;
					}else{
						// Records and deducts the retry cost, then marks the craft as a retry, so
						// the show uses BeginRecompo and the finish grants no EXP.
						Player.instance.mm_iOneRoomReleaseConsumption +=CompoConst.RETRY_NEED_CRYSTAL;
						Player.instance.deleteExCoin(CompoConst.RETRY_NEED_CRYSTAL);
						m_bReCompo = true;
						ChangeUpdate(UPDATE_TYPE.COMPO_SHOW);
					}
				}else if(SceneManager.messageSystem.commonMessageWindow.isRunning == false)m_iRecompoPhase = 0;
				break;
			case 3:		
				if(thisSceneManager.IsRMShoping() == false){
					m_iRecompoPhase = 0;
				}
				break;
		}

		switch(m_iCompoLvUpPhase)
		{
			case 0:break;
			case 1:
			// Shows one message per level gained, each captioned for the new level. For example,
			// going from 3 to 5 shows the messages for 4 and 5, then phase 3 returns to type
			// select.
			if(m_iOldLV < _player.compoLevel)
			{
				m_iOldLV ++;
				SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
				SceneManager.messageSystem.commonMessageWindow.SetMessage(CompoConst.COMPO_LV_UP + Const.COMPO_LEVELUP_CAPTION[m_iOldLV],520,520);
				SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
				m_iCompoLvUpPhase ++;
			}else{
				m_iCompoLvUpPhase = 3;
			}
			break;
			case 2:
				if(SceneManager.messageSystem.commonMessageWindow.isRunning == false){
					m_iCompoLvUpPhase --;
				}
			break;
			case 3:
				ChangeUpdate(UPDATE_TYPE.TYPE_SELECT);
			break;
		}
	}

	/// <summary>
	/// Always ends any tutorial arrow and reverses all six panels before opening the new screen.
	/// Root A, B or D is switched on by a flag at the end, so every unflagged root is switched off;
	/// root C is never flagged.
	/// </summary>
	private void ChangeUpdate(UPDATE_TYPE type)
	{
		SceneManager.messageSystem.EndTutorialArrow();
		
		Util.PlayUITweenReverse(m_tweenTypeSelect);
		Util.PlayUITweenReverse(m_tweenMaterialSelect);
		Util.PlayUITweenReverse(m_tweenAdditional);
		Util.PlayUITweenReverse(m_tweenSkillInfo);
		Util.PlayUITweenReverse(m_tweenFinished);
		Util.PlayUITweenReverse(m_tweenConfirmation);

		bool bA = false;
		bool bB = false;
		bool bC = false;
		bool bD = false;

		// Shows the back/home bar when IsGameStepStatusTutorial(true) is true. The show and
		// finished screens hide it again.
		if( Util.IsGameStepStatusTutorial(true) == true)
		{
			SceneManager.messageSystem.commonInfoBar.ShowBackHome();
		}

		switch(type)
		{
		case UPDATE_TYPE.TYPE_SELECT:

			m_goSceneA.SetActive(true);
			bA = true;

			// Only a return to type select reloads the inventory lists from the player.
			ReSetList();

			// 箱を元に戻す

			Util.PlayUITweenForward(m_tweenTypeSelect);

			string _info = string.Format(CompoConst.COMPO_PARAM_INFO_FORMAT, Util.GetCompoAddParam(), Util.GetCompoAddCount());

			m_tweenTypeSelect.transform.FindChild("CompoInfo/Label").GetComponent<UILabel>().text = _info;

			m_update = CompoTypeSelectUpdate;
			break;
		case UPDATE_TYPE.MATERIAL_SELECT:

			m_goSceneA.SetActive(true);
			bA = true;

			// 箱を元に戻す

			Util.PlayUITweenForward(m_tweenMaterialSelect);

			m_update = CompoMaterialSelectUpdate;
			break;
		case UPDATE_TYPE.ADDITIONAL:

			m_goSceneA.SetActive(true);
			bA = true;

			// 箱を元に戻す

			Util.PlayUITweenForward(m_tweenAdditional);

			// A snapshot of the four slot items goes to the additional panel. The last argument is
			// false only when coming back from skill check, because m_update still holds the
			// previous handler at this point.
			ItemInv[] _itemInvs = new ItemInv[4]{
													m_materials[0].m_itemInv,
													m_materials[1].m_itemInv,
													m_materials[2].m_itemInv,
													m_materials[3].m_itemInv,

													};

			Debug.Log( m_update);
			m_additional.SetCompoFactor(m_base.m_equipInv, _itemInvs, (m_update != CompoSkillCheckUpdate));

		
			m_update = CompoAdditionalUpdate;
			break;
		case UPDATE_TYPE.SKILL_CHECK:

			m_goSceneA.SetActive(true);
			bA = true;

			// 箱を元に戻す

			Util.PlayUITweenForward(m_tweenSkillInfo);

			m_update = CompoSkillCheckUpdate;
		

			// Data passes along a chain: the additional panel feeds skill check, and skill check
			// feeds confirmation.
			m_skillCheck.SetData(m_additional);
			break;
		case UPDATE_TYPE.COMPO_CHECK:

			m_goSceneA.SetActive(true);
			bA = true;

			// 箱を元に戻す

			Util.PlayUITweenForward(m_tweenConfirmation);

			m_update = CompoCheckUpdate;
			
			m_confirmation.SetData(m_skillCheck);

			// Entering confirmation marks the next craft as new, not a retry.
			m_bReCompo = false;
			break;
		case UPDATE_TYPE.COMPO_SHOW:
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
			m_goSceneB.SetActive(true);
			bB = true;

			if(Util.IsGameStepTutorialEnd(true) == true)
			{
				SceneManager.messageSystem.commonInfoBar.HideBackHome();
			}

			// 制作開始
			SetCompoShowData();

			if(m_bReCompo == false)m_goCompoShow.BeginCompo(true);
			else m_goCompoShow.BeginRecompo();

			// Level 1 and level 2 map to the low and high multiplier constants. Any other level,
			// including 0, gives 1.0, a neutral factor. A retry reuses the levels of the craft it
			// retries.
			float exBonus = m_iExBonus == 1 ? Const.COMPO_ADD_SPECIAL_LOW: m_iExBonus == 2? Const.COMPO_ADD_SPECIAL_HIGH:1.0f;
			float powBonus = m_iPowBonus == 1 ? Const.COMPO_ADD_SPECIAL_LOW: m_iPowBonus == 2? Const.COMPO_ADD_SPECIAL_HIGH:1.0f;

			CompoEquip(exBonus,powBonus,m_bReCompo);

			m_update = CompoShowUpdate;
			break;
		case UPDATE_TYPE.FINISHED:
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
			m_goSceneD.SetActive(true);
			bD = true;

			Util.PlaySEofLvUp();

			// 箱を元に戻す

			Util.PlayUITweenForward(m_tweenFinished);

			m_update = CompoFinishedUpdate;

			// Reads the crafted equipment, records m_iOldLV and grants EXP for a new craft.
			SetFinishedData();

			// Both phases start idle, so the finished screen waits for OK or Retry.
			m_iCompoLvUpPhase = 0;
			m_iRecompoPhase = 0;
			break;
		case UPDATE_TYPE.ReFINISHED:
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
			m_goSceneD.SetActive(true);
			bD = true;
			
			Util.PlaySEofLvUp();
			
			// 箱を元に戻す
			
			Util.PlayUITweenForward(m_tweenFinished);
			
			m_update = CompoFinishedUpdate;
			
			SetFinishedData(true);
			
			m_iCompoLvUpPhase = 0;
			m_iRecompoPhase = 0;
			break;
		}

		m_goSceneA.SetActive(bA);
		m_goSceneB.SetActive(bB);
		m_goSceneC.SetActive(bC);
		m_goSceneD.SetActive(bD);
	}

	/// <summary>
	/// Has two roles. On type select it starts a weapon craft with four cleared slots; on other
	/// screens it opens the base equipment list with m_iSelectNum set to 0.
	/// </summary>
	private void OnButton1()
	{
		if( m_list.IsRunning() == true) return;

		if( m_update == CompoTypeSelectUpdate)
		{
			m_bWeaponCompo = true;
			m_materials[0].InitData();
			m_materials[1].InitData();
			m_materials[2].InitData();
			m_materials[3].InitData();

			m_base.SetItemType(Const.EQUIP_TYPE_WEAPON);
			ChangeUpdate(UPDATE_TYPE.MATERIAL_SELECT);
		}
		else
		{
			m_iSelectNum = 0;
			BeginEquipList(m_base.m_equipInv);
		}

		Util.PlaySEofDecision();
	}
	
	/// <summary>
	/// On type select it starts an accessory craft. Elsewhere it opens slot 1's list, but only when
	/// a base is chosen and uses at least one material.
	/// </summary>
	private void OnButton2()
	{
		if( m_list.IsRunning() == true) return;

		if( m_update == CompoTypeSelectUpdate)
		{
			m_bWeaponCompo = false;
			m_materials[0].InitData();
			m_materials[1].InitData();
			m_materials[2].InitData();
			m_materials[3].InitData();

			m_base.SetItemType(Const.EQUIP_TYPE_ACCE);
			ChangeUpdate(UPDATE_TYPE.MATERIAL_SELECT);
		}
		else if(m_base.m_bSelected && iMaterialCount >= 1)
		{
			m_iSelectNum = 1;
			BeginMaterialList(m_iCompoMaterialTypes[m_iSelectNum - 1], m_materials[0].m_itemInv);
		}

		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Opens slot 2's list when a base is chosen and uses at least two materials. The sound plays
	/// even if nothing opens.
	/// </summary>
	private void OnButton3()
	{
		if( m_list.IsRunning() == true) return;

		if(m_base.m_bSelected && iMaterialCount >= 2)
		{
			m_iSelectNum = 2;
			BeginMaterialList(m_iCompoMaterialTypes[m_iSelectNum - 1], m_materials[1].m_itemInv);
		}

		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Opens slot 3's list when a base is chosen and uses at least three materials.
	/// </summary>
	private void OnButton4()
	{
		if( m_list.IsRunning() == true) return;

		if(m_base.m_bSelected && iMaterialCount >= 3)
		{
			m_iSelectNum = 3;
			BeginMaterialList(m_iCompoMaterialTypes[m_iSelectNum - 1], m_materials[2].m_itemInv);
		}

		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Opens slot 4's list when a base is chosen and uses all four materials.
	/// </summary>
	private void OnButton5()
	{
		if( m_list.IsRunning() == true) return;

		if(m_base.m_bSelected && iMaterialCount >= 4)
		{
			m_iSelectNum = 4;
			BeginMaterialList(m_iCompoMaterialTypes[m_iSelectNum - 1], m_materials[3].m_itemInv);
		}

		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Moves forward from whichever screen is current. On the material screen this needs a chosen
	/// base and enough coins.
	/// </summary>
	private void OnButtonOK()
	{
		if( m_list.IsRunning() == true) return;

		if( m_update == CompoMaterialSelectUpdate)
		{
			if(m_base.m_bSelected && CheckCoin())
			{
				ChangeUpdate(UPDATE_TYPE.ADDITIONAL);
			}
		}else if(m_update == CompoAdditionalUpdate)
		{
			// The skill check and crystal confirmation are shown only when this percent is above
			// zero; otherwise crafting starts at once, with no crystal levels and as a new craft.
			if(CompoManager.instance.getExPowPercent(Const.EQUIP_EX_POW_MIN) > 0)
			{
				ChangeUpdate(UPDATE_TYPE.SKILL_CHECK);
			}else{
				m_iPowBonus = 0 ;
				m_iExBonus = 0;
				m_bReCompo = false;
				ChangeUpdate(UPDATE_TYPE.COMPO_SHOW);
			}
		}else if(m_update == CompoSkillCheckUpdate)
		{
			// Resets the confirmation phase and both crystal levels before confirmation, so
			// CompoCheckUpdate starts from a clean state.
			m_iCompoCheckPhase = 0;
			m_iPowBonus = 0 ;
			m_iExBonus = 0;
			ChangeUpdate(UPDATE_TYPE.COMPO_CHECK);
		}else if(m_update == CompoCheckUpdate)
		{
			// Starts the cost check only when idle, so pressing OK again while a dialog or the
			// shop is open does nothing.
			if(m_iCompoCheckPhase == 0){
				m_iCompoCheckPhase = 1;
			}
		}else if(m_update == CompoFinishedUpdate)
		{
			// Starts the level-up loop; once it finishes, it returns to type select.
			if(m_iCompoLvUpPhase == 0)
			{
				m_iCompoLvUpPhase ++;
			}
		}

		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Returns at once unless IsGameStepStatusTutorial(true) is true. Otherwise it starts the retry
	/// dialog at phase 1.
	/// </summary>
	private void OnButtonRetry()
	{
		if( Util.IsGameStepStatusTutorial(true) == false)
		{
			return;
		}
		
		m_iRecompoPhase = 1;

		Util.PlaySEofDecision();
	}

	/// <summary>
	/// Steps back one screen. On type select it leaves for the menu scene, and on the finished
	/// screen it goes to type select without showing the level-up messages.
	/// </summary>
	private void OnButtonBack()
	{
		if( m_list.IsRunning() == true) return;
		
		if( m_update == CompoTypeSelectUpdate)
		{
			thisSceneManager.ChangeSceneMenu();
		}
		else if( m_update == CompoMaterialSelectUpdate)
		{
			ChangeUpdate(UPDATE_TYPE.TYPE_SELECT);
		}
		else if( m_update == CompoAdditionalUpdate)
		{
			ChangeUpdate(UPDATE_TYPE.MATERIAL_SELECT);
		}
		else if( m_update == CompoSkillCheckUpdate)
		{
			ChangeUpdate(UPDATE_TYPE.ADDITIONAL);
		}
		else if( m_update == CompoCheckUpdate)
		{
			ChangeUpdate(UPDATE_TYPE.SKILL_CHECK);
		}
		else if(m_update == CompoFinishedUpdate)
		{
			ChangeUpdate(UPDATE_TYPE.TYPE_SELECT);
		}
		
		Util.PlaySEofCancel();
	}

	/// <summary>
	/// Lists equipment of the current kind, sorted by id, skipping any with the same equip id as
	/// the current base. Neighbouring entries with the same equipId share one cell with a count
	/// unless the entry has the created flag; for example, ids A, A, B give cell A with count 2 and
	/// cell B with count 1.
	/// </summary>
	private void BeginEquipList(EquipInv inv)
	{
		m_list.SetHideGameObject(this.gameObject);
		m_list.Begin((m_bWeaponCompo == true ? "Weapon" : "Armor") + "List", false, true);
		m_list.SetIconType( m_bWeaponCompo == true ? 
		                   ItemSelectView.ICON_TYPE.WEAPON :
		                   ItemSelectView.ICON_TYPE.ACCESSORY );

		// Index 0 holds weapons and index 1 holds accessories, matching the load order in
		// ReSetEquipList.
		List<EquipInv> lists = m_equipInvs[m_bWeaponCompo == true ? 0 : 1];
		Util.SortEquipID(lists);

		EquipInv prev = null;
		ItemSelectViewCell cell = null;
		int _num = 0;
		foreach( EquipInv _inv in lists )
		{
			if(inv != null && inv.equip.id == _inv.equip.id)continue;
			
			if( prev == null || prev.equipId != _inv.equipId || _inv.created == Const.EQUIP_CREATED )
			{
				_num = 0;
				cell = m_list.AddEquipInv(_inv, true, false);
				prev = _inv;
				// Choosing a base clears the material slots, so a replacement costs only its own
				// price; GetNeedCoin's base and materials are not added to it.
				if( _inv.price > _player.coin )
				{
					cell.SetCoinOver();
				}
			}
			
			_num ++;
			if( cell != null ) cell.SetItemNum(_num);
		}

		m_list.ItemReposition();
	}

	/// <summary>
	/// Lists the unused items of the slot's type, grouping items with the same id into one counted
	/// cell. When the slot already holds an item, a blank entry comes first so the slot can be
	/// emptied.
	/// </summary>
	private void BeginMaterialList(int iType, ItemInv inv)
	{
		string _name = string.Empty;
		
		if( iType == Const.ITEM_TYPE_METAL) _name = "Metal";
		else if( iType == Const.ITEM_TYPE_PLANT) _name = "Plant";
		else if( iType == Const.ITEM_TYPE_WATER) _name = "Liquid";
		else if( iType == Const.ITEM_TYPE_JEWEL) _name = "Gem";
		else if( iType == Const.ITEM_TYPE_VIRUS) _name = "Virus";

		m_list.SetHideGameObject(this.gameObject);
		m_list.Begin(_name + "List", false, true);
		m_list.SetIconType( (ItemSelectView.ICON_TYPE)(iType + 3) );

		List<ItemInv> lists = m_itemInvs[iType];

		if(inv != null){

			m_list.AddItemInv(ItemInv.getBlank(), false, false);
		}

		ItemInv prev = null;
		ItemSelectViewCell cell = null;
		int _num = 0;

		Util.SortItemID(lists);

		foreach( ItemInv _inv in lists )
		{
			// Items with the same item id as the slot's current item are left out.
			if(inv != null && inv.item.id == _inv.item.id)continue;

			if( prev == null || prev.id != _inv.id )
			{
				_num = 0;
				cell = m_list.AddItemInv(_inv, true, false);
				prev = _inv;
				// The cost after a swap is the candidate's price plus the current total minus the
				// price of the item it replaces. With a total of 500 that includes a 100 item, a
				// 150 candidate gives 550, which is compared with the player's coins.
				if( _inv.price + GetNeedCoin() - (inv != null ? inv.price : 0) > _player.coin )
				{
					cell.SetCoinOver();
				}
			}
			
			_num ++;
			if( cell != null ) cell.SetItemNum(_num);
		}

		m_list.ItemReposition();
	}

	/// <summary>
	/// Fills the finished panel from the crafted equipment and resets the sprite's rotation and
	/// scale. The EXP shown equals the equipment's price.
	/// </summary>
	private void SetFinishedData(bool bReCompo = false)
	{
		UILabel _name = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemName").GetComponent<UILabel>();
		UILabel _param = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemParam").GetComponent<UILabel>();
		UILabel _element = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemElement").GetComponent<UILabel>();
		UILabel _skill = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemSkill").GetComponent<UILabel>();
		UISprite _icon = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemIcon").GetComponent<UISprite>();
		UISprite _rarity = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemIconFrame").GetComponent<UISprite>();
		UILabel _exp = m_tweenFinished.transform.FindChild("CreatedItem/CreatedItemEXP").GetComponent<UILabel>();
		Transform _sprite = m_tweenFinished.transform.FindChild("CreatedItem/Sprite");
		_sprite.rotation = Quaternion.identity;
		_sprite.localScale = new Vector3(300,196,1);


		_name.text = m_base.m_equipInv.name;

		int _hp   = m_base.m_equipInv.hp;
		int _atk  = m_base.m_equipInv.atk;
		int _def  = m_base.m_equipInv.def;

		int _fire  = m_base.m_equipInv.fire;
		int _ice   = m_base.m_equipInv.ice;
		int _light = m_base.m_equipInv.light;
		int _dark  = m_base.m_equipInv.dark;


		_param.text = GetItemText("HP", _hp) 
		 			 +GetItemText("ATK", _atk)
		 			 +GetItemText("DEF", _def);
		 

		_element.text = GetItemText("Fire", _fire) 
					  +GetItemText("Ice", _ice) 
					  +GetItemText("Light", _light) 
					  +GetItemText("Dark", _dark); 

		_skill.text = string.Empty;
		
		_skill.text += Util.GetStateSkillInfo(m_base.m_equipInv);

		if(_skill.text.Length != 0)_skill.text += "\n";

		_skill.text += Util.GetElementSkillInfo(m_base.m_equipInv);

		_icon.spriteName = ((m_base.m_equipInv.type == Const.EQUIP_TYPE_WEAPON) ? "Weapon": "Accessory") + "Icon";
		_rarity.spriteName = Util.GetRealityFrameName(m_base.m_equipInv.rarity);

		_exp.text = "Crafting EXP + " + m_base.m_equipInv.price;

		// EXP is granted only for a new craft. m_iOldLV is recorded first, so the level-up loop
		// can compare it with the new level.
		if(bReCompo == false){
			m_iOldLV = _player.compoLevel;
			_player.addCompoExp(m_base.m_equipInv.price);
		}
	}


	/// <summary>
	/// A retry replaces the equipment through recompoEquip and takes no coins here. A new craft
	/// collects the item ids from the additional panel, builds the bonus, deducts the base price
	/// and each added item's price, and then replaces the base equipment with the result.
	/// </summary>
	void CompoEquip(float exBonus,float powBonus,bool bReCompo = false)
	{
		if(bReCompo == true)
		{
			m_base.m_equipInv = _player.recompoEquip(m_base.m_equipInv,exBonus,powBonus);
			return;
		}
		
		List<int> itemIds = new List<int>();

		for(int i=0;i<m_additional.m_addItemInvs.Length;++i){
			if(m_additional.m_addItemInvs[i] != null && m_additional.m_addItemInvs[i].item != null){
				itemIds.Add(m_additional.m_addItemInvs[i].item.id);
			}
		}

		EquipBonus _bonus = createBonus();

		_player.deleteCoin(m_base.m_equipInv.price);
		// Each price is looked up with getItemInv(id, 0) while the list is being deducted, before
		// compoEquip runs.
		itemIds.ForEach(id=>{_player.deleteCoin(_player.getItemInv(id, 0).price);});

		m_base.m_equipInv = 
			_player.compoEquip(m_base.m_equipInv.equipId, _bonus, itemIds.ToArray(),exBonus,powBonus);
	}

	/// <summary>
	/// Each of the seven flags adds the same m_iAddParam to one stat, in the order hp, atk, def,
	/// fire, ice, light, dark. With flags 0 and 3 set and a param of 5, the result is hp 5 and fire
	/// 5.
	/// </summary>
	private EquipBonus createBonus(){
		EquipBonus ret = new EquipBonus();
		ret.hp  +=  m_additional.m_bAddFlag[0] == true ? m_additional.m_iAddParam : 0;
		ret.atk +=  m_additional.m_bAddFlag[1] == true ? m_additional.m_iAddParam : 0;
		ret.def +=  m_additional.m_bAddFlag[2] == true ? m_additional.m_iAddParam : 0;
		ret.fire+=  m_additional.m_bAddFlag[3] == true ? m_additional.m_iAddParam : 0;
		ret.ice +=  m_additional.m_bAddFlag[4] == true ? m_additional.m_iAddParam : 0;
		ret.light+= m_additional.m_bAddFlag[5] == true ? m_additional.m_iAddParam : 0;
		ret.dark+=  m_additional.m_bAddFlag[6] == true ? m_additional.m_iAddParam : 0;
		return ret;
	}

	private string GetItemText(string str,int i)
	{
		// Zero gives an empty string, and any other value gives the name, a sign and its size. For
		// example, ("ATK", -3) gives "ATK-3 " and ("HP", 10) gives "HP+10 ".
		return i != 0 ? str + ( i > 0 ? "+" : "-" ) + Mathf.Abs(i)+ " " : string.Empty;
	}

	private void ReSetList()
	{
		ReSetItemList();
		ReSetEquipList();
	}

	/// <summary>
	/// Reloads each item type's list with only unused items, indexed by type.
	/// </summary>
	private void ReSetItemList()
	{
		for( int i = 0; i < m_itemInvs.Length; i ++)
		{
			m_itemInvs[i] = _player.getItemInvs(i,Const.ITEM_NOT_USED);
			Util.SortItemID(m_itemInvs[i]);
		}
	}

	/// <summary>
	/// Reloads each equipment kind's list with only equipment that does not have the created flag.
	/// </summary>
	private void ReSetEquipList()
	{
		for( int i = 0; i < m_equipInvs.Length; i ++)
		{
			m_equipInvs[i] = _player.getEquipInvs(i,Const.EQUIP_NOT_CREATED);
			Util.SortEquipID(m_equipInvs[i]);
		}
	}

	/// <summary>
	/// Five lists indexed by ItemInv.type; CompoMaterialSelectUpdate and BeginMaterialList index
	/// them with the item's type.
	/// </summary>
	private List<ItemInv>[] m_itemInvs = new List<ItemInv>[5];
	
	private List<EquipInv>[] m_equipInvs = new List<EquipInv>[2];

	private ItemSelectView m_list;

	bool m_bWeaponCompo;

	/// <summary>
	/// Passes only when the total is above zero and within the player's coins; otherwise it shows
	/// the shortage message. A total of zero fails as well.
	/// </summary>
	private bool CheckCoin()
	{
		bool bRet = false;
		
		int iNowCoin = _player.coin;
		int iNeedCoin = GetNeedCoin();
		if(iNeedCoin != 0 && iNeedCoin <= iNowCoin)
		{
			bRet = true;
		}
		if(bRet == false )
		{
			SceneManager.messageSystem.commonMessageWindow.SetMessage( CompoConst.COMPO_COIN_ABSENCE,520,520);
			SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
			SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
		}
		
		return bRet;
	}

	/// <summary>
	/// Adds the base price to each filled slot's item price. For example, a base of 300 with
	/// materials of 100 and 50 gives 450.
	/// </summary>
	private int GetNeedCoin()
	{
		int _price = 0;
		if(m_base != null && m_base.m_equipInv != null) _price += m_base.m_equipInv.price;
		for( int i = 0; i < 4; i ++)
		{
			
			if( m_materials[i] != null && m_materials[i].m_itemInv != null ) _price += m_materials[i].m_itemInv.price;
		}
		
		return _price;
	}

	private void SetCompoShowData()
	{
		m_goCompoShow.SetBaseEquip(m_base.m_equipInv);
	}

	public CompoAdditional m_additional;
	public CompoSkillCheck m_skillCheck;
	public CompoConfirmation m_confirmation;

	/// <summary>
	/// Crystal levels from the skill check, 0 to 2. They are kept after a craft so a retry uses the
	/// same multipliers.
	/// </summary>
	int m_iExBonus;
	int m_iPowBonus;

	public UISprite 		m_spriteCompoLv1;
	public UISprite 		m_spriteCompoLv2;

	public override void Initialize()
	{
		Reinitialize();
	}
	
	/// <summary>
	/// The player must be set before ChangeUpdate(TYPE_SELECT), because that reloads the lists from
	/// it. init runs last, so the tutorial locks are applied after every button has been restored.
	/// </summary>
	public override void Reinitialize()
	{
         _player = Player.instance;
		ChangeUpdate(UPDATE_TYPE.TYPE_SELECT);

		init();
	}
	
	public override void Cleanup(){}



	/// <summary>
	/// Screen roots. After each ChangeUpdate only one of A, B or D is active.
	/// </summary>
	public GameObject 		m_goSceneA;
	public GameObject 		m_goSceneB;
	public GameObject 		m_goSceneC;
	public GameObject 		m_goSceneD;

	public List<UILabel>	m_listLabelNext;
	public List<UILabel>	m_listLabelBack;
	public List<UILabel>	m_listLabelCompo;

	public UILabel			m_labelhFinish;
	public UILabel			m_labelhRetry;
	public UILabel			m_labelAddMat;
	public UILabel			m_labelNeadCoin;
}
