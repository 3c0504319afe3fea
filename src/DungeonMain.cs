/*
 * Runs the dungeon scene as a per-frame phase machine: Update steps m_phase from quest setup
 * through an optional prologue, the floor loop, the clear screen and an optional epilogue, then
 * hands off to the result scene, or to the menu when the quest is aborted. The floor loop is a
 * second machine. m_floorFunc holds the current floor step, and iphase holds its sub-step.
 * SetFloorFunc swaps the step and resets iphase to 0. FloorUpdate calls a step only while the
 * BattleConductor m_bc is idle, so each step waits for the conductor's walks and battles. A retire
 * dialog runs alongside through UpdateRetire while m_bc is paused.
 */
using UnityEngine;

public class DungeonMain : MainSceneBehaviour
{
	public GameObject m_objClearPref;
	private enum EVENTPHASE : int
	{
		AUTO_CHANGE = 0,
		INIT,
		WALKIN,
		WALKTHOUGH,
		EVENT,
		WALKOUT,
		END,
		CLEAR,
	}
	
	private enum PHASE : int
	{
		QUEST_PREP = 0,
		PROLOGUE_PREP,
		PROLOGUE,
		FLOOR_PREP,
		FLOOR,
		EPILOGUE_PREP,
		EPILOGUE,
		QUEST_END_PREP,
		CLEAR,
		ABORT,
		QUEST_END,
	}
	
	private MessageSystem messageSystem {
		get { return SceneManager.messageSystem; }
	}
	private Player _player = null;
	
	private PHASE m_phase;
	
	private int m_iEndEventCount;
	
	private UISprite	m_spriteMap;
	private GameObject m_mainLayer;
	private GameObject m_inDungeonPart;
	private float m_fPhaseTimer;
	
	private GameObject m_charGroup;
	private TweenPosition	m_charGroupTweenPosition;
	private TweenScale		m_charGroupTweenScale;
	
	private GameObject m_clearPart;
	public TreasureBox m_treasureBox = null;
	//背景スプライト
	public FieldActor m_field = null;
	
	public ParameterActor[] m_params;
	public PlayerDataActor m_data = null;
	public GameObject m_prefCharBattler = null;
	public GameObject m_prefEnemyBattler = null;
	private UISprite[] m_spriteChar = new UISprite[3];
	private CharacterActor[] m_chars = null;
	private EnemyActor[] m_enemys = null;
	private GameObject[,] m_charPoint = null;
	private GameObject[,] m_enemyPoint = null;
	private UILabel m_floorNumLabel = null;
	private UILabel m_questNameLabel = null;
	private int m_iNowfloor;
	private Util.ActionFunc m_funcPhaseUpdate;
	private int m_iQuestID = 0;
	private int m_iPrologueCount = 0;
	private bool m_bPrologueWait = false;
	private bool m_bWalkinAfter = false;
	
	/// <summary>
	/// Crystal cost charged by ProgressCheckFunc to unlock the next floor early.
	/// </summary>
	private int m_iGoNeedEXCoin = 1;
	
	//フロアゲージ
	public GameObject m_goGauge;
	public CommonMessageWindow m_messageWindow;
	
	//撤退
	private int m_iRetirePhase = 0;
	public GameObject m_goPrologueObje;
	public UISprite m_spriteStageBG;
	public UISprite m_spriteStageEnding;
	public UITexture m_textureDast;
	
	private float fTime = 0;
	public TreasureBox m_tBox = null;
	private bool m_bMove = false;
	private BattleConductor m_bc;
	
	private QuestInv m_qInv;
	
	public GameObject m_prefSkillName;
	public GameObject m_prefTotalDamage;
	public GameObject m_prefDamageNums;
	private int iDamage;
	private EVENTPHASE m_eventPhase;
	private EVENTPHASE m_eventPhaseNext;
	
	//dungeonのphase
	Util.ActionFunc m_floorFunc = null;
	/// <summary>
	/// Sub-step of the current floor function. SetFloorFunc resets it to 0, and ProgressCheckFunc
	/// uses -1 to mean "go on to the walk-through".
	/// </summary>
	int iphase = -1;
	
