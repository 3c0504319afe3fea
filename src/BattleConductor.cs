/*
 * Drives the visible side of one dungeon floor battle as a frame-by-frame state machine. The
 * current state is a method held in m_funcAction, with m_iActionPhase as its sub-step. The whole
 * fight is computed up front by DungeonBattleManager, and its recorders are then replayed turn by
 * turn. Actor animations are queued in m_funcBattleList, which the waiting states poll until it
 * empties. A floor normally runs walk-in, the pre-battle talk, the battle computation, the turn
 * replay, then a win sequence with the after-battle talk, or a loss that leads to the continue
 * prompt. Saved HP in Player.mm_battleCharHP holds the three party members at 0–2 and the enemies
 * from 3 onward.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleConductor : MonoBehaviour
{
	/**
	 * Public Field
	 */
	public BattleTextManager textMan { get { return m_textMan;} }
	/// <summary>
	/// Queue of per-actor battle animation callbacks; Update runs only the front entry each frame,
	/// and the waiting states treat an empty list as "all animations finished".
	/// </summary>
	public List<Util.ActionFunc<BattleConductor>> m_funcBattleList = new List<Util.ActionFunc<BattleConductor>>();
	public int battleTurn { get {return m_iBattleTurn; } }

	private CommonMessageWindow commonMessageWindow { get { return SceneManager.messageSystem.commonMessageWindow; } }
	private MessageSystem messageSystem { get { return SceneManager.messageSystem; } }

	//ランクごとの待機サイズとランク
	private static string[,] ENEMY_POINT = {
			{ "EnemyPoint11",   null,   null,       },
			{ "EnemyPoint21",   "EnemyPoint22",   null,       },
			{ "EnemyPoint31",   "EnemyPoint32",   "EnemyPoint33",      },
		};

	//ランクごとの待機サイズとランク
	private static string[,] CHAR_POINT = {
			{ "CharPoint11",   null,   null,       },
			{ "CharPoint21",   "CharPoint22",   null,       },
			{ "CharPoint31",   "CharPoint32",   "CharPoint33",      },
		};

	private static string[] TALK_ICON_NAME = { "TalkOn","TalkOff" };

	//スピード1/3/3倍用
	private static string[] SPEED_ICON_NAME = { "NSpeed","HSpeed","HSpeed" };

	/// <summary>
	/// Longest press, in unscaled seconds, that still counts as a tap for the skip toggle; the talk
	/// phases also use it as a short pause.
	/// </summary>
	private const float TAP_TIME = 0.2f;

	private const string ADD_EFFECT_OBJECT = "AddEffect";

	private const float TURN_WAIT_TIME = 1f;
	private const float WALKIN_BASE_TIME = 2f;
	private const float WALK_RAND_TIME = 0.5f;
	private const float WALKOUT_BASE_TIME = 2f;
	private const float WALK_IN_TIME = 3f;
	private const float WALK_THROUGH_TIME = 3f;
	private const float WALK_OUT_TIME = 3f;

	private BattleTextManager m_textMan;		//バトルのテキスト管理

    public GameObject m_prefEnemyBattler;
	private List<GameObject> m_goEnemyPoint;
	private List<EnemyActor> m_enemyActor;

	public GameObject m_prefCharBattler;
	private List<GameObject> m_goCharPoint;
	private List<CharacterActor> m_charActor;

	public FieldActor m_fieldActor;
	public GameObject m_objClear; 

	/// <summary>
	/// EX coins taken for each continue; also shown in the continue prompt text.
	/// </summary>
	private int m_iContinueNeedEXCoin = 10;

    private QuestFloor m_questFloor;    //引き継がれる情報

    public TreasureBox m_treasureBox;

	private Util.ActionFunc m_funcAction;
    private int m_iActionPhase;
    private float m_fActionTimer;
    private Player m_player;
	private List<BattleActor> m_battleOrderList;

	private FloorActor m_actorTarget;

	private QuestFloorEvent m_event;

	public bool m_bTalkOff;

	public UISprite m_spiteTalkOffIcon;
	public UISprite m_spiteSpeedIcon;
	private float m_fSpeedUp = 1f;

	private int m_iBattleTurn;

	private int m_iSumDamage;

	private bool m_bPause;

	/// <summary>
	/// Skip mode toggled by tapping: 0 normal, 1 dash (3x time), 2 cut (jump straight to the
	/// battle's result in SkipUpdate).
	/// </summary>
	private int m_iSkipType;
	private bool m_bSpeedUpTouch;
	private float m_fSpeedUpTouchTime;
	private Vector3 m_vSpeedUpTouchPos = Vector3.zero;

	private bool m_bSpeedUpAble = true;

	private GameObject m_goSpeedUpMark;
	private GameObject m_goCutMark;
	private GameObject m_goDashMark;
	private GameObject m_goAddEffectObj;
	public GameObject m_prefAttackEffect;

	public DungeonBattleManager m_dungeonBattleManager;			   //バトル計算機能
	public DungeonBattleManager.BattleRecorder m_battleRecorder;   //バトルレコーダ
	public DungeonBattleManager.TurnRecorder m_turnRecorder;	   //ターンレコーダ

	private int m_iDungeonID;
	public GameObject m_prefHeelEffect;
    
	public GameObject	m_ClearPref;
	private ClearLogo	m_clearLogo;

	public GameObject	m_GameOverPref;
	private GameOverLogo m_gameoverLogo;

	public bool m_bEnded;

	private bool m_bBeforeEvent = true;

	private float m_fSpeedUpTapTime;

	private int m_iNowActionNum;

	/// <summary>
	/// Time.timeScale per speed or skip index; SetSkipMarkType and CheckSpeedUp both index it.
	/// </summary>
	private readonly float[] SPEED_RATES = { 1f, 3f, 3f };

	private int m_iTalkCount;

	public int m_iSpeedUpType;

	public UISprite m_spriteSpeedUp;
	public UISprite m_spriteTalkButton;
   
	/// <summary>
	/// Set when a cut skip has already applied the final HP, so the win sequence does not run its
	/// auto-heal.
	/// </summary>
	bool bSkipHeal;

	/**
	 * Life cycle
	 */
	void Awake()
    {
        m_player = Player.instance;
        m_goEnemyPoint = new List<GameObject>();
	    m_enemyActor = new List<EnemyActor>();
		m_goCharPoint = new List<GameObject>();
		m_charActor = new List<CharacterActor>();
		m_battleOrderList = new List<BattleActor>();
		m_dungeonBattleManager = new DungeonBattleManager();
		m_battleRecorder = null;
		m_turnRecorder = null;
	}

    void Start()
    {
		m_goCutMark =  GameObject.Find("CutMark");
		m_goCutMark.SetActive(false);
		m_goDashMark =  GameObject.Find("DashMark");
		m_goDashMark.SetActive(false);
		m_goSpeedUpMark =  GameObject.Find("SpeedUpMark");
		m_goSpeedUpMark.SetActive(false);

		// A quest id of 0 uses the background of dungeon 1, so the id is raised to 1 here; that
		// raised value is also what Update compares with 7.
		m_iDungeonID = Player.instance.getCurrentQuestInv().quest.id;

		if( m_iDungeonID == 0 )
		{
			m_iDungeonID++;
		}

		// Two-digit format, e.g. id 3 gives "DungeonBG/DungeonBG03", and the two sprites below
		// become "DungeonBG03A" and "DungeonBG03B".
		string strBG = "DungeonBG/DungeonBG" + string.Format("{0:00}",m_iDungeonID);

		UIAtlas atlas = (UIAtlas)UnityEngine.Resources.Load<UIAtlas>(strBG);

		m_fieldActor.transform.FindChild("FieldTexture/FieldSpriteA").GetComponent<UISprite>().atlas = atlas;
		m_fieldActor.transform.FindChild("FieldTexture/FieldSpriteA").GetComponent<UISprite>().spriteName = "DungeonBG" + string.Format("{0:00}",m_iDungeonID)+"A";

		m_fieldActor.transform.FindChild("FieldTexture/FieldSpriteB").GetComponent<UISprite>().atlas = atlas;
		m_fieldActor.transform.FindChild("FieldTexture/FieldSpriteB").GetComponent<UISprite>().spriteName = "DungeonBG" + string.Format("{0:00}",m_iDungeonID) +"B";

        m_textMan = GetComponent<BattleTextManager>();

		HideTreasureBox();

		// The party is built once here, while enemies are rebuilt per floor in PrepEnemy.
		PrepChar();

		m_goAddEffectObj = GameObject.Find(ADD_EFFECT_OBJECT);

		// Restores the speed the player last chose, without writing it back to the player.
		ChangeSpeedUp(Player.instance.mm_iBattleSpeedType, false);
	}

	/// <summary>
	/// Leaves skip mode and turns tapping off; SetSkipMarkType through SetSpeedUpAble also puts
	/// timeScale back to 1.
	/// </summary>
	public void ResetSpeedUp()
	{
		m_fSpeedUp = 1f;
		m_fSpeedUpTapTime = 0f;
		SetSpeedUpAble(false);
	}

	/// <summary>
	/// Disabling also forces skip mode 0, which resets timeScale and hides all three marks.
	/// </summary>
	public void SetSpeedUpAble(bool bAble)
	{
		m_bSpeedUpAble = bAble;
		if(!bAble)
		{
			m_iSkipType = 0;
		}

		SetSkipMarkType(m_iSkipType);
	}

	/// <summary>
	/// When the chosen speed is normal (index 0), a short tap cycles the skip mode 0→1→2→0. A tap
	/// counts only if the release comes within TAP_TIME and under 10 UI units from the press point.
	/// Any other chosen speed simply forces its rate onto timeScale each frame.
	/// </summary>
	void CheckSpeedUp()
	{
		if( m_iSpeedUpType % SPEED_RATES.Length == 0 )
		{
			if( m_bSpeedUpAble )
			{
				if(m_bSpeedUpTouch)
				{
					// Dividing by timeScale turns the scaled frame time back into real seconds, so
					// the tap limit does not shrink at 3x.
					m_fSpeedUpTouchTime += Time.deltaTime / Time.timeScale;

					if(!Util.IsPressed())
					{
						float fDist = Vector3.Distance(Util.GetUIMousePoint(),m_vSpeedUpTouchPos);

						if(m_fSpeedUpTouchTime < TAP_TIME && fDist < 10f)
						{
							m_iSkipType = (m_iSkipType +1)%3;
							SetSkipMarkType(m_iSkipType);
							m_bSpeedUpTouch = false;
						}
						else
						{
							m_bSpeedUpTouch = false;
						}
					}
				}
				else
				{
					if(Util.IsClick())
					{
						m_fSpeedUpTouchTime = 0f;
						m_bSpeedUpTouch = true;
						m_vSpeedUpTouchPos = Util.GetUIMousePoint();
					}
				}
			}

		}
		else
		{
			// Also reapplies the rate every frame, which overrides the value SetSkipMarkType
			// wrote.
			Time.timeScale = SPEED_RATES[m_iSpeedUpType % SPEED_RATES.Length];
		}
	}

	void Update()
	{
		if(IsPausing()){
			return;
		}

		if(IsRunning())
		{
			// The continue prompt must run at normal speed, so speed-up input is ignored there and
			// any higher timeScale is pulled back to 1.
			if(m_funcAction != ContinueAction)
			{
				CheckSpeedUp();
			}
			else
			{
				if(Time.timeScale > 1f)
				{
					Time.timeScale = 1f;
				}
			}
		}

        // Reset by every ChangeAction, so each state measures time from its own start.
        m_fActionTimer += Time.deltaTime;

        if (m_funcAction != null)
        {
            m_funcAction ();
        }

        if( m_funcBattleList.Count != 0 )
        {
			// Runs after the state function, so a state that queues an animation sees it start in
			// the same frame.
			m_funcBattleList[0](this);
        }


		// In dungeon 7 shadows lean with the field scroll: field x is scaled by 1/800 and clamped
		// to ±1, then mapped to ±45°, e.g. x = 400 gives 0.5 and an angle of -22.5°.
		if(m_iDungeonID == 7)
		{
			float x = m_fieldActor.transform.localPosition.x;
			x = Mathf.Clamp(x / 800,-1,1);
			
			foreach(CharacterActor character in m_charActor)
			{
				character.SetShadowAngle(-x * 45f);
			}
			foreach(EnemyActor enemy in m_enemyActor)
			{
				enemy.SetShadowAngle(-x * 45f);
			}
			m_treasureBox.SetShadowAngle(-x * 45f);
		}
    }

	public void ShowTreasureBox()
	{
		m_treasureBox.Show ();
	}
	public void HideTreasureBox()
	{
		m_treasureBox.Hide ();
	}
	public void ShowArrow(int iRank)
	{
		Debug.Log ("ShowArrow:" + iRank);
		m_treasureBox.ShowArrow (iRank);
	}
	public void HideArrow()
	{
		m_treasureBox.HideArrow ();
	}
	
	/// <summary>
	/// Tapping for skip is enabled from the walk-in on; in a new area talk is forced back on so the
	/// story events are not missed.
	/// </summary>
	public void BeginWalkIn()
	{
		SetSpeedUpAble(true);

		Util.PlaySEofMove();
		if (IsNewArea())
		{
			ForceTalkOn();
		}
		ChangeAction(WalkInAction);
	}

	public void BeginWalkOut()
	{
		Util.PlaySEofMove();
		ChangeAction(WalkOutAction);
	}

	public void BeginWalkThrough()
	{
		Util.PlaySEofMove();
		ChangeAction(WalkThroughAction);
	}

	/// <summary>
	/// Shows the party with the HP saved on the player, stops the state machine and spawns the
	/// clear logo.
	/// </summary>
	public void BeginClear()
	{
		for(int i=0;i<m_charActor.Count;i++)
		{
			m_charActor[i].ForceChangeHP(m_player.mm_battleCharHP[i]);
			m_charActor[i].Show(0f);
		}
		ChangeAction(null);
		BeginClearLogo();
	}

	/// <summary>
	/// Resumes a saved lost battle: the turn and every HP come from the player save, with enemy i
	/// read from slot i+3.
	/// </summary>
	public void BeginContinue()
	{
		m_iBattleTurn = m_player.mm_turn;
		for(int i=0;i<m_charActor.Count;i++)
		{
			m_charActor[i].ForceChangeHP(m_player.mm_battleCharHP[i]);
		}
		for(int i=0;i<m_enemyActor.Count;i++)
		{
			m_enemyActor[i].ForceChangeHP(m_player.mm_battleCharHP[i+3]);
		}

		ResetSpeedUp();

		ChangeAction(ContinueAction);
	}

    /// <summary>
    /// Passing null reuses the floor and enemies already prepared by Prep.
    /// </summary>
    public void BeginBattle(QuestFloor questFloor = null)
    {
		Debug.Log ("BeginBattle");		

        if(questFloor != null)
        {
            Prep(questFloor);
        }

        ChangeAction(BeforeEventAction);
    }

    public void Prep(QuestFloor questFloor)
    {
        m_questFloor = questFloor;
        PrepEnemy();
    }

	/// <summary>
	/// Destroys the previous floor's enemies before spawning new ones. Anchors come from the
	/// ENEMY_POINT row for the enemy count, and each enemy gets its id and slot index i. That index
	/// later matches the battle engine's EnemyActor.num and the HP slot i+3.
	/// </summary>
	private void PrepEnemy()
	{
		m_goEnemyPoint.Clear();
		foreach(EnemyActor actor in m_enemyActor)
		{
			Destroy(actor.gameObject);
		}
		m_enemyActor.Clear();

		int iMax = m_questFloor.enemyIds.Length;
		for(int i=0;i<iMax;i++)
		{
			m_goEnemyPoint.Add(GameObject.Find(ENEMY_POINT[iMax-1,i]));

			EnemyActor actor = ((GameObject)Instantiate(m_prefEnemyBattler)).GetComponent<EnemyActor>();
			Util.SetParent(actor,m_goEnemyPoint[i]);

			actor.SetEnemyID(m_questFloor.enemyIds[i],i);
			m_enemyActor.Add(actor);
			actor.Show(0.3f);
		}
	}

	/// <summary>
	/// The party always uses the three-member layout, row 2 of CHAR_POINT, and slot i is both the
	/// CharacterActor index and HP slot i.
	/// </summary>
	private void PrepChar()
	{
		m_goCharPoint.Clear();
		foreach(CharacterActor actor in m_charActor)
		{
			Destroy(actor.gameObject);
		}
		m_charActor.Clear();

		int iMax = 3;	// プレイヤーパーティは3人
		for(int i=0;i<iMax;i++)
		{
			m_goCharPoint.Add(GameObject.Find(CHAR_POINT[2,i]));

			CharacterActor actor = ((GameObject)Instantiate(m_prefCharBattler)).GetComponent<CharacterActor>();
			Util.SetParent(actor,m_goCharPoint[i]);

			actor.SetCharID(i);
			m_charActor.Add(actor);
		}
	}

	private void GetTreasure()
	{
		m_treasureBox.Begin (m_questFloor.id);
	}
	
	//次の階プレパ
	private void NewFloorPrepAction ()
	{
		if (m_fActionTimer > 1f) {	

			bSkipHeal = false;

			if(m_player.mm_turn == 0)
			{

				// 戦闘計算
				// プレイヤの現在HP情報
				m_dungeonBattleManager.SetBattleHP(new int[]{m_player.mm_battleCharHP [0],
					m_player.mm_battleCharHP [1],
					m_player.mm_battleCharHP [2]});



				m_dungeonBattleManager.CreateBattleData (m_questFloor, 1);
				// ChangeAction is called before the turn and recorders are set, which is fine
				// because the new state first runs on the next frame. NewUnitStatusCheckAction
				// with an empty order list falls through NewUnitAction and NewTurnEndAction to
				// NewTurnPrepAction, which starts replay at turn 1.
				ChangeAction (NewUnitStatusCheckAction);
				m_iBattleTurn = 0;

				m_battleRecorder = m_dungeonBattleManager.battleRecorder;
				m_turnRecorder = m_battleRecorder.GetTurnRecorder (m_iBattleTurn);

				// プレイヤーデータの計算後HP情報
				
				for(int i=0; i<m_player.mm_battleCharHP.Length; i++){
					m_player.mm_battleCharHP[i] = m_dungeonBattleManager.m_iEndHPs[i];
				}
				
				if(m_player.IsPlayerWin()){
					m_player.getCurrentQuestInv().setNowFloor(m_player.getCurrentQuestInv().nowFloor+1);
					m_player.mm_turn = 0;
				}else{
					// On a loss the last recorded turn is saved, and a non-zero mm_turn is what
					// sends a later load to ContinueAction.
					m_player.mm_turn = m_dungeonBattleManager.battleRecorder.GetEndTurn();
				}

				m_player.saving(false);
				
			}
			else
			{
				m_iBattleTurn = m_player.mm_turn;
				ChangeAction(ContinueAction);
			}
			
		}

	}


	/// <summary>
	/// Advances to the next recorded turn and fills the order list with the on-screen actors in the
	/// order the recorder lists them. A missing turn recorder sends control to the status check,
	/// which ends up in NewTurnEndAction.
	/// </summary>
	private void NewTurnPrepAction()	//次のターンのセット
	{
		m_iBattleTurn++;
		
		m_turnRecorder = m_battleRecorder.GetTurnRecorder (m_iBattleTurn);
		
		if (m_turnRecorder == null) {
			ChangeAction (NewUnitStatusCheckAction);
			return;
		}
		
		// HUDにターンを表示する
		textMan.DrawTurnNum (m_iBattleTurn);
		
		m_battleOrderList.Clear ();
		
		for (int i=0; i<m_turnRecorder.GetActorCount (); i++) {
			DungeonBattleManager.ActorRecorder recorder = m_turnRecorder.GetActorRecorder (i);

			// Each recorder names its acting unit through the battle engine's actor num, used
			// directly as an index into the enemy or party list.
			if(recorder.battleInfo.m_bEnemyAttack){
				DungeonBattleManager.EnemyActor eActor = (DungeonBattleManager.EnemyActor)(recorder.m_sendActor.m_actor);
				m_battleOrderList.Add (m_enemyActor [eActor.num]);
			}else{
				DungeonBattleManager.PlayerActor pActor = (DungeonBattleManager.PlayerActor)(recorder.m_sendActor.m_actor);
				m_battleOrderList.Add (m_charActor [pActor.num]);
			}
		}
		ChangeAction (NewUnitAction);
	}

	/// <summary>
	/// Handles the front of the order list: an actor for which IsRunning is true plays its recorded
	/// action, any other is skipped via the status check, and an empty list ends the turn.
	/// SkipUpdate runs first, so a cut skip empties the list and this call ends the turn.
	/// </summary>
	private void NewUnitAction()	//一匹ずつ攻撃
	{
		SkipUpdate ();

		if (m_battleOrderList.Count == 0) {
			ChangeAction (NewTurnEndAction);
			return;
		}
		
		if (m_battleOrderList [0].IsRunning ())
		{
			BattlerAction (m_battleOrderList [0]);
			
			ChangeAction(NewUnitActionWait);
		} else
		{
				ChangeAction(NewUnitStatusCheckAction);
		}
	}

	private void NewUnitActionWait()
	{
		if (m_funcBattleList.Count == 0)
		{			
			ChangeAction(NewUnitStatusCheckAction);
		}
	}
    
	/// <summary>
	/// In cut mode (skip type 2) every living actor jumps to its final recorded HP. Each change is
	/// shown as a number above the actor, in UI units: world position divided by the UI root scale,
	/// plus 30 upward. A positive difference is damage, e.g. shown HP 50 and saved 30 gives 20
	/// damage with a blink; a negative one is drawn as healing. The turn is then set to the last
	/// recorded turn and the order list emptied, so the next turn-end check finishes the battle.
	/// </summary>
	private void SkipUpdate()
    {
		if(m_iSkipType == 2){
			bSkipHeal = true;
        GameObject uiRoot = GameObject.Find("UI Root (2D)");
        Transform uiTrans = uiRoot.transform;
        bool bSE = false;
            
        // プレイヤーHPの回復分
        for (int i = 0; i < m_charActor.Count; i++)
        {
            if (m_charActor[i].hp > 0)
            {
					int iHP = m_player.mm_battleCharHP [i];
					int iDiff = m_charActor [i].hp - iHP;
					m_charActor [i].ForceChangeHP (iHP);
					
                    float fPosX = m_charActor[i].transform.position.x / uiTrans.localScale.x;
                    float fPosY = (m_charActor[i].transform.position.y / uiTrans.localScale.y) + 30f;
					
                    if (iDiff < 0)
                    {
						textMan.DrawHealing (-iDiff, fPosX , fPosY , DamageNumAction.BOUND_DUR.LEFT);
                    }
                    else if (iDiff != 0)
                    {
                        if (iDiff != 0)
                        {
                            m_charActor[i].Blink(DungeonConst.BATTLE_BLINK_TIME);
                        }
                        textMan.DrawNormalDamage(iDiff, fPosX, fPosY,DamageNumAction.BOUND_DUR.LEFT);
                        bSE = true;
                    }

					
            }
        }
        // 敵HPの調整 
        for (int i = 0; i < m_enemyActor.Count; i++)
        {
            if (m_enemyActor[i].hp > 0)
            {
					int iHP = m_player.mm_battleCharHP [i+3];
					int iDiff = m_enemyActor [i].hp - iHP;
					m_enemyActor [i].ForceChangeHP (iHP);
					
					
                    float fPosX = m_enemyActor [i].transform.position.x / uiTrans.localScale.x;
                    float fPosY = (m_enemyActor [i].transform.position.y / uiTrans.localScale.y) + 30f;
					
                    if (iDiff < 0)
                    {
						textMan.DrawHealing (-iDiff, fPosX, fPosY, DamageNumAction.BOUND_DUR.RIGHT);
                    }
                    else if (iDiff != 0)
                    {
                            m_enemyActor[i].Blink(DungeonConst.BATTLE_BLINK_TIME);
							textMan.DrawNormalDamage (iDiff, fPosX, fPosY, DamageNumAction.BOUND_DUR.RIGHT);
							
                        bSE = true;
                    }

					
            }
        }

        if (bSE)
        {
            Util.PlaySEofCriticalDamage();
        }
            

        // バトルデータ更新
        m_iBattleTurn = m_battleRecorder.GetEndTurn();
		while (m_battleOrderList.Count!=0) m_battleOrderList.RemoveAt(0);

		}
	}

        
	/// <summary>
	/// Drops the actor that just acted, or was skipped, from the front of the order list and picks
	/// the next one.
	/// </summary>
	private void NewUnitStatusCheckAction()	//件数チェック
	{
		if (m_battleOrderList.Count != 0)
		{
			m_battleOrderList.RemoveAt (0);
		}
		
		ChangeAction (NewUnitAction);
	}
	
	/// <summary>
	/// Decides the outcome only once the replay has reached the last recorded turn; otherwise it
	/// prepares the next turn. With no party member alive it retires at turn 99 or later, or else
	/// stops the music and hands over to the continue prompt. With no enemy alive the win sequence
	/// starts.
	/// </summary>
	private void NewTurnEndAction()	//ターン終了
	{
		Debug.Log(m_battleRecorder.GetEndTurn() + ":" + battleTurn);
		
		// 本当に終わってたら終了チェック
		if(m_battleRecorder.GetEndTurn() <= battleTurn)
		{
			
			// 生存しているキャラを数える
			int iAliveCharCount = 0;
			for(int i=0;i<m_charActor.Count;i++)
			{
				if(m_charActor[i].hp != 0)
				{
					iAliveCharCount++;
				}
			}
			
			int iAliveEnemyCount = 0;
			for(int i=0;i<m_enemyActor.Count;i++)
			{
				if(m_enemyActor[i].hp != 0)
				{
					iAliveEnemyCount++;
				}
			}
			
			if(iAliveCharCount == 0)
			{
				if(battleTurn >= 99)
				{
					// 99ターン到達
					Retire();
					
					ChangeAction(FloorEndLossAction);
				}
				else
				{
					Util.StopBGM();
					
					SceneManager.messageSystem.commonInfoBar.HideRetire();
					
					ChangeAction (ContinueAction);
					BeginGameOverLogo();
				}
			}
			else if(iAliveEnemyCount == 0)
			{
				ChangeAction(FloorEndWinAction);
			}
			
		}
		else
		{
			ChangeAction (NewTurnPrepAction);
		}
		
	}
	
	
	// 勝利
	private void FloorEndWinAction()
	{
		switch(m_iActionPhase)
		{
		case 0:
			// 宝箱取得
			GetTreasure();
			
			m_iActionPhase++;
			break;
		case 1:
			// 宝箱の演出が終わるのを待つ
			if(!m_treasureBox.IsRunning())
			{
				// 味方HPを回復させる
				if (bSkipHeal==false) {
					for(int i=0;i<m_charActor.Count;i++)
					{
						if(m_charActor[i].IsAlive())
						{
							m_charActor[i].SetEventEndAutoHealFunc(this);
						}
					}
					Util.PlaySEofHealing();
				}
				m_iActionPhase++;
			}
			break;
		case 2:
			// 回復演出が終わるまで待つ
			if(m_funcBattleList.Count == 0)
			{
				m_iActionPhase++;
			}
			break;
		case 3:
			// 回復演出が終わるまで待つ
			if(m_funcBattleList.Count == 0)
			{
				m_iActionPhase++;
			}
			break;
		default:
			ChangeAction (AfterEventAction);
			break;
		}
	}

	/// <summary>
	/// Continue flow after a defeat. Phase 0 waits for the game-over logo and phase 1 shows the
	/// coin prompt. Phase 2 reads the answer: with enough coins the cost is taken and the party
	/// fully healed (phase 3), with too few the shop opens (phase 4), and "NO" asks whether to
	/// retire (phase 5). Phases 4 and 5 can return to phase 1, so the prompt repeats until the
	/// player continues or retires.
	/// </summary>
	private void ContinueAction()
	{

		switch(m_iActionPhase)
		{
		case 0:
			if(IsGameOverLogoEnded())
			{
				m_iActionPhase++;
			}
			break;
		case 1:
			SetSpeedUpFlag(false);

			commonMessageWindow.SetNormalPanel();
			commonMessageWindow.SetMessage(DungeonConst.CONTINUE_TEXT1(m_iContinueNeedEXCoin,
			                                                           m_player.exCoin),
			                               500,
			                               300);
			commonMessageWindow.SetSelectTypeYesNo("YES","NO");
			commonMessageWindow.BeginMessageWindow();
			m_iActionPhase++;
			break;
		case 2:	// 確認中
			if(!commonMessageWindow.isRunning)
			{
				// 復活
				if(commonMessageWindow.IsSelectResultYES())
				{
					// Compares against the current coin balance, not the figure shown in the
					// prompt text.
					if(m_iContinueNeedEXCoin > Player.instance.exCoin)
					{
						// EXコインが足りない

						// ショップ画面へ
						GetComponent<SceneManager>().SuggestRMShopList();

						m_iActionPhase = 4;
					}
					else
					{
						// Hpを全快する
						Player.instance.mm_iContinueConsumption += m_iContinueNeedEXCoin;
						Player.instance.deleteExCoin(m_iContinueNeedEXCoin);

						for(int i=0;i<3;i++)
						{
							m_charActor[i].SetSpecialHealFunc(this, 1f);
						}

						SceneManager.messageSystem.commonInfoBar.ShowRetire();
						Util.PlaySEofHealing();

						// Floor type 1 gets the boss music; every other type replays the dungeon
						// music.
						if(m_questFloor.type == 1)
						{
							Util.PlayBGMofBossBattle();
						}
						else
						{
							PlayDungeonBGM();
						}

						// Phase 3 waits one second from here so the heal animation can play before
						// the battle is computed again.
						m_fActionTimer = 0f;
						m_iActionPhase++;
					}
				}
				// 確認
				else
				{
					// 選択肢画面へ
					commonMessageWindow.SetNormalPanel();
					commonMessageWindow.SetMessage(DungeonConst.CONTINUE_CANCEL,
					                               500,
					                               300);
					commonMessageWindow.SetSelectTypeYesNo("YES","NO");
					commonMessageWindow.BeginMessageWindow();

					m_iActionPhase = 5;
				}
			}
			break;
		case 3:	// Hp回復待ち

			if(m_fActionTimer > 1f)
			{
				// Slots 0–2 get each party member's max HP, the state after the full heal, while
				// slots 3–5 keep each enemy's current HP. Any slot without an actor stays 0.
				int[] charHP = new int[6];
				for(int i=0;i<3;i++)
				{
					if(m_charActor.Count > i) {
						charHP[i] = m_charActor[i].maxHP;
					}
					if(m_enemyActor.Count > i) {
						charHP[i+3] = m_enemyActor[i].hp;
					}
				}

				m_dungeonBattleManager.SetBattleHP (new int[]{charHP[0],charHP[1],charHP[2],charHP[3],charHP[4],charHP[5]});
				
				// The battle is computed again from the turn after the loss, so replay resumes
				// with the revived party; results are saved exactly as in NewFloorPrepAction.
				m_dungeonBattleManager.CreateBattleData (m_questFloor, m_iBattleTurn + 1);
				m_battleRecorder = m_dungeonBattleManager.battleRecorder;
				m_turnRecorder = m_battleRecorder.GetTurnRecorder (m_iBattleTurn + 1);
				
				// 戦闘計算
				// プレイヤーデータの計算後HP情報
				for(int i=0; i<m_player.mm_battleCharHP.Length; i++){
					m_player.mm_battleCharHP[i] = m_dungeonBattleManager.m_iEndHPs[i];
				}
				
				if(m_player.IsPlayerWin()){
					m_player.getCurrentQuestInv().setNowFloor(m_player.getCurrentQuestInv().nowFloor+1);
					m_player.mm_turn = 0;
				}else{
					m_player.mm_turn = m_dungeonBattleManager.battleRecorder.GetEndTurn();
				}
				
				m_player.saving(false);
				
				
				EndGameOverLogo();
				// Entering NewTurnEndAction with the turn not yet at the new end turn moves on to
				// NewTurnPrepAction, which replays from m_iBattleTurn + 1.
				ChangeAction(NewTurnEndAction);
			}
			break;
		case 4:
			// ショップから帰ってきたら
			if(!GetComponent<SceneManager>().IsRMShoping())
			{
				m_iActionPhase = 1;
			}
			break;
		case 5:
			// 選択肢確認
			if(!commonMessageWindow.isRunning)
			{
				// リタイア
				if(commonMessageWindow.IsSelectResultYES())
				{
					Retire();
					ChangeAction(FloorEndLossAction);
				}
				else
				{
					// リトライに戻る
					m_iActionPhase = 1;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Used to enter the continue prompt from outside the turn flow; tapping is re-enabled
	/// afterward.
	/// </summary>
	public void ForceGameOver()
	{
		Debug.Log("ForceGameOver");

		Util.StopBGM();
		
		SceneManager.messageSystem.commonInfoBar.HideRetire();
		
		ChangeAction(ContinueAction);
		BeginGameOverLogo();
		SetSpeedUpAble(true);
	}

	// 敗北
	private void FloorEndLossAction()
	{
		FloorFinish();
	}

	// 戦闘終了
	private void FloorFinish()
	{
		SetSpeedUpAble(true);

		ChangeAction(null);
		m_bEnded = true;
	}

	// 戦闘前の会話が終わるのを待つ　
	private void BeforeEventAction()
	{
		m_bBeforeEvent = true;
		EventAction();
	}

	// 戦闘後の会話が終わるのを待つ　
	private void AfterEventAction()
	{
		m_bBeforeEvent = false;
		EventAction();
	}

	/// <summary>
	/// Plays the floor's before- or after-battle talk one balloon at a time. Phase 0 picks the
	/// event and skips to phase 4 if it has no lines. Phases 1–3 show a line, wait for a click,
	/// pause, and loop until every line is shown. Talk-off ends any open balloon and jumps to phase
	/// 4 from any phase. Phase 4 then starts the battle after the opening talk or finishes the
	/// floor after the closing one.
	/// </summary>
	private void EventAction()
	{

		if(m_bTalkOff)
		{
			if(m_iActionPhase != 4)
			{
				messageSystem.EndBalloon();
				m_iActionPhase = 4;
			}
		}

		switch(m_iActionPhase)
		{
		case 0:
			// previewMessage/stageMessageを確認
			// 設定されていたらそれを利用
			m_event = m_bBeforeEvent ? m_questFloor.beforeEvent : m_questFloor.afterEvent;
            m_iTalkCount = 0;
			if(m_event != null && m_event.talkLength > 0)
			{
				m_iActionPhase++;
			}
			else
			{
				m_iActionPhase = 4;
			}
			break;

        case 1:
			// タイマーリセット
			ResetSpeedUp();

			// Each talk entry is read as [speaker id, text]; ids 0–2 are party slots and 3 or more
			// are enemy slots modulo 3, e.g. id 4 is enemy 1.
			int iActorID = (int)m_event.getTalk(m_iTalkCount)[0];
			string strComment = (string)m_event.getTalk(m_iTalkCount)[1];
			strComment = strComment.Replace("\\n","\n");

			//どのキャラにしゃべってるか表示
			Vector3 vTargetPos;
			if(iActorID / 3 == 0)
			{
				vTargetPos = m_charActor[iActorID % 3].transform.position;
			}
			else
			{
				vTargetPos = m_enemyActor[iActorID % 3].transform.position;
			}

			// Scales the speaker's world position by 480 to UI units and raises the balloon by
			// 128, plus 60 for party members or 100 for enemies.
			vTargetPos.x *= 480f;
			vTargetPos.y *= 480f;
			vTargetPos.y += 128f;
			if(iActorID / 3 != 0){
				vTargetPos.y += 100f;
			}
			else {
				vTargetPos.y += 60f;
			}
			
			vTargetPos.z = -1f;

			messageSystem.StartBalloon(strComment,vTargetPos,iActorID/3 == 0);
			m_iActionPhase++;
			m_fActionTimer = 0f;
			break;
		case 2:
			// クリックを待つ
			if(Util.IsClick() && m_fActionTimer > 0.4f)
			{
				Util.PlaySEofDecision();
				messageSystem.EndBalloon();
				m_iActionPhase++;
				m_fActionTimer = 0f;
			}
			break;
		case 3:
			// 文字の表示が終わるのを確認
			if(m_fActionTimer > TAP_TIME)
			{
				m_iTalkCount++;
				if (m_event.talkLength > m_iTalkCount)
				{
					m_iActionPhase = 1;
				}
				else
				{
					m_iActionPhase++;
				}
			}
			break;
		case 4:
			if(m_bBeforeEvent)
			{
				SetSpeedUpAble(true);
				ChangeAction(NewFloorPrepAction);
			}
			else
			{
				FloorFinish();
			}
			break;
		}
	}

	/// <summary>
	/// Every state change restarts the timer and the phase, so each state begins at its case 0.
	/// </summary>
	private void ChangeAction(Util.ActionFunc func)
	{
		m_fActionTimer = 0f;
		m_iActionPhase = 0;
		m_funcAction = func;
	}

	/// <summary>
	/// The recorder index is derived from how many actors remain, e.g. 4 actors with 3 still listed
	/// gives index 1, the second action of the turn. The attack is queued only when no animation is
	/// pending.
	/// </summary>
	private void BattlerAction(BattleActor actor)
	{
		int index = m_turnRecorder.GetActorCount()-m_battleOrderList.Count;
		// 空で上書きするバグ対策
		if(m_funcBattleList.Count == 0)
		{
			actor.SetAttackFunc(this, m_turnRecorder.GetActorRecorder(index));
		}
	}

	private void SpeedupButtonDown()
	{

	}

	private void SpeedupButtonUp()
	{
		ChangeSpeedUp(-1, true);
	}

	/// <summary>
	/// With -1 the speed steps to the next of the three types; any other value is taken modulo 3.
	/// BGM pitch follows the type index plus one, e.g. type 2 plays at pitch 3. The choice is
	/// stored on the player only when bChangePlayer is set.
	/// </summary>
	public void ChangeSpeedUp(int iNum = -1, bool bChangePlayer = false)
	{
		if (iNum == -1) {
			m_iSpeedUpType = (m_iSpeedUpType + 1) % SPEED_RATES.Length;
		} else {
			m_iSpeedUpType = iNum % SPEED_RATES.Length;
		}
		
		if(m_spiteSpeedIcon != null)
		{
			m_spiteSpeedIcon.spriteName = SPEED_ICON_NAME[m_iSpeedUpType];

			// 倍速に合わせてピッチアップしたりダウンしたりする
			SoundManager.Instance.ChangePitchBGM(m_iSpeedUpType*1.0f+1.0f);
		}
		foreach(CharacterActor actor in m_charActor)
		{
			actor.SetSpeedUp(m_iSpeedUpType != 0);
		}

		if(bChangePlayer)
		{
			Player.instance.mm_iBattleSpeedType = m_iSpeedUpType;
		}
	}
	
	public void SetNormalSpeed()
	{
		ChangeSpeedUp (0);
	}



	public void SetSpeedUpFlag(bool bFlag)
	{
	}

	public int GetEnemyCount()
	{
		if(m_enemyActor == null)
		{
			return 0;
		}

		return m_enemyActor.Count;
	}

	public EnemyActor GetEnemy(int iNum)
	{
		return m_enemyActor[iNum];
	}

	public int GetCharCount()
	{
		if(m_charActor == null)
		{
			return 0;
		}
		
		return m_charActor.Count;
	}

	public CharacterActor GetChar(int iNum)
	{
		return m_charActor[iNum];
	}

	// 入口出口を戻す
	public void ResetPos()
	{
		foreach(CharacterActor actor in m_charActor)
		{
			actor.ResetPos();
		}

		foreach(EnemyActor actor in m_enemyActor)
		{
			actor.ResetPos();
		}
	}

	public bool IsRunning()
	{
		return m_funcAction != null;
	}

	public void SetPause(bool bPause)
	{
		m_bPause = bPause;
	}

	public bool IsPausing()
	{
		return m_bPause;
	}

	/// <summary>
	/// True as soon as any party member is alive, and false for an empty party.
	/// </summary>
	public bool IsWinEnd()
	{
		bool bWin = false;
		for(int i=0;i<m_charActor.Count;i++)
		{
			if(m_charActor[i].IsAlive())
			{
				bWin = true;
			}
		}
		return bWin;
	}


	// アクション

	private void WalkInAction()	//画面入る
	{
		switch(m_iActionPhase)
		{
		case 0:
            for (int i = 0; i < m_charActor.Count; i++)
            {
                CharacterActor actor = m_charActor[i];
                if (actor != null)
                {
					actor.ReturnBasePosition();

					Vector3 vStart = actor.transform.localPosition;
					vStart.x -= 125 + i * 20 + 100 + 100;

					actor.BeginWalkIn(vStart, WALKIN_BASE_TIME + UnityEngine.Random.Range(0f,WALK_RAND_TIME));
                }
            }

			m_fieldActor.ReturnBasePosition(m_player.getCurrentQuestInv().nowFloor % 3);
			m_fActionTimer = 0f;
			m_iActionPhase++;
			break;
		case 1:
			if(m_fActionTimer > WALK_IN_TIME)
			{
				m_iActionPhase++;
			}
			break;
		case 2:
			ChangeAction(null);
			break;
		default:
			// do nothing
			break;
		}
	}

	/// <summary>
	/// Scrolls the field to the next section (floor modulo 3, plus one) over 3 s, and switches the
	/// party to idle once the field reports it has stopped.
	/// </summary>
	private void WalkThroughAction()	//画面スクロール
	{
		switch(m_iActionPhase)
		{
		case 0:

			for(int i=0;i<m_charActor.Count;i++)
			{
				CharacterActor actor = m_charActor[i];
				if(actor != null)
				{
					actor.BeginWalk();
				}
			}

			m_fieldActor.BeginMoveField(m_player.getCurrentQuestInv().nowFloor % 3+1,WALK_THROUGH_TIME);
			m_fActionTimer = 0f;
			m_iActionPhase++;
			break;
		case 1:
			if(!m_fieldActor.IsRunning())
			{
				for(int i=0;i<m_charActor.Count;i++)
				{
					CharacterActor actor = m_charActor[i];
					if(actor != null)
					{
						actor.BeginIdle();
					}
				}

				m_iActionPhase++;
			}
			break;
		case 2:
			ChangeAction(null);
			break;
		default:
			// do nothing
			break;
		}
	}

	/// <summary>
	/// Sends each party member 640 units right over 2–2.5 s, and the fixed 3 s wait covers the
	/// slowest of them.
	/// </summary>
	private void WalkOutAction()	//画面から出る
	{
		switch(m_iActionPhase)
		{
		case 0:
			for(int i=0;i<m_charActor.Count;i++)
			{
				CharacterActor actor = m_charActor[i];
				if(actor != null)
				{
					Vector3 vEnd = actor.transform.localPosition;
					vEnd.x += 640f;

					actor.BeginWalkOut(vEnd,WALKOUT_BASE_TIME + UnityEngine.Random.Range(0f,WALK_RAND_TIME));
				}
			}

			m_fActionTimer = 0f;
			m_iActionPhase++;
			break;
		case 1:
			if(m_fActionTimer > WALK_OUT_TIME)
			{
				m_iActionPhase++;
			}
			break;
		case 2:
			ChangeAction(null);
			break;
		default:
			// do nothing
			break;
		}
	}
	/// <summary>
	/// Spawns an effect under the shared AddEffect object at the given UI position; the prefab
	/// handles its own element, delay and sound.
	/// </summary>
	public void BeginAttackEffect(float x , float y, AttackEffect.ELEMENT element,float fDelay,bool bSE = true)
    {
		GameObject obj = (GameObject)Instantiate(m_prefAttackEffect);
		Util.SetParent(obj,m_goAddEffectObj);
		Util.SetPosX(obj.transform,x);
		Util.SetPosY(obj.transform,y);
		obj.GetComponent<AttackEffect>().Init(element,fDelay,bSE);
	}

	public void BeginTargetEffect(float x , float y)
    {
		GameObject obj = (GameObject)Instantiate(m_prefAttackEffect);
		Util.SetParent(obj,m_goAddEffectObj);
		Util.SetPosX(obj.transform,x);
		Util.SetPosY(obj.transform,y);
		obj.GetComponent<AttackEffect>().InitTarget();
	}
	/// <summary>
	/// The heal effect is parented next to the target sprite and positioned by Init with zero
	/// offsets, so x and y are not used.
	/// </summary>
	public void BeginHealEffect(UISprite target, float x , float y,bool bSE = true)
	{
		GameObject obj = (GameObject)Instantiate(m_prefHeelEffect);
		Util.SetParent(obj,target.transform.parent);
		obj.GetComponent<HeelEffect>().Init(target,0f,0f,bSE);
	}
	
	// 再利用ルーム効果
	public void CheckMaterialSkill()
	{
		QuestInv inv = m_player.getCurrentQuestInv();

		// 復活の魔法
		int iType = Const.MATERIAL_SKILL_TYPE_REVIVE;
		float fRate = 0f;

		if(inv.IsSetMaterialSkill(iType))
		{ 
			fRate = ((float)m_player.getMaterialSkill(iType).pow / 100f);
			
			for(int i=0;i<m_charActor.Count;i++)
			{
				if(!m_charActor[i].IsAlive())
				{
					int iHealHP = Mathf.Clamp((int)(m_charActor[i].maxHP * fRate),1,9999);
					m_charActor[i].HealHP(iHealHP);
				}
			}
		}

		iType = Const.MATERIAL_SKILL_TYPE_CAMP;
		fRate = 0f;

		// キャンプ
		if(inv.IsSetMaterialSkill(iType))
		{
			fRate = ((float)m_player.getMaterialSkill(iType).pow / 100f);
			
			for(int i=0;i<m_charActor.Count;i++)
			{
				if(m_charActor[i].IsAlive())
				{
					int iHealHP = Mathf.Clamp((int)(m_charActor[i].maxHP * fRate),1,9999);
					m_charActor[i].HealHP(iHealHP);
				}
			}
		}
	}

	/// <summary>
	/// An area spans three floors, e.g. floor index 7 is area 3. True when that area is the one to
	/// go to next in a dungeon not yet finished, or while in the tutorial dungeon.
	/// </summary>
	public bool IsNewArea()
	{
		QuestInv inv = Player.instance.getCurrentQuestInv();
		int dungeonId = inv.quest.id;
		int floor = inv.nowFloor / 3 + 1;
		
		if(Util.GetGoFloor(dungeonId) == floor
		   &&!Util.IsGameStepDungeonEnd(dungeonId,true))
		{
			return true;
		}

		// チュートリアルダンジョンの場合は必ずトーク
		if(Util.IsGameStepDungeonTutorial(false))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Toggles talk-off and returns the new state.
	/// </summary>
	public bool SetTalkOff()
	{
		return SetTalkOff(!m_bTalkOff);
	}

	/// <summary>
	/// Calls SetTalkOff first because it always sets the gray button sprite, which this then
	/// replaces with the black one.
	/// </summary>
	public bool ForceTalkOn()
	{
		bool bFlag = false;
		bFlag = SetTalkOff(false);

		m_spriteTalkButton.spriteName = "CommonButtonBlack";

		return bFlag;
	}

	public bool SetTalkOff(bool bFlag)
	{
		m_spriteTalkButton.spriteName = "CommonButtonGray";

		m_bTalkOff = bFlag;
		if(m_spiteTalkOffIcon != null)
		{
			m_spiteTalkOffIcon.spriteName = TALK_ICON_NAME[m_bTalkOff ? 1 : 0];
		}

		return m_bTalkOff;
	}

	// リタイア
	public void Retire()
	{
		foreach(CharacterActor actor in m_charActor)
		{
			actor.DamageHP(9999);
		}
		ChangeAction(FloorEndLossAction);
	}

	// バトルのBGMを再生し直す
	// BGMを別タイミングで鳴らしたときの復帰処理で使用
	public void PlayDungeonBGM()
	{
		// Quest ids 0–3 use the first dungeon track and 4–7 the second; any other id leaves the
		// current music playing.
		switch(m_player.getCurrentQuestInv().quest.id)
		{
		case 0:case 1:case 2:case 3:
			Util.PlayBGMofDungeonAPart();
			break;
		case 4:case 5:case 6:case 7:
			Util.PlayBGMofDungeonBPart();
			break;
		}
	}

	private void BeginClearLogo()
	{
		SetSkipMarkType(0);
		GameObject obj = (GameObject)Instantiate(m_ClearPref);
		Util.SetParent(obj,m_goAddEffectObj);
		m_clearLogo = obj.GetComponent<ClearLogo>();
	}

	public void BeginGameOverLogo()
	{
		SetSkipMarkType(0);
		GameObject obj = (GameObject)Instantiate(m_GameOverPref);
		Util.SetParent(obj,m_goAddEffectObj);
		m_gameoverLogo = obj.GetComponent<GameOverLogo>();
	}

	/// <summary>
	/// Sets timeScale from the skip mode and shows the speed mark for any non-zero mode, plus the
	/// cut mark for 2 or the dash mark for 1.
	/// </summary>
	private void SetSkipMarkType(int iType)
	{
		m_iSkipType = iType;
		m_goSpeedUpMark.SetActive(m_iSkipType != 0);
		Time.timeScale = SPEED_RATES[m_iSkipType];

		m_goCutMark.SetActive(m_iSkipType == 2);
		m_goDashMark.SetActive(m_iSkipType == 1);
	}

	/// <summary>
	/// True when no clear logo exists, so callers do not wait on a logo that was never shown.
	/// </summary>
	public bool IsClearLogoEnded()
	{
		return m_clearLogo == null || m_clearLogo.IsSEEnded();
	}

	public bool IsGameOverLogoEnded()
	{
		return m_gameoverLogo == null || m_gameoverLogo.IsSEEnded();
	}

	public void EndClearLogo()
	{
		m_clearLogo.End();
		m_clearLogo = null;
	}

	/// <summary>
	/// Requires a game-over logo to exist, since End is called on it without a null check.
	/// </summary>
	public void EndGameOverLogo()
	{
		m_gameoverLogo.End();
		m_gameoverLogo = null;
	}
}