	/// <summary>
	/// Caches scene objects and the current quest. It hooks the treasure-box end label so a tap
	/// calls IsTreasureTouch, and it shrinks the floor gauge to zero scale until ProgressCheckFunc
	/// opens it. m_phase keeps its default, QUEST_PREP, so the first Update begins setup.
	/// </summary>
	private void Start () {
		RegisterSceneManager();
		_player = Player.instance;
		//　パーツ関連
		m_mainLayer = GameObject.Find("Main_Layer");
		m_inDungeonPart = GameObject.Find("InDungeonPart");
		
		m_clearPart = GameObject.Find("ClearParts");
		
		//ウィンドウ
		m_floorNumLabel = GameObject.Find ("FloorNum").GetComponent<UILabel>();
		m_questNameLabel = GameObject.Find ("QuestTitle").GetComponent<UILabel>();
		
		//クエストデータ作成
		QuestInv quest = _player.getCurrentQuestInv();
		m_iNowfloor = quest.nowFloor;
		m_questNameLabel.text = quest.quest.name;
		
		m_bc = this.GetComponent<BattleConductor>();
		m_qInv = _player.getCurrentQuestInv();
		
		//プレイヤーステータス設定
		m_data.SetPlayerData();
		
		//宝箱イベント登録
		GameObject treasureBoxEndObj = m_treasureBox.transform.FindChild("TreasureLabelEndPosition").gameObject;
		UIButtonMessage constMessage = treasureBoxEndObj.AddComponent<UIButtonMessage>();
		constMessage.functionName = "IsTreasureTouch";
		constMessage.target = this.gameObject;
		
		Util.UITweenerPreBegin(TweenScale.Begin(m_goGauge, 0.00001f, Vector3.zero));
		m_messageWindow.EndMessageWindow();
		
		//トーク
		m_bc.SetTalkOff(_player.mm_bTalkOff);
		
		//早送り
		//SpeedUpMode
		m_bc.ChangeSpeedUp(_player.mm_iBattleSpeedType, false);
		
		//撤退
		{
			m_iRetirePhase = 0;
			
			GameObject goRetire = GameObject.Find("RetireButton");
			// Retire is only enabled once the tutorial game step has ended.
			Util.SetEnableButton(goRetire, Util.IsGameStepTutorialEnd(true));
		}
		
		m_goPrologueObje.SetActive(false);
		
		m_bc.m_bEnded = false;
	}
	
	private void Update () {
		if (messageSystem == null)
		{
			return;
		}
		
		// While the item list opened by IsTreasureTouch is showing, the whole scene freezes,
		// including phase timers and floor steps.
		if (SceneManager.itemSelectView.IsRunning())
		{
			return;
		}
		
		//撤退
		if (m_bc!= null && m_bc.IsPausing() && !UpdateRetire())
		{
			m_bc.SetPause(false);
		}
		
		if (SceneManager.messageSystem.IsBalloonHide())
		{
			SceneManager.messageSystem.ShowBalloon();
		}
		
		if (m_goPrologueObje.activeSelf)
		{
			Rect _rect = m_textureDast.uvRect;
			// Dividing by timeScale cancels the fast-forward factor in deltaTime, so the dust
			// texture scrolls at about 0.1 UV per real second at any battle speed.
			_rect.x -= 0.1f * Time.deltaTime / Time.timeScale;
			m_textureDast.uvRect = _rect;
		}
		
		// If the quest inventory disappears, for example after a retire, the scene fades out and
		// aborts to the menu.
		if (_player.getCurrentQuestInv() == null && m_phase != PHASE.ABORT)
		{
			messageSystem.BeginBlackout(0.15f);
			ChangePhase( PHASE.ABORT );
		}
		
		m_fPhaseTimer += Time.deltaTime;
		switch(m_phase)
		{
			case PHASE.QUEST_PREP:
			{
				m_inDungeonPart.SetActive(false);
				messageSystem.ForceBlack();
				m_iQuestID = _player.getCurrentQuestInv().quest.id;
				ChangePhase( PHASE.PROLOGUE_PREP );
				messageSystem.commonInfoBar.Hide();
				
				//ピッチを過去の状態に戻しておく
				SoundManager.Instance.ChangePitchBGM(1.0f);
			} break;
			
			case PHASE.PROLOGUE_PREP:
			{
				if (messageSystem.IsEndBlackout())
				{
					int id = _player.getCurrentQuestInv().id;
					// The prologue is skipped when the quest's game step does not call for it
					// (nonzero id only) or its first prologue string is empty. Otherwise the
					// prologue art is shown and PrologueAction drives the PROLOGUE phase.
					bool bFlag = ((id != 0 && !Util.IsGameStepDungeonAdvent(id)) || DungeonConst.QUEST_PROLOGUE[id, 0].Length == 0);
					if (bFlag)
					{
						ChangePhase(PHASE.FLOOR_PREP);
					}
					else
					{
						m_spriteStageBG.spriteName = "Prologue＿Stage" + id;
						m_goPrologueObje.SetActive(true);
						
						//BGM 出撃用
						PlayPrologueBGM();
						
						messageSystem.BeginBlackin(0.15f);
						m_iPrologueCount = 0;
						ChangePhase(PHASE.PROLOGUE);
						
						m_funcPhaseUpdate = PrologueAction;
						m_bPrologueWait = false;
					}
				}
			} break;
			
			case PHASE.PROLOGUE:
			{
				// PrologueAction sets m_funcPhaseUpdate to null when it finishes, and that null is
				// the signal to advance here.
				if (m_funcPhaseUpdate != null)
				{
					m_funcPhaseUpdate();
				}
				else
				{
					if (m_qInv.id != 0)
					{
						Util.ChangeNextStep();
					}
					ChangePhase(PHASE.FLOOR_PREP);
					messageSystem.BeginBlackout(0.15f);
				}
			} break;
			
			case PHASE.FLOOR_PREP:
			{
				if (messageSystem.IsEndBlackout())
				{
					m_goPrologueObje.SetActive(false);
					// Runs only after the blackout has finished, so the prologue art is swapped
					// out while the screen is black.
					PlayBGM();
					
					messageSystem.EndPrologue();
					messageSystem.BeginBlackin(0.15f);
					
					m_inDungeonPart.SetActive(true);
					m_treasureBox.Show();
					ChangePhase(PHASE.FLOOR);
					SetFloorFunc(FloorInitFunc);
					messageSystem.commonInfoBar.Show();
					
					// The BGM pitch follows the battle speed: speed-up type 0 gives pitch 1.0 and
					// type 1 gives 2.0. BeginClear sets it back to 1.0.
					SoundManager.Instance.ChangePitchBGM(m_bc.m_iSpeedUpType + 1.0f);
				}
			} break;
			
			case PHASE.FLOOR:
			{
				FloorUpdate();
				
				// The Android debug menu check jumps straight to the clear screen.
				if (Util.IsAndroidMenuDebug())
				{
					BeginClear();
				}
			} break;
			
			case PHASE.CLEAR:
			{
				// m_fPhaseTimer is reset by ChangePhase, so taps in the first second after the
				// clear are ignored.
				if (m_fPhaseTimer > 1.0f && Util.IsClick() && m_bc.IsClearLogoEnded())
				{
					m_bc.EndClearLogo();
					
					messageSystem.BeginBlackout(0.15f);
					// The epilogue is considered only when this run's end floor is the quest's
					// maximum floor. Otherwise the scene goes straight to the result.
					if (_player.getCurrentQuestInv().endFloor == _player.getCurrentQuestInv().quest.maxFloor)
					{
						//エピローグ
						PlayPrologueBGM();
						ChangePhase(PHASE.EPILOGUE_PREP);
					}
					else
					{
						ChangePhase(PHASE.QUEST_END);
					}
				}
			} break;
			
			case PHASE.EPILOGUE_PREP:
			{
				if (messageSystem.IsEndBlackout())
				{
					messageSystem.commonInfoBar.Hide();
					
					m_inDungeonPart.SetActive(false);
					m_treasureBox.Hide();
					
					int id = _player.getCurrentQuestInv().id;
					// This uses the same skip rule as the prologue, applied to the epilogue step
					// and epilogue text.
					bool bFlag = ((id != 0 && !Util.IsGameStepDungeonEpilogue(id)) || DungeonConst.QUEST_EPILOGUE[id, 0].Length == 0);
					if (bFlag)
					{
						ChangePhase(PHASE.QUEST_END);
					}
					else
					{
						m_spriteStageBG.spriteName = "Prologue＿Stage" + id;
						m_goPrologueObje.SetActive(true);
						messageSystem.BeginBlackin(0.15f);
						m_iPrologueCount = 0;
						ChangePhase(PHASE.EPILOGUE);
						m_bPrologueWait = false;
						m_funcPhaseUpdate = EpilogueAction;
					}
					
				}
			} break;
			
			case PHASE.EPILOGUE:
			{
				if (m_funcPhaseUpdate != null)
				{
					m_funcPhaseUpdate();
				}
				else
				{
					// Advances the game step only for a nonzero quest id, as after the prologue.
					ChangePhase(PHASE.QUEST_END_PREP);
					messageSystem.BeginBlackout(0.15f);
					if (m_qInv.id != 0)
					{
						Util.ChangeNextStep();
					}
				}
			} break;
			
			case PHASE.QUEST_END_PREP:
			{
				if (messageSystem.IsEndBlackout())
				{
					messageSystem.commonInfoBar.Show();
					messageSystem.EndPrologue();
					ChangePhase(PHASE.QUEST_END);
				}
			} break;
			
			case PHASE.QUEST_END:
			{
				// Both ending phases wait for the fade-out before changing scene and saving.
				if (messageSystem.IsEndBlackout())
				{
					messageSystem.BeginBlackin(0.15f);
					thisSceneManager.ChangeSceneResult();
					_player.saving();
				}
			} break;
			
			case PHASE.ABORT:
			{
				if (messageSystem.IsEndBlackout())
				{
					messageSystem.BeginBlackin(0.15f);
					thisSceneManager.ChangeSceneMenu();
					_player.saving();
				}
			} break;
		}
		
		//フロア更新
		if (m_floorNumLabel != null)
		{
			// This is the area and floor within the area, three floors per area. For example,
			// m_iNowfloor 7 gives (int)(7/3.0+1) = 3 and 7%3+1 = 2, so area 3, floor 2.
			int iArea = (int)(m_iNowfloor / 3.0f + 1);
			int iAreaFloor = (m_iNowfloor % 3) + 1;
			m_floorNumLabel.text = string.Format(DungeonConst.FLOOR_INFO_FORMAT, iArea, iAreaFloor);
		}
		
	}
	
	/// <summary>
	/// Sets the phase and zeroes the phase timer. For every phase except the four listed below, it
	/// also sets Time.timeScale back to 1 so fast-forward does not carry over. ABORT also starts a
	/// fade-out, but only when a fade-in has finished, since callers such as FloorEndFunc may start
	/// their own.
	/// </summary>
	private void ChangePhase(PHASE phase)
	{
		Debug.Log(GetType().ToString() + "::ChangePhase \n[ " + m_phase.ToString() + " ] -> [ " + phase.ToString() + " ]");
		m_phase = phase;
		
		m_fPhaseTimer = 0.0f;
		switch(m_phase)
		{
			case PHASE.QUEST_PREP:
			case PHASE.PROLOGUE_PREP:
			case PHASE.PROLOGUE:
			case PHASE.FLOOR:
			{
			} break;
			
			
			case PHASE.ABORT:
			{
				if (messageSystem != null && messageSystem.IsEndBlackin())
				{
					messageSystem.BeginBlackout(0.15f);
				}
				
				//早送りの時もあるのでここで元に戻す
				Time.timeScale = 1.0f;
			} break;
			
			default:
			{
				//早送りの時もあるのでここで元に戻す
				Time.timeScale = 1.0f;
			} break;
		}
	}
	
	
	
	private void SpeedupButtonDown()
	{
		Debug.Log("SpeedupButtonDown");
	}
	
	private void SpeedupButtonUp()
	{
		Debug.Log("SpeedupButtonUp");
	}
	
	/// <summary>
	/// Called each frame in PROLOGUE. The first call starts the prologue text, and later calls wait
	/// for the fade-in and for the prologue to stop. When both are done, it clears
	/// m_funcPhaseUpdate, and Update reads that null as "move on".
	/// </summary>
	private void PrologueAction()
	{
		if (!m_bPrologueWait)
		{
			messageSystem.StartPrologue(DungeonConst.QUEST_PROLOGUE[m_iQuestID, 0], DungeonConst.QUEST_PROLOGUE[m_iQuestID, 1], DungeonConst.QUEST_PROLOGUE[m_iQuestID, 2]);
		}
		else
		{
			if (messageSystem.IsEndBlackin())
			{
				if (!messageSystem.IsDoingPrologue() || Util.IsAndroidMenuDebug())
				{
					m_funcPhaseUpdate = null;
				}
			}
		}
		
		m_bPrologueWait = true;
	}
	
	/// <summary>
	/// Same pattern as PrologueAction, using the epilogue texts. When the game-step check passes,
	/// it fades the dust texture, starts the ending sequence and hands control to EndingAction
	/// instead of finishing.
	/// </summary>
	private void EpilogueAction()
	{
		if (!m_bPrologueWait)
		{
			messageSystem.StartPrologue(DungeonConst.QUEST_EPILOGUE[m_iQuestID, 0], DungeonConst.QUEST_EPILOGUE[m_iQuestID, 1], DungeonConst.QUEST_EPILOGUE[m_iQuestID, 2]);
		}
		else
		{
			if (messageSystem.IsEndBlackin())
			{
				if (!messageSystem.IsDoingPrologue() || Util.IsAndroidMenuDebug())
				{
					bool bFlag = Util.IsGameStepDungeonEpilogue(7);
					if (bFlag)
					{
						//最後のエピローグ
						Util.UITweenerPreBegin<TweenAlpha>(
							TweenAlpha.Begin(m_textureDast.gameObject, 0.3f, 0.0f)
						);
						messageSystem.StartEnding(m_spriteStageBG, m_spriteStageEnding);
						m_funcPhaseUpdate = EndingAction;
					}
					else
					{
						m_funcPhaseUpdate = null;
					}
				}
			}
		}
		
		m_bPrologueWait = true;
	}
	
	/// <summary>
	/// Finishes the epilogue phase once the ending sequence stops, or at once under the debug menu.
	/// </summary>
	private void EndingAction()
	{
		if (!messageSystem.IsDoingEnding() || Util.IsAndroidMenuDebug())
		{
			m_funcPhaseUpdate = null;
		}
	}
	
	/// <summary>
	/// A battle that stopped without a win after m_bEnded was set counts as a wipeout. The quest is
	/// deleted and saved, and the scene goes to the menu right away, with no fade.
	/// </summary>
	private void FloorUpdate()
	{
		if (m_bc != null && !m_bc.IsRunning() && !m_bc.IsWinEnd() && m_bc.m_bEnded)
		{
			//全滅した時
			_player.deleteQuest();
			_player.saving();
			
			thisSceneManager.ChangeSceneMenu();
			
			ChangePhase(PHASE.ABORT);
			
			return;
		}
		// Floor steps advance only while the conductor is idle, so each step's walk, battle or
		// animation finishes before the next step runs.
		if (m_bc != null && !m_bc.IsRunning() && m_floorFunc != null)
		{
			m_floorFunc();
		}
	}
	
	/// <summary>
	/// Every switch of floor step passes through here so that iphase restarts at 0. Callers that
	/// need another start value must set iphase after this call.
	/// </summary>
	private void SetFloorFunc(Util.ActionFunc func)
	{
		if (func != null)
		{
			Debug.Log("SetFloorFunc:" + func.Method.Name);
		}
		iphase = 0;
		m_floorFunc = func;
	}

	/// <summary>
	/// First floor step after the prologue. It syncs the floor from the quest inventory and picks
	/// the path. Already at or past the end floor leads to clear. A nonzero saved turn count
	/// resumes a battle. An area's first floor (floor%3 == 0) leads to the walk-in. Any other floor
	/// goes to the progress check.
	/// </summary>
	void FloorInitFunc()
	{
		
		m_iNowfloor = m_qInv.nowFloor;
		m_bc.m_fieldActor.ReturnBasePosition(m_iNowfloor % 3);
		
		//クエストクリアならクリアフラグ立てて終了のフラグたてて終わり
		if (m_qInv.nowFloor >= m_qInv.endFloor)
		{
			SetFloorFunc(FloorClearFunc);
		}
		else
		{
			if (_player.mm_turn != 0)
			{
				//戦闘開始
				if (m_bc!= null && !m_bc.IsRunning() && !m_bc.IsWinEnd()&& !m_bc.m_bEnded)
				{
					for(int i = 0; i < 3; i++)
					{
						m_bc.GetChar(i).Show(0.0f);
					}
					
					SetFloorFunc(FloorEventFunc);
					// Set after SetFloorFunc, because that call resets iphase to 0. Starting at 1
					// skips FloorEventFunc's arrow step.
					iphase = 1;
					
					m_bc.BeginBattle(m_qInv.getQuestFloor(m_qInv.nowFloor));
					m_bc.BeginContinue();
					m_bc.ForceGameOver();
				}
			}
			else
			{
				
				
				// Marks that this floor has just been entered, so FloorWalkThroughFunc does not
				// advance m_iNowfloor on the first pass.
				m_bWalkinAfter = true;
				
				//フロア入口なら入るのを演出したりする。
				if (m_iNowfloor % 3 == 0)
				{
					for(int i = 0; i < 3; i++)
					{
						m_bc.GetChar(i).Hide(0.0f);
					}
					SetFloorFunc(FloorWalkInFunc);
				}
				else
				{
					for(int i = 0; i < 3; i++)
					{
						m_bc.GetChar(i).Show(0.0f);
					}
					
					SetFloorFunc(ProgressCheckFunc);
				}
			}
			
		}
	}
	/// <summary>
	/// Plays the party's walk-in with a fade-in, then hands off to ProgressCheckFunc. The first
	/// time, it also shows the tutorial text.
	/// </summary>
	void FloorWalkInFunc()
	{
		//最初だけメッセージ
		if (Util.IsGameStepDungeonTutorial())
		{
			Util.BeginTutorialText(Const.TUTORIAL_TEXT_ID.PROLOGUE_0);
		}
		
		m_bc.CheckMaterialSkill();
		
		messageSystem.BeginBlackin(0.15f);
		m_bc.BeginWalkIn();
		
		SetFloorFunc(ProgressCheckFunc);
		
		m_bWalkinAfter = true;
	}
	
	void ProgressCheckFunc()
	{
		// During the dungeon tutorial, nothing proceeds until the PROLOGUE_0 text has been closed.
		if (Util.IsGameStepDungeonTutorial() && !Util.EndTutorialText(Const.TUTORIAL_TEXT_ID.PROLOGUE_0))
		{
			return;
		}
		
		//フロアゲージ出して進む
		//次のフロアイベントまで
		switch(iphase)
		{
		case 0:
			{
				// nextFloor 0 means the next floor is not yet open. In that case, a Forward/Return
				// dialog opens with the progress gauge. Otherwise the step jumps to -1 (walk
				// through).
				if (m_qInv.nextFloor == 0)
				{
					//Scale拡大してYESNO
					if (m_bc!= null)
					{
						m_bc.SetSpeedUpFlag(false);
					}
					// Speed-up is turned off here so the dialog and gauge tween run at normal
					// speed.
					Time.timeScale = 1.0f;
					
					// Gauge example for nowFloor 3 and endFloor 12: the fill is 0.25, the next
					// fill is 4/12 ≈ 0.33, and the marker x is 440*3/12 - 220 = -110 on the range
					// -220 to 220.
					m_goGauge.transform.FindChild("GaugeIn").GetComponent<UISprite>().fillAmount = 1.0f * m_qInv.nowFloor / m_qInv.endFloor;
					m_goGauge.transform.FindChild("GaugeInNext").GetComponent<UISprite>().fillAmount = 1.0f * (m_qInv.nowFloor + 1) / m_qInv.endFloor;
					Vector3 _pos = m_goGauge.transform.FindChild("GaugeChar").localPosition;
					_pos.x = 440.0f * m_qInv.nowFloor / m_qInv.endFloor - 220.0f;
					_pos.y = 3.0f;
					m_goGauge.transform.FindChild("GaugeChar").localPosition = _pos;
					
					m_messageWindow.SetSelectTypeYesNo("Forward", "Return");
					// The destination is the quest name followed by endFloor/3, the number of
					// areas. For example, endFloor 12 appends 4.
					m_messageWindow.SetMessage(string.Format("Destination: {0}Floor\n\n At the moment,{1}\n exploring.\n\n\n\n\n\n", m_qInv.quest.name + m_qInv.endFloor / 3, string.Format(DungeonConst.FLOOR_INFO_FORMAT,m_qInv.nowFloor / 3 + 1, m_qInv.nowFloor % 3 +1)), 520.0f, 520.0f);
					m_messageWindow.BeginMessageWindow();
					
					Util.UITweenerPreBegin(TweenScale.Begin(m_goGauge, 0.3f, Vector3.one));
					
					iphase++;
				}
				else
				{
					iphase = -1;
				}
			} 
			break;
		
		case 1:
			{
				// When the dialog closes, "Return" retires through FloorEndFunc and "Forward"
				// moves to the crystal offer. If the floor opens by itself while the dialog is
				// still showing, the dialog is closed and the walk-through starts.
				if (!m_messageWindow.isRunning)
				{
					Util.UITweenerPreBegin(TweenScale.Begin(m_goGauge, 0.3f, Vector3.zero));
					if (m_messageWindow.IsSelectResultNO())
					{
						//撤退処理へ
						SetFloorFunc(FloorEndFunc);
					}
					else
					{
						iphase++;
					}
				}
				else if (m_qInv.nextFloor != 0)
				{
					m_messageWindow.EndMessageWindow();
					Util.UITweenerPreBegin(TweenScale.Begin(m_goGauge, 0.3f, Vector3.zero));
					iphase = -1;
				}

				
			} break;
		
		// This step offers to spend m_iGoNeedEXCoin crystals to open the next floor at once. It is
		// skipped when the floor has opened in the meantime.
		case 2:
			
			{
				if (m_qInv.nextFloor == 0)
				{
					
					//Scale拡大してYESNO
					messageSystem.commonMessageWindow.SetSelectTypeYesNo("Yes", "No");
					messageSystem.commonMessageWindow.SetMessage(string.Format("Use{0}\n\n may reduce exploration time\n\n and check progress.\n\n Use crystal?\n\n You have{1}", Const.COUNT_EXCOIN_TEXT(m_iGoNeedEXCoin), Const.COUNT_EXCOIN_TEXT(Player.instance.exCoin)), 520.0f, 520.0f);
					messageSystem.commonMessageWindow.BeginMessageWindow();

					iphase++;
				}
				else
				{
					iphase = -1;
				}

			} break;
		
		
		case 3:
			
			{
				if (!messageSystem.commonMessageWindow.isRunning)
				{
					// "No" goes back to step 0, which reopens the progress dialog while the floor
					// stays locked.
					if (messageSystem.commonMessageWindow.IsSelectResultNO())
					{
						iphase = 0;
					}
					else
					{
						// When crystals run short, the shop is suggested, and step 4 waits for it
						// to close before asking again from step 0.
						if (m_iGoNeedEXCoin > Player.instance.exCoin)
						{
							thisSceneManager.SuggestRMShopList();
							iphase++;
						}
						else
						{
							// Paying records the spend, deducts the crystals, refreshes the info
							// bar and unlocks the next floor. The walk-through follows.
							Player.instance.mm_iOneRoomReleaseConsumption += m_iGoNeedEXCoin;
							Player.instance.deleteExCoin(m_iGoNeedEXCoin);
							SceneManager.messageSystem.commonInfoBar.UpdateInfoBar();
								
							m_qInv.UnlockNextFloor();
							
							iphase = -1;
						}
					}
				}
				else if (m_qInv.nextFloor != 0)
				{
					messageSystem.commonMessageWindow.EndMessageWindow();
					iphase = -1;
				}

				
			} break;
			
		case 4:
			{
				if (!thisSceneManager.IsRMShoping())
				{
					iphase = 0;
				}
			} break;
			
		// The switch to FloorWalkThroughFunc happens on the next idle frame after iphase becomes
		// -1.
		case -1:
			{
				SetFloorFunc(FloorWalkThroughFunc);
			}
			break;
		}
	}
	
	/// <summary>
	/// Shows the arrow for the current floor's type and walks until the conductor is idle and the
	/// next floor is open. After that, the next step is the floor event.
	/// </summary>
	void FloorWalkThroughFunc()
	{
		switch(iphase)
		{
		case 0:
			{
				int type = _player.getCurrentQuestInv().getQuestFloor(_player.getCurrentQuestInv().nowFloor).type;
			
				//フィールドとかの代わりにアローだけ進める。
				m_bc.ShowArrow(type);
				m_bc.BeginWalkThrough();
				iphase++;
				
			}
			break;
		case 1:
			{
				//フロアを歩く。
				if (!m_bc.IsRunning() && m_qInv.nextFloor > 0)
				{
					//階段なら進む
					if (m_qInv.nowFloor % 3 != 0 && !m_bWalkinAfter)
					{
						m_iNowfloor ++;
					}
					
					SetFloorFunc(FloorEventFunc);
						
					m_bWalkinAfter = false;
				}
			
			}
			break;
		}
	}
	
	/// <summary>
	/// Plays out one floor event. Step 0 prepares the arrow for the floor ahead, step 1 starts the
	/// battle for the current quest floor with matching BGM, and step 2 routes on the result.
	/// </summary>
	void FloorEventFunc()
	{
		switch(iphase)
		{
		case 0:
			{
				int type = _player.getCurrentQuestInv().getQuestFloor(_player.getCurrentQuestInv().nowFloor + 1).type;
			
				//フィールドとかの代わりにアローだけ進める。
				if ((m_qInv.nowFloor + 1) % 3 == 0)
				{
					m_bc.HideArrow();
				}
				else
				{
					m_bc.ShowArrow(type);
				}
				
				iphase++;
				
			} break;
		case 1:
			{
				m_bc.BeginBattle(m_qInv.getQuestFloor(m_qInv.nowFloor));
				PlayBGM();
				iphase++;
			} break;
		
		case 2:
			{
				if (!m_bc.IsRunning())
				{
					messageSystem.commonInfoBar.RefreshQuestInfo();
					
					// Routing on the result: a win on or past the end floor leads to clear. A win
					// on an area boundary (nowFloor%3 == 0) leads to the walk-out. Any other win
					// goes back to the progress check. A loss aborts through FloorEndFunc.
					if (m_bc.IsWinEnd())
					{
						if (m_qInv.endFloor <= m_qInv.nowFloor)
						{
							SetFloorFunc(FloorClearFunc);
						}
						else
						{
							m_bc.PlayDungeonBGM();
							
							if (m_qInv.nowFloor % 3 == 0)
							{
								SetFloorFunc(FloorWalkOutFunc);
							}
							else
							{
								SetFloorFunc(ProgressCheckFunc);
							}
						}
					}
					else
					{
						//戦闘に負けたので終了。
						SetFloorFunc(FloorEndFunc);
					}
				}
			} break;
		
		}
	}
	
	/// <summary>
	/// Leaves an area. It plays the walk-out, then either clears (end floor reached) or fades out,
	/// waits for the fade to stop, and re-enters through FloorWalkInFunc with m_iNowfloor moved to
	/// the next floor.
	/// </summary>
	void FloorWalkOutFunc()
	{
		switch(iphase)
		{
		case 0:
			{
				//歩く演出
				m_bc.BeginWalkOut();
				iphase++;
				
			}break;
		
		case 1:
			{
				//演出終わりっぽい
				if (!m_bc.IsRunning())
				{
					if (m_qInv.endFloor <= m_qInv.nowFloor)
					{
						SetFloorFunc(FloorClearFunc);
					}
					else
					{
						//次へ
						SceneManager.messageSystem.BeginBlackout(0.15f);
						iphase++;
					}
				}
			} break;
		
		//フェードアウト終了を待って入る
		case 2:
			{
				if (messageSystem != null && !messageSystem.IsFadeRunning())
				{
					
					SetFloorFunc(FloorWalkInFunc);
					m_iNowfloor ++;
				}
				
			} break;
		}
	}
	
	/// <summary>
	/// Waits for the conductor to stop, then shows the clear screen and stops the floor loop.
	/// </summary>
	void FloorClearFunc()
	{
		if (!m_bc.IsRunning())
		{
			BeginClear();
			SetFloorFunc(null);
		}
	}
	
	/// <summary>
	/// Called from FloorClearFunc and the debug shortcut. It hides retire, resets pitch and speed,
	/// moves to CLEAR and stops the BGM.
	/// </summary>
	private void BeginClear()
	{
		SceneManager.messageSystem.commonInfoBar.HideRetire();
		SoundManager.Instance.ChangePitchBGM(1.0f);
		ChangePhase(PHASE.CLEAR);
		if (m_bc != null)
		{
			m_bc.BeginClear();
			m_bc.SetNormalSpeed();
		}
		Util.StopBGM();
	}
	
	//やられて終わるか、一定乗数を超えたら撤退するか。
	void FloorEndFunc()
	{
		ChangePhase(PHASE.ABORT);
		SetFloorFunc(null);
		
		//クエストを終わる
		messageSystem.BeginBlackout(0.15f);
	}
	
	
	
	/// <summary>
	/// Sent by the UIButtonMessage added in Start. Speed-up is turned off even when the tap is then
	/// ignored. The tap only works in FLOOR with the item list closed.
	/// </summary>
	public void IsTreasureTouch()
	{
		if (m_bc != null)
		{
			m_bc.SetSpeedUpFlag(false);
		}
		Debug.Log("Touch");
		if (SceneManager.itemSelectView.IsRunning())
		{
			return;
		}
		
		if (m_phase != PHASE.FLOOR)
		{
			return;
		}
		
		SceneManager.messageSystem.HideBalloon();
		
		SceneManager.itemSelectView.Begin("Owned items", false, true);
		
		//今現在見ることのできるフロアを走査して
		//アイテムがあるフロアフロアを修めていく
		int showNum = SceneManager.messageSystem.commonInfoBar.GetNowFloor();
		// Floors 0 to showNum-1 are listed. An item treasure takes precedence over an equipment
		// treasure on the same floor.
		for(int i = 0; i < showNum; i++)
		{
			if (_player.getCurrentQuestInv().getQuestFloor(i).treasure.itemId != 0)
			{
				SceneManager.itemSelectView.AddItemInv(_player.getCurrentQuestInv().getQuestFloor(i).treasure.item, false, false);
			}
			else if (_player.getCurrentQuestInv().getQuestFloor(i).treasure.equipId != 0)
			{
				SceneManager.itemSelectView.AddEquipInv(_player.getCurrentQuestInv().getQuestFloor(i).treasure.equip, false, false);
			}
		}
		
		SceneManager.itemSelectView.ItemReposition();
		
		//pauseをトグルしちゃう。
		if (m_bc != null && m_bc.IsRunning())
		{
			m_bc.SetPause(!m_bc.IsPausing());
		}
	}
	
	private void TalkOffButton()
	{
		// In a new area, talk is forced on instead of turned off.
		if (m_bc != null && m_bc.IsNewArea())
		{
			m_bc.ForceTalkOn();
		}
		else if (m_bc != null)
		{
			m_bc.SetTalkOff();
		}
	}
	
	//撤退質問
	public void RetireButton()
	{
		m_iRetirePhase = 1;
		m_bc.SetPause(true);
	}
	
	public bool IsRetireChecking()
	{
		return m_iRetirePhase != 0;
	}
	//撤退するか聞いてくるやつ
	private bool UpdateRetire()
	{
		switch (m_iRetirePhase)
		{
		case 0: break;
		//撤退ウィンドウ表示
		case 1:
			{
				//対象ダンジョンの現時点での報酬を持ち帰ることができないことの警告表示
				messageSystem.commonMessageWindow.SetMessage("Quit?\n\n[FF0000] You will lose\n all Items, EXP, Coins\n which gained from this exploration after discontinuing.\n Used Crystals also cannot be refunded.\n\n[-] Are you sure you want to quit exploration?", 520.0f, 520.0f);
				messageSystem.commonMessageWindow.SetSelectTypeYesNo("Yes", "No");
				messageSystem.commonMessageWindow.BeginMessageWindow();
				
				m_iRetirePhase++;
			} break;
		
		//選択完了待ち
		case 2: 
			{
				if (!messageSystem.commonMessageWindow.isRunning)
				{
					m_iRetirePhase = 0;
					m_bc.SetPause(false);
					
					if (messageSystem.commonMessageWindow.IsSelectResultYES())
					{
						//リタイア
						messageSystem.BeginBlackout(0.3f);
						m_bc.Retire();
					}
				}
			} break;
		}
		
		return m_iRetirePhase != 0;
	}
	
	public int GetNowFloor()
	{
		return m_iNowfloor;
	}
	
	public int GetNowStage()
	{
		// Returns 0 when no quest inventory has been cached.
		return m_qInv != null ? m_qInv.quest.id : 0;
	}
	
	public override void Initialize ()
	{
	}
	
	public override void Reinitialize ()
	{
	}
	
	public override void Cleanup ()
	{
	}
	
	private void PlayBGM()
	{
		//BGM
		if (m_qInv.getQuestFloor(m_qInv.nowFloor).type == 1)
		{
			PlayBattleBGM();
		}
		else
		{
			m_bc.PlayDungeonBGM();
		}
	}
	
	private void PlayBattleBGM()
	{
		Util.PlayBGMofBossBattle();
	}
	
	
	private void PlayPrologueBGM()
	{
		Util.PlayBGMofDungeonPrologue();
	}
}
