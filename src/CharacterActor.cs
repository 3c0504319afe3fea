/*
 * Drives one player character on the battle screen: it reads stats from Player.instance.characters
 * by id, picks sprite animations through action methods set with ChangeAction or m_funcAction, and
 * runs phase-based battle routines. Each routine is registered in a BattleConductor's
 * m_funcBattleList, is called with that conductor, and removes the entry at index 0 when it ends.
 * AttackBattleFunc rolls and computes damage itself, CounterAttackFunc hits a preset target once,
 * SendActorFunc replays a recorded result from an ActorRecorder, and EventEndAutoHealFunc heals.
 * The routines share m_iPhase, m_fPhaseTimer, m_targetActor, m_iAttackCount and m_iTotalNum.
 * SetCharID must run after Awake, because animation names and the parameter view lookup depend on
 * the name it sets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// キャラクターアニメーションクラス
/// </summary>
public class CharacterActor : BattleActor
{
	/// <summary>
	/// Several suffixes share one sprite set: walk and joy use _IDLE, second attack uses _ATTACK,
	/// and near-down uses _DOWN. IsSettingAnimation compares only the prefix, so it cannot tell
	/// those states apart, and IsIdle is also true during the down animation.
	/// </summary>
	const string			ANIM_SUFFIX_IDLE			= "_IDLE";
	const string			ANIM_SUFFIX_WALK			= "_IDLE";
	const string			ANIM_SUFFIX_ATTACK			= "_ATTACK";
	const string			ANIM_SUFFIX_ATTACK2			= "_ATTACK";
	const string			ANIM_SUFFIX_DAMAGE			= "_DAMAGE";
	const string			ANIM_SUFFIX_DEAD			= "_DOWN";
	const string			ANIM_SUFFIX_JOY				= "_IDLE";
	const string			ANIM_SUFFIX_NEARDOWN		= "_DOWN";

	/// <summary>
	/// Base frame rate given to both the main sprite and the shadow on every SetAnimation call,
	/// unless SetSpeedUp has switched m_iAnimFPS to the fast rate.
	/// </summary>
	const int				ANIM_FPS					= 6;
	/// <summary>
	/// Three times the base rate, which is 18 frames per second with a base of 6.
	/// </summary>
	const int 				ANIM_FPS_HI 				= ANIM_FPS * 3;

	/// <summary>
	/// Length in seconds of one leg of the ping-pong tweens in Blink and Flash. Over the default
	/// 0.4 second flash that is about 13 legs between the two end values.
	/// </summary>
	const float				FLASH_ONCE_TIME				= 0.03f;
    /// <summary>
    /// Default duration for Blink and Flash. FlashAction counts m_fFlashTimer down from this value.
    /// </summary>
    const float FLASH_TIME = 0.4f;

	/// <summary>
	/// Steps of the battle routines, stored as an int in m_iPhase through ChangePhase. Each
	/// routine's switch starts its work in IGNORE. The numeric order is not the order of use:
	/// DRAW_HEAL_NUM is the last value but runs between damage and the final wait.
	/// </summary>
	enum PHASE
	{
		IGNORE = 0,
		DRAW_SKILL_NAME,
		CHECK_TARGET,
		DRAW_DAMAGE_NUM,
		DAMAGE_WAIT,
		DRAW_TOTAL_NUM,
		TOTAL_DAMAGE_WAIT,
		END_ACTION,
		/// <summary>
		/// Used by AttackBattleFunc after the total is shown, by SendActorFunc when a recorded
		/// receiver is on the character side, and by EventEndAutoHealFunc as its only working step.
		/// </summary>
		DRAW_HEAL_NUM,
	};

	//-----------------------------------------------------------------------
	float					m_fMoveTime;
	/// <summary>
	/// Parameter view that ChangeHP updates. InitParameter looks it up by name, or
	/// SetParameterActor assigns it directly.
	/// </summary>
	ParameterActor			m_param;
	/// <summary>
	/// Seconds left in the current Flash. Zero means no flash is running, and FlashAction does
	/// nothing until Flash sets a value.
	/// </summary>
	float					m_fFlashTimer = 0;
	/// <summary>
	/// Heal amount computed by SetSpecialHealFunc from maxHP and a rate. EventEndAutoHealFunc
	/// rounds it to an int when it applies the heal.
	/// </summary>
	float					m_fHealPoint;
	/// <summary>
	/// Frame rate applied by SetAnimation. SetSpeedUp changes it, so every animation started
	/// afterwards uses the new rate.
	/// </summary>
	int						m_iAnimFPS = ANIM_FPS;

	//-----------------------------------------------------------------------
    public Character character
    {
        // Looked up on every access by m_iID, so the stats follow the current player data. m_iID
        // must be set by SetCharID before any stat is read.
        get { return Player.instance.characters[m_iID]; }
    }
	public override int atk
	{
		get{ return character.atk; }
	}

    public override int def
    {
        get { return character.def; }
    }

    public override int fire
    {
        // The elemental stat is multiplied by GetElementsRate and truncated toward zero. With a
        // stat of 45 and rate 1.1, the result 49.5 becomes 49.
        get { return (int)(character.fire * GetElementsRate(Const.MATERIAL_SKILL_TYPE_FIRE)); }
    }

    public override int ice
    {
        get { return (int)(character.ice * GetElementsRate(Const.MATERIAL_SKILL_TYPE_ICE)); }
    }

    public override int light
    {
        get { return (int)(character.light * GetElementsRate(Const.MATERIAL_SKILL_TYPE_LIGHT)); }
    }

    public override int dark
    {
        get { return (int)(character.dark * GetElementsRate(Const.MATERIAL_SKILL_TYPE_DARK)); }
    }

    public override int infect
    {
        // Passed as the third argument of normalDamage when this actor computes physical damage.
        get { return character.infect; }
    }

    public override string actorName
    {
        get
        {
            return character.name;
        }
    }

    public override int maxHP
    {
        // Maximum HP comes from the character data. The current value is kept in m_iNowHP, and
        // ChangeHP clamps it to this maximum.
        get { return character.hp; }
    }

    /// <summary>
    /// The rate does not depend on iType. It is 1.1 only for id 0 with the HIGH_CLASS_TYPEX class
    /// skill and 1 otherwise, so all four elemental stats scale together.
    /// </summary>
    private float GetElementsRate (int iType)
    {
        float fRate = 1f; 

        if (m_iID == 0 && Util.HaveClassSkill(0, Const.CLASS_TYPE.HIGH_CLASS_TYPEX))
        {
            fRate += 0.1f;
        }

        return fRate;
    }

	//-----------------------------------------------------------------------
	void Awake()
	{
        // Each child sprite that has a UISpriteAnimation is sorted by object name. The one named
        // Char0_Sprite becomes the main animation and any other becomes the shadow; if there are
        // several others, the last one found wins.
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        for (int i = 0; sprites.Length > i; ++i)
        {
            UISpriteAnimation anim = sprites[i].gameObject.GetComponent<UISpriteAnimation>();
            if (anim != null)
            {
                if (anim.name == "Char0_Sprite")
                {
                    m_spriteAnim = anim;
                }
                else
                {
                    m_spriteAnimShadow = anim;
                }
            }
        }

	}

	void SetFlashSprite()
	{
	}
	//-----------------------------------------------------------------------
	void Start () 
	{
		// The current position starts at the base position and the idle action begins. The whole
		// object is then faded to alpha 0 almost at once, so the character stays unseen until Show
		// or BeginWalkIn.
		base.Start();

		m_v3NowPosition = m_v3BasePosition;
		BeginIdle();

		Util.UITweenerPreBegin(TweenAlpha.Begin(this.gameObject, 0.0001f, 0));

	}
   
    /// <summary>
    /// Deactivates the main and shadow sprite objects and sets their alpha to 0 with a near-instant
    /// tween. fTime does not affect the result.
    /// </summary>
    public void Hide(float fTime = 0)
    {
        m_spriteAnim.gameObject.SetActive(false);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnim.gameObject, 0.0001f, 0));
        m_spriteAnimShadow.gameObject.SetActive(false);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnimShadow.gameObject, 0.0001f, 0));
    }

    /// <summary>
    /// Reactivates both sprites. The main sprite goes to full alpha and the shadow to 0.5, the same
    /// values BeginWalkIn fades to.
    /// </summary>
    public void Show(float fTime = 0)
    {
        m_spriteAnim.gameObject.SetActive(true);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnim.gameObject, 0.0001f, 1f));
        m_spriteAnimShadow.gameObject.SetActive(true);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnimShadow.gameObject, 0.0001f, 0.5f));
    }
	//-----------------------------------------------------------------------
	public void SetCharID(int id)
	{
        // The name is the prefix of every animation sprite name and the key for the parameter view
        // lookup. For id 2, idle frames use the prefix Char2_IDLE and the view object is Char2_p.
        name = "Char" + id;
		m_iID = id;
        // HP is set to full first so it holds a defined value while InitParameter binds the
        // parameter view. It is then replaced by the stored battle HP and passed through ChangeHP,
        // which clamps it, updates the view and starts the down action at 0.
        m_iNowHP = maxHP;
        InitParameter();
        m_iNowHP = Player.instance.mm_battleCharHP[id];
        ChangeHP(m_iNowHP);

		// Idle starts after HP is set, so IdleAction's near-down and dead checks see the stored
		// battle HP.
		BeginIdle();
        
        SetFlashSprite();

        // The main sprite's depth rises by id + 13, so characters with higher ids draw over lower
        // ones. The shadow is then put 13 below the main sprite. Example: base depth 5, id 1 gives
        // main 19 and shadow 6.
        m_spriteAnim.GetComponent<UISprite>().depth += id + 3 + 10;
        m_spriteAnimShadow.GetComponent<UISprite>().depth = m_spriteAnim.GetComponent<UISprite>().depth - 3 - 10;

        // Both the object and the shadow are made transparent so the character stays hidden until
        // BeginWalkIn or Show brings it in.
        Util.UITweenerPreBegin(TweenAlpha.Begin(this.gameObject, 0.0001f, 0));
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnimShadow.gameObject, 0.0001f, 0));
        int iStageID = Player.instance.getCurrentQuestInv().quest.id;
        // Example of the index: quest id 1 gives 0, quest id 4 gives 3, and ids 0 or 9 clamp to 0
        // and 6.
        iStageID = Mathf.Clamp(iStageID - 1, 0, 6); //ステージシーケンスの都合上、ダメージルーレット時には空番号使用であるため

        float fAngle = DungeonConst.STAGE_SHADOW_ANGLE[iStageID];
        SetShadowAngle(fAngle);
        // Ends with both sprite objects inactive, so BeginWalkIn or Show must run before the
        // character is visible.
        Hide(0);
	}

    /// <summary>
    /// Alternative to InitParameter that only stores the view. It does not call SetBaseParam.
    /// </summary>
    public void SetParameterActor(ParameterActor param)
    {
        m_param = param;
    }

    public void InitParameter()
    {
        // Uses GameObject.Find on the name set by SetCharID, so it must run after that name is
        // set. If no object has that name, Find returns null and the GetComponent call throws.
        m_param = GameObject.Find(this.name + "_p").GetComponent<ParameterActor>();
        m_param.SetBaseParam(this.m_iID, this);
    }

    public bool IsIdle()
    {
        return IsSettingAnimation(ANIM_SUFFIX_IDLE) || IsSettingAnimation(ANIM_SUFFIX_NEARDOWN);
    }

    /// <summary>
    /// Integer form of "HP below 25% of max". With maxHP 200, HP 49 gives 5000 &gt; 4900 (true) and
    /// HP 50 gives 5000 &gt; 5000 (false).
    /// </summary>
    public bool IsHPNearDown()
    {
        return maxHP * 25 > hp * 100;
    }

	//-----------------------------------------------------------------------
	private void IdleAction()
	{
        // The idle animation is set only when its prefix is not already set, because SetAnimation
        // resets the sprite animation and would restart it every call.
        if (!IsSettingAnimation(ANIM_SUFFIX_IDLE))
        {
            SetAnimationIdle();
        }

		// Advances the base blink handling. The return value is not needed here.
		BlinkAction();
        
        //瀕死
        if (IsHPNearDown())
        {
            // The near-down switch comes before the death check, so when HP is 0 the later
            // BeginDead call replaces it.
            m_funcAction = NearDownAction;
        }

        //死亡
        if ( !IsAlive() )
        {
            BeginDead();
        }
	}

	//-----------------------------------------------------------------------
	private void WalkAction()
	{
        // Walk shares the idle prefix, so this only sets the animation when neither walk nor idle
        // is active.
        if (!IsSettingAnimation(ANIM_SUFFIX_IDLE))
        {
            SetAnimationWalk();
        }

		// Random drift along x on each call. The lower bound is fixed at -1.2 and the upper bound
		// is RANDOM_WALK_MAX, so the drift direction depends on that value.
		m_v3NowPosition.x += Random.Range(-1.2f, RANDOM_WALK_MAX );
		
		// Keeps the actor within 25 units of the base position. An offset of 30 along x is pulled
		// back to exactly 25 in the same direction.
		if( Vector3.Distance(m_v3NowPosition, m_v3BasePosition) >= 25f )
		{
			m_v3NowPosition -= m_v3BasePosition;
			m_v3NowPosition = m_v3BasePosition +  m_v3NowPosition.normalized * 25f;
		}
		
		// Bounce height of the sprite: the absolute sine repeats every 0.4 seconds and peaks at 6.
		// At m_fActionTimer 0.2 the sine is 1, so the height is 6.
		float fPosHeight = Mathf.Abs(Mathf.Sin(m_fActionTimer * 2.5f * Mathf.PI ) * 6f);

		// Only the child sprite is lifted. The root object takes the clamped drift position on the
		// line after.
		Vector3 temporaryup = m_spriteAnim.transform.localPosition;
		temporaryup.y = fPosHeight;
		m_spriteAnim.transform.localPosition = temporaryup;

		transform.localPosition = m_v3NowPosition;
	}

    //-----------------------------------------------------------------------
    private void MoveWalkAction()
    {
        // The movement itself comes from the tweens started in BeginWalkIn or BeginWalkOut. This
        // only keeps the walk animation and ends the walk after m_fMoveTime.
        if (!IsSettingAnimation(ANIM_SUFFIX_IDLE))
        {
            SetAnimationWalk();
        }

        if (m_fActionTimer > m_fMoveTime)
        {
            BeginIdle();
        }
    }

	//-----------------------------------------------------------------------
	private void AttackAction()
	{
        // Runs on the first call of an attack. Because the second attack shares the same prefix,
        // an attack started just after the second attack skips this block; BeginAttack starts the
        // forward tween itself, so the lunge still happens.
        if (!IsSettingAnimation(ANIM_SUFFIX_ATTACK))
        {
            Util.UITweenerPreBegin(TweenPosition.Begin(this.gameObject, DungeonConst.BATTLE_ATTACK_MOVE_TIME, m_v3AttackMovePoint));
            SetAnimationAttack();
        }

		// After 1.5 times the move time, the actor tweens back to m_v3NowPosition and returns to
		// idle.
		if( m_fActionTimer > DungeonConst.BATTLE_ATTACK_MOVE_TIME * 1.5f )
		{
			Util.UITweenerPreBegin(TweenPosition.Begin(this.gameObject, DungeonConst.BATTLE_ATTACK_MOVE_TIME, m_v3NowPosition));
			m_funcAction = IdleAction;
		}
	}

	//-----------------------------------------------------------------------
	private void Attack2Action()
	{
        if (!IsSettingAnimation(ANIM_SUFFIX_ATTACK2))
        {
			// The second attack jumps straight to the attack point instead of tweening there.
			transform.localPosition = m_v3AttackMovePoint;
            SetAnimationAttack2();
        }
		// The attack animation does not loop, so when the sprite stops playing the actor snaps
		// back and goes idle.
		if ( ! IsRunningAnimation(ANIM_SUFFIX_ATTACK2) )
		{
			transform.localPosition = m_v3NowPosition;
			BeginIdle();
		}
	}

	//-----------------------------------------------------------------------
	private void DefenseAction()
	{
        // Damage pose started through BeginDamage, which Blink calls after resetting
        // m_fActionTimer. The pose is held for 1.5 times the attack move time, then the actor goes
        // back to idle.
        if (!IsSettingAnimation(ANIM_SUFFIX_DAMAGE))
        {
            SetAnimationDamage();
        }

		if( m_fActionTimer > DungeonConst.BATTLE_ATTACK_MOVE_TIME * 1.5f )
		{
			m_funcAction = IdleAction;
		}
	}

	//-----------------------------------------------------------------------
	private void JoyAction()
	{
        // Joy uses the looping idle-prefix animation and has no exit. The actor stays in joy until
        // another Begin method changes the action.
        if (!IsSettingAnimation(ANIM_SUFFIX_IDLE))
        {
            SetAnimationJoy();
        }
	}

	//-----------------------------------------------------------------------
	private void DeadAction()
    {
        // Nothing else happens while BlinkAction returns true, so the down pose waits for the
        // damage blink to finish.
        if (!BlinkAction())
        {
            // The down animation does not loop. It is set only if it is not already playing, so a
            // finished down pose is not restarted.
            if (!IsRunningAnimation(ANIM_SUFFIX_DEAD))
            {
                SetAnimationDead();
            }
            // Once BlinkAction returns false, the down pose is darkened to a quarter gray and the
            // action is cleared, so this finishes only once.
            float f = 0.25f;
            Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, 0.03f, new Color(f, f, f)));
            ChangeAction(null);
        }
	}

	//-----------------------------------------------------------------------
	private void NearDownAction()
	{
        // Loops the down-prefix animation while HP is below a quarter of max. It returns to
        // IdleAction when healing lifts HP to at least 25%, and the death check last wins when HP
        // reaches 0.
        if (!IsSettingAnimation(ANIM_SUFFIX_NEARDOWN))
        {
            SetAnimationNearDown();
        }
        
        //回復
        BlinkAction();
        
        //復活
        if ( !IsHPNearDown() )
        {
            m_funcAction = IdleAction;
        }

        //死亡
        if (!IsAlive())
        {
            BeginDead();
        }
	}

    //-----------------------------------------------------------------------
    private bool IsSettingAnimation(string strSuffix)
    {
        // Exact string match of the full prefix. For actor Char1, the suffix _DOWN matches only
        // when namePrefix is Char1_DOWN.
        return m_spriteAnim.namePrefix == name + strSuffix;
    }

    //-----------------------------------------------------------------------
    private bool IsRunningAnimation(string strSuffix)
    {
        // True only when that prefix is set and the sprite animation still reports isPlaying. A
        // non-looping animation that has finished returns false.
        if (IsSettingAnimation(strSuffix))
        {
            return m_spriteAnim.isPlaying;
        }
        return false;
    }

	//-----------------------------------------------------------------------
	private void SetAnimation (string strSuffix, bool bLoop)
	{
		// The main sprite and the shadow get the same rate, prefix and loop flag, so their frames
		// stay in step. Reset restarts from the first frame, which is why callers check the
		// current prefix first.
		m_spriteAnim.framesPerSecond = m_iAnimFPS;
		m_spriteAnim.namePrefix = name + strSuffix;
		m_spriteAnim.loop = bLoop;
		m_spriteAnim.Reset();

		m_spriteAnimShadow.framesPerSecond = m_iAnimFPS;
		m_spriteAnimShadow.namePrefix = name + strSuffix;
		m_spriteAnimShadow.loop = bLoop;
		m_spriteAnimShadow.Reset();
	}

	//-----------------------------------------------------------------------
	private void SetAnimationIdle()
	{
		SetAnimation(ANIM_SUFFIX_IDLE, true);
	}

	//-----------------------------------------------------------------------
	private void SetAnimationWalk()
	{
		SetAnimation(ANIM_SUFFIX_WALK, true);
	}

	//-----------------------------------------------------------------------
	private void SetAnimationDead()
	{
		// The down animation plays once. DeadAction then holds the last pose and darkens it.
		SetAnimation(ANIM_SUFFIX_DEAD, false);
	}

	//-----------------------------------------------------------------------
	private void SetAnimationJoy()
	{
		SetAnimation(ANIM_SUFFIX_JOY, true);
	}


	//-----------------------------------------------------------------------
	private void SetAnimationAttack()
	{
		SetAnimation(ANIM_SUFFIX_ATTACK, false);
	}

	//-----------------------------------------------------------------------
	private void SetAnimationAttack2()
	{
		SetAnimation(ANIM_SUFFIX_ATTACK2, false);
	}

	//-----------------------------------------------------------------------
	public void SetAnimationDamage()
	{
		// Public, so other code can show the damage pose without changing the current action.
		SetAnimation(ANIM_SUFFIX_DAMAGE, false);
	}

	//-----------------------------------------------------------------------
	private void SetAnimationNearDown()
	{
		SetAnimation(ANIM_SUFFIX_NEARDOWN, true);
	}

    //-----------------------------------------------------------------------
    public void BeginWalkIn(Vector3 v3StartPoint, float fMoveTime)
    {
        // Show is followed at once by zero-length alpha tweens to 0, so the fade-in below starts
        // from fully transparent.
        Show(0f);

        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnim.gameObject, 0, 0));
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnimShadow.gameObject, 0, 0));

		// The start point and the destination are each jittered by up to 25 along x, so characters
		// do not line up exactly.
		v3StartPoint.x += Random.Range(-25f, 25f);
		transform.localPosition = v3StartPoint;
		// The jittered destination becomes m_v3NowPosition, which the attack routines and
		// WalkAction return to later. Example: base x 100 and jitter 10 give a resting x of 110.
		m_v3NowPosition = m_v3BasePosition;
		m_v3NowPosition.x += Random.Range(-25f, 25f);
		// Linear position tween over fMoveTime, while the main sprite fades to 1 and the shadow to
		// 0.5 over the same time.
		Util.UITweenerPreBegin(TweenPosition.Begin(this.gameObject, fMoveTime, m_v3NowPosition), UITweener.Method.Linear);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnim.gameObject, fMoveTime, 1));
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnimShadow.gameObject, fMoveTime, 0.5f));

		m_fMoveTime = fMoveTime;

		BeginMoveWalk();
	}

	//-----------------------------------------------------------------------
	public void BeginWalkOut(Vector3 v3EndPoint, float fMoveTime)
	{
		// Only the end point is jittered. m_v3NowPosition and alpha are left unchanged.
		v3EndPoint.x += Random.Range(-25f, 25f);
		Util.UITweenerPreBegin(TweenPosition.Begin(this.gameObject, fMoveTime, v3EndPoint), UITweener.Method.Linear);

		m_fMoveTime = fMoveTime;

		BeginMoveWalk();
	}

	//-----------------------------------------------------------------------
    public void BeginMoveWalk()
    {
        // Gray is the resting tint in this class: Flash pulses toward white and FlashAction
        // returns to gray, while DeadAction darkens to 0.25.
        Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, 0.03f, Color.gray));

        ChangeAction(MoveWalkAction);
    }

    //-----------------------------------------------------------------------
    public void BeginWalk()
	{

        // Gray tint before starting the random drift of WalkAction.
        Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, 0.03f, Color.gray));

		ChangeAction(WalkAction);
	}

	//-----------------------------------------------------------------------
	public void BeginIdle()
    {
        // Resets the tint and tweens the child sprite back to local zero in 0.1 seconds, which
        // removes any bounce height left by WalkAction.
        Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, 0.03f, Color.gray));
        Util.UITweenerPreBegin(TweenPosition.Begin(m_spriteAnim.gameObject, 0.1f, Vector3.zero));

		ChangeAction(IdleAction);
	}

    public void BeginNearDown()
    {
        ChangeAction(NearDownAction);
    }

	//-----------------------------------------------------------------------
	public void BeginAttack()
	{
		// The lunge target is the current resting position plus the base class's defaultAttackMove
		// offset.
		BeginAttack(m_v3NowPosition + defaultAttackMove);
	}

	//-----------------------------------------------------------------------
	public override void BeginAttack( Vector3 v3MovePoint )
	{
		// The attack point is stored before the action changes, because AttackAction reads it when
		// it starts.
		m_v3AttackMovePoint = v3MovePoint;

		ChangeAction(AttackAction);
        Util.UITweenerPreBegin(TweenPosition.Begin(this.gameObject, DungeonConst.BATTLE_ATTACK_MOVE_TIME, m_v3AttackMovePoint));
	}

	//-----------------------------------------------------------------------
	public void BeginAttack2()
	{
		// The second attack reuses m_v3AttackMovePoint from the last BeginAttack call.
		ChangeAction(Attack2Action);
	}

	//-----------------------------------------------------------------------
	public void BeginDead()
	{
		// DeadAction waits for the blink and then darkens and clears the action, so this leaves no
		// action running.
		ChangeAction(DeadAction);
	}

	//-----------------------------------------------------------------------
	public void BeginJoy()
	{
		ChangeAction(JoyAction);
	}
	
	//-----------------------------------------------------------------------
	public void BeginDamage()
	{
		// Damage reaction uses DefenseAction, which plays the damage animation and then returns to
		// idle.
		ChangeAction(DefenseAction);
	}

	//-----------------------------------------------------------------------
	/**
	 * 初期位置に戻す
	 */
	public void ReturnBasePosition()
	{
		// Snaps the object to the base position but does not change m_v3NowPosition, so the next
		// return after an attack goes to the jittered position.
		transform.localPosition = m_v3BasePosition;
	}

	//-------------------------------
	/// HP調整
	protected override void ChangeHP(int iNum)
	{

		// Clamps HP to 0..maxHP. With maxHP 120, a value of 150 becomes 120, and -5 becomes 0 and
		// starts the down action.
		m_iNowHP = iNum;
		
		if( 0 >= m_iNowHP )
		{
			m_iNowHP = 0;
		}
		if( maxHP <= m_iNowHP )
		{
			m_iNowHP = maxHP;
		}

		//死亡
		if( m_iNowHP == 0 )
		{
			// Every call that leaves HP at 0 calls BeginDead again, which restarts DeadAction.
			BeginDead();
		}
        // This is Unity's object test, which is false before InitParameter assigns the view and
        // after the view is destroyed.
        if (m_param)
        {
            // The near-down flag is computed after clamping, so the view gets the same HP that
            // IsHPNearDown uses.
            m_param.SetHP(m_iNowHP, IsHPNearDown());
        }
	}

    //-------------------------------
    public override void SetAttackFunc(BattleConductor conductor, DungeonBattleManager.ActorRecorder actorRecorder)
    {
        // Replay mode: SendActorFunc will read targets and damage from this recorder instead of
        // rolling. The flags are taken from the recorded battleInfo rather than rolled here.
        m_actorRecorder = actorRecorder;
        conductor.m_funcBattleList.Add(SendActorFunc);

        // A recorded double attack gives two hits and otherwise one.
        m_iAttackCountMax = actorRecorder.battleInfo.m_bDoubleAttack ? 2 : 1;
        m_bDrainAttack = actorRecorder.battleInfo.m_bDrainAttack;
        m_bPlusDamage = actorRecorder.battleInfo.m_bPlusDamage;
    }

    public override void SetAttackFunc(BattleConductor conductor)
    {
        // Live mode: skills are rolled once here, when the routine is registered, not when it
        // runs. Each of the two plus-damage slots is rolled on its own, so only one hit of a
        // double attack may get it.
        conductor.m_funcBattleList.Add(AttackBattleFunc);
        m_bFastAttack = false;

        m_iAttackCountMax = IsDoubleAttack() ? 2 : 1;
        m_bDrainAttack = IsDrainAttack();
        m_bPlusDamage[0] = IsPlusDamage();
		m_bPlusDamage[1] = IsPlusDamage();
    }

    /// <summary>
    /// Clears every skill flag to a single plain hit. Counter and heal routines call it so that
    /// flags from an earlier attack do not carry over.
    /// </summary>
    private void ResetSkill()
    {
        m_iAttackCountMax = 1;
        m_bDrainAttack = false;
        m_bFastAttack = false;
        m_bHealAction = false;
        m_bPlusDamage[0] = false;
		m_bPlusDamage[1] = false;
    }

    /// <summary>
    /// The target is added before the routine is queued, because CounterAttackFunc does not search
    /// for one. With a null target its CHECK_TARGET step goes straight to END_ACTION.
    /// </summary>
    public void SetCounterAttackFunc(BattleConductor conductor, BattleActor target)
    {
        if(target != null)
        {
            AddTarget(target);
        }
        ResetSkill();
        conductor.m_funcBattleList.Add(CounterAttackFunc);
    }

    /// <summary>
    /// The rate starts at 1, adds the HP state skill power as a percentage, and is then scaled to
    /// just under a tenth. Power 20 gives 1.2, about 0.12 after scaling, so a maxHP of 500 heals 60
    /// after rounding.
    /// </summary>
    public void SetEventEndAutoHealFunc(BattleConductor conductor)
    {
        float fRate = 1f;
        if (Util.HaveStateSkill(character, Const.EQUIP_EX_STATE_HP))
        {
            fRate += Util.GetStateSkillPow(character, Const.EQUIP_EX_STATE_HP) * 0.01f;
        }
        fRate *= 0.099999994f;
        SetSpecialHealFunc(conductor, fRate);
    }

    /// <summary>
    /// The heal amount is fixed here from the current maxHP. It is not recomputed when the routine
    /// runs.
    /// </summary>
    public void SetSpecialHealFunc(BattleConductor conductor, float fHealRate)
    {
        m_fHealPoint = maxHP * fHealRate;
        ResetSkill();

        // With an empty list the heal becomes its own entry. Otherwise it is combined into the
        // first delegate with +=, so it runs in the same calls as the routine at the front and
        // goes away with that entry when RemoveAt(0) runs.
        if (conductor.m_funcBattleList.Count == 0)
        {
            conductor.m_funcBattleList.Add(EventEndAutoHealFunc);
        }
        else
        {
            conductor.m_funcBattleList[0] += EventEndAutoHealFunc;
        }
    }

    public override void Blink(float fTime = FLASH_TIME)
    {
        // Sets the base blink timer, snaps alpha to 0 and then ping-pongs it to 1 every
        // FLASH_ONCE_TIME. It also resets m_fActionTimer and enters the damage action, so the pose
        // timing starts from this hit.
        m_fBlinkTimer = fTime;
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnim.gameObject, 0f, 0f));
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteAnim.gameObject, FLASH_ONCE_TIME, 1f), UITweener.Style.PingPong);
        m_fActionTimer = 0;
        BeginDamage();
    }

    public void Flash(float fTime = FLASH_TIME)
    {
        // Logs each call, snaps the tint to gray and then ping-pongs between gray and white.
        // FlashAction ends the pulse when m_fFlashTimer runs out.
        Debug.Log("Flash");
        m_fFlashTimer = fTime;
        Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, 0f, Color.gray));
        Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, FLASH_ONCE_TIME, Color.white), UITweener.Style.PingPong);
    }

    private void FlashAction()
    {
        // Counts the flash down by frame time. When it goes below zero, the tint is set back to
        // gray and the timer to 0. At 60 frames per second the default 0.4 seconds lasts about 24
        // frames.
        if (m_fFlashTimer != 0)
        {
            m_fFlashTimer -= Time.deltaTime;
            if (m_fFlashTimer < 0)
            {
                Util.UITweenerPreBegin(TweenColor.Begin(m_spriteAnim.gameObject, 0.00001f, Color.gray));
                m_fFlashTimer = 0;
            }
        }
    }

    //-------------------------------
    // スキル継承等のスキル成長処理
    public int HaveCelisSkillUpSkill()
    {
        // Returns 20 only for id 1 with the HIGH_CLASS_TYPEY class skill, and 0 otherwise. The
        // skill checks below add it to their probability.
        int iAddProbability = 0;
        if (m_iID == 1 && Util.HaveClassSkill(1, Const.CLASS_TYPE.HIGH_CLASS_TYPEY))
        {
            iAddProbability = 20;
        }

        return iAddProbability;
    }

    //-------------------------------
    // 値取得処理
    public bool IsDoubleAttack(int iFloor = 0, int iTurn = 0, int iOrder = 0)
    {
        bool bProb = false;
        
        // The skill's own power decides whether it can trigger at all. Bonuses are added only when
        // that power is nonzero, so they never grant the skill alone. Example: power 30, rate
        // bonus 5 and the extra 20 give 55 for CheckProbabilityHit.
        int iPr = Util.GetStateSkillPow(character, DungeonConst.SKILL_DOUBLE_ATTACK_STATE);

        //空でなければ
        if (iPr != 0)
        {
            iPr += Util.GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
            iPr += HaveCelisSkillUpSkill();
            bProb = Util.CheckProbabilityHit(iPr);
        }

        return bProb;
    }

    public bool IsDefenser(int iFloor = 0, int iTurn = 0, int iOrder = 0)
    {
        bool bProb = false; 

        // Same rule as IsDoubleAttack, using the defender state skill power.
        int iPr = Util.GetStateSkillPow(character, DungeonConst.SKILL_DEFENSER_STATE);

        //空でなければ
        if (iPr != 0)
        {
            iPr += Util.GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
            iPr += HaveCelisSkillUpSkill();
            bProb = Util.CheckProbabilityHit(iPr);
        }

        return bProb;
    }

    public bool IsPlusDamage(int iFloor = 0, int iTurn = 0, int iOrder = 0)
    {
        bool bProb = false;

        // Same rule, but the base power comes from an element skill instead of a state skill.
        int iPr = Util.GetElementSkillPow(character, DungeonConst.SKILL_PLUS_DAMAGE_ELEMENT);

        //空でなければ
        if (iPr != 0)
        {
            iPr += Util.GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
            iPr += HaveCelisSkillUpSkill();
            bProb = Util.CheckProbabilityHit(iPr);
        }

        return bProb;
    }

    public bool IsCounterAttack(int iFloor = 0, int iTurn = 0, int iOrder = 0)
    {
        bool bProb = false;

        // Same rule, using the counter-attack element skill power.
        int iPr = Util.GetElementSkillPow(character, DungeonConst.SKILL_COUNTER_ATTACK_ELEMENT);

        //空でなければ
        if (iPr != 0)
        {
            iPr += Util.GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
            iPr += HaveCelisSkillUpSkill();
            bProb = Util.CheckProbabilityHit(iPr);
        }

        return bProb;
    }

    public bool IsDrainAttack(int iFloor = 0, int iTurn = 0, int iOrder = 0)
    {
        bool bProb = false;

        // No roll: any nonzero drain power always triggers.
        int iPr = Util.GetElementSkillPow(character, DungeonConst.SKILL_DRAIN_ATTACK_ELEMENT);

        //空でなければ
        if (iPr != 0)
        {
            bProb = true;
        }

        return bProb;
    }
    

    //-------------------------------

	//--------------------------------

	void ChangePhase(PHASE phase)
    {
        // Typed wrapper over the base class's int-based ChangePhase.
        ChangePhase((int)phase);
    }

    private void AttackBattleFunc(BattleConductor conductor)
    {
        // A dead actor removes its own entry at once, so the conductor moves on without an attack.
        if (!IsAlive())
        {
            conductor.m_funcBattleList.RemoveAt(0);
            return;
        }
        // Time is added before the switch, so every wait check in a phase sees this frame's time.
        m_fPhaseTimer += Time.deltaTime;
        switch ((PHASE)m_iPhase)
        {
            case PHASE.IGNORE:
                {
                    string strName;
					// Names are queued in order: the double-attack name when there is more than
					// one hit, then per hit slot the plus-damage name and the drain name. Drain is
					// listed once per hit. Example: two hits with plus damage only in slot 1 and
					// no drain give the double-attack name and one plus-damage name.
					if (m_iAttackCountMax != 1)
					{
						int iType = Const.EQUIP_EX_STATE_ATK;
						int iLv = Util.GetStateSkillLv(character, iType);
						strName = Const.EQUIP_EX_STATE_SKILL_NAME[iType, iLv];
						SetSkillNameDraw(conductor, strName, isCharacterActor);
					}

                    for (int i = 0; i < m_iAttackCountMax; ++i)
						{
                        if (m_bPlusDamage[i])
                        {
                            int iType = Const.EQUIP_EX_ELEMENT_FIRE;
                            int iLv = Util.GetElementSkillLv(character, iType);
                            strName = Const.EQUIP_EX_ELEMENT_SKILL_NAME[iType, iLv];
                            SetSkillNameDraw(conductor, strName, isCharacterActor);
                        }

                        if (m_bDrainAttack)
                        {
                            int iType = Const.EQUIP_EX_ELEMENT_DARK;
                            int iLv = Util.GetElementSkillLv(character, iType);
                            strName = Const.EQUIP_EX_ELEMENT_SKILL_NAME[iType, iLv];
                            SetSkillNameDraw(conductor, strName, isCharacterActor);
                        }
                    }
					
                    //スキルが発動していないとき
					if (!m_bPlusDamage[0] && !m_bDrainAttack && m_iAttackCountMax == 1)
                    {
                        strName = "Attack";
                        SetSkillNameDraw(conductor, strName, isCharacterActor);
                    }

                    ChangePhase(PHASE.DRAW_SKILL_NAME);
                }
                break;
            case PHASE.DRAW_SKILL_NAME:
                {
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        ChangePhase(PHASE.CHECK_TARGET);
                    }
                }
                break;
            case PHASE.CHECK_TARGET:
                {
                    // Targets are rebuilt on each hit, so each hit of a double attack may strike a
                    // different enemy.
                    m_targetActor.Clear();
                    List<int> useIDList = new List<int>();
                    //使用可能な敵を探す
                    for (int i = 0; i < conductor.GetEnemyCount(); ++i)
                    {
                        if (conductor.GetEnemy(i).IsAlive())
                        {
                            useIDList.Add(i);
                        }
                    }
                    if (useIDList.Count != 0)
                    {
                        // For id 1 with ELEMENTARY_CLASS, the living enemy with the lowest
                        // gaugeRate is chosen; an entry of 0 counts as no enemy. Example: rates
                        // 0.8, 0.3 and 0.5 choose index 1. On a tie the lower index wins, so 0.5,
                        // 0.5 and 0.7 choose 0.
                        if (m_iID == 1 && Util.HaveClassSkill(1, Const.CLASS_TYPE.ELEMENTARY_CLASS)) //スカーレット特殊効果
                        {
                            float[] fHps = new float[3];//敵の残りHP
                            for (int i = 0; i < conductor.GetEnemyCount(); ++i)
                            {
                                if (conductor.GetEnemy(i).IsAlive())
                                {
                                    fHps[i] = conductor.GetEnemy(i).gaugeRate;
                                }
                            }
                            int iTarget;
                            if (fHps[0] != 0)
                            {
                                iTarget = 0;
                                if (fHps[1] != 0 && fHps[2] != 0)
                                {
                                    if (fHps[0] > fHps[1])
                                    {
                                        if (fHps[1] > fHps[2])
                                        {
                                            iTarget = 2;
                                        }
                                        else
                                        {
                                            iTarget = 1;
                                        }
                                    }
                                    else if (fHps[0] > fHps[2])
                                    {
                                        iTarget = 2;
                                    }
                                    else
                                    {
                                        iTarget = 0;
                                    }
                                }
                                else if (fHps[1] != 0)
                                {
                                    if (fHps[0] > fHps[1])
                                    {
                                        iTarget = 1;
                                    }
                                }
                                else if (fHps[2] != 0)
                                {
                                    if (fHps[0] > fHps[2])
                                    {
                                        iTarget = 2;
                                    }
                                }
                            }
                            else if (fHps[1] != 0)
                            {
                                iTarget = 1;
                                if (fHps[2] != 0)
                                {
                                    if (fHps[1] > fHps[2])
                                    {
                                        iTarget = 2;
                                    }
                                }
                            }
                            else if (fHps[2] != 0)
                            {
                                iTarget = 2;
                            }
                            else
                            {
                                iTarget = 0;
                            }
                            AddTarget(conductor.GetEnemy(iTarget));
                        }
                        else
                        {
                            // Random.Range with ints excludes the upper bound, so each living
                            // enemy is equally likely.
                            AddTarget(conductor.GetEnemy(useIDList[Random.Range(0, useIDList.Count)]));
                        }
                    }

                    //攻撃を行うキャラを見つけたとき
                    if (m_targetActor.Count != 0)
                    {
                        Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
                        float fDefX = m_targetActor[0].transform.position.x / tUIRoot.localScale.x;
                        float fDefY = m_targetActor[0].transform.position.y / tUIRoot.localScale.y + 80;
                        Vector3 v3EffectPos = m_targetActor[0].GetEffectPos();
                        conductor.BeginTargetEffect(v3EffectPos.x,v3EffectPos.y);
                        ChangePhase(PHASE.DRAW_DAMAGE_NUM);
                    }
                    else
                    {
                        ChangePhase(PHASE.END_ACTION);
                    }
                }
                break;
            case PHASE.DRAW_DAMAGE_NUM:
                {
                    //ここでエフェクトとかを出しつつ
                    //ダメージ計算しつつ
                    //少し待ってから
                    //SOマッジックナンバー
                    if (m_fPhaseTimer < 0.5f)
                        break;
                    // Starts the lunge toward the current position plus defaultAttackMove after
                    // the 0.5 second wait.
                    BeginAttack();

                    //属性番号 0:物理 1:火属性攻撃力 2:氷属性攻撃力 3:光属性攻撃力 4:闇属性攻撃力
                    int[] al = new int[5];

                    //元素番号
                    int[] elements = new int[] { 0, 1, 2, 3, 4 };

					// Read from this hit's slot. Only this copy is cleared inside the loop, so
					// m_bPlusDamage keeps its value.
					bool isPlusDamageFlag = m_bPlusDamage[m_iAttackCount];

                    // The multipliers below apply in order, each truncating to int. Example for id
                    // 2 with the INTERMEDIATE_CLASS_TYPEA tier at 30% HP: physical 100 becomes
                    // 115, and a successful 20% roll for HIGH_CLASS_TYPEX then makes it 230.
                    for (int i = 0; i < m_targetActor.Count; ++i) //攻撃回数
                    {

                        al[0] = BattleManager.instance.normalDamage(atk, m_targetActor[i].def, infect);
                        al[1] = BattleManager.instance.elementDamage(atk, fire, m_targetActor[i].fire);
                        al[2] = BattleManager.instance.elementDamage(atk, ice, m_targetActor[i].ice);
                        al[3] = BattleManager.instance.elementDamage(atk, light, m_targetActor[i].light);
                        al[4] = BattleManager.instance.elementDamage(atk, dark, m_targetActor[i].dark);

                        //スキル影響
                        //クレア中級A
                        if (m_iID == 0 && Util.HaveClassSkill(0, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA))
                        {
                            // Only the four elemental components (indexes 1 to 4) get the 1.1
                            // factor, so 45 becomes 49.
                            for (int j = 1; j < 5; ++j)
                            {
                                al[j] = (int)(al[j] * 1.1f);
                            } 
                        }
                        //スカーレット上級X
                        if (m_iID == 1 && Util.HaveClassSkill(1, Const.CLASS_TYPE.HIGH_CLASS_TYPEX))
                        {
                            // Only the physical component gets the 1.3 factor, so 50 becomes 65.
                            al[0] = (int)(al[0] * 1.3f);
                        }
                        //マリア
                        if (m_iID == 2 && Util.HaveClassSkill(2, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA))
                        {
                            //最大HP - 現在HPが割合HP
                            //割合HPによって、ダメージ計算時に倍増値が変わる
                            float[] fRates = new float[] { 1, 1.15f, 1.3f };
                            int iRateNum = 0;
                            // The tier depends on remaining HP over maxHP. A ratio of at most 1%
                            // uses 1.3, at most 50% uses 1.15, and anything above uses 1. Example:
                            // 30 of 100 is 30, so 1.15 applies.
                            float fRate = ((float)m_iNowHP / (float)maxHP);
                            if (fRate * 100 <= 1.0f)
                            {
                                iRateNum = 2;
                            }
                            else if (fRate * 100 <= 50.0f)
                            {
                                iRateNum = 1;
                            }
                            else
                            {
                                iRateNum = 0;
                            }
                            for (int j = 0; j < 5; ++j)
                            {
                                al[j] = (int)(al[j] * fRates[iRateNum]);
                            }
                        }
                        //マリア上級 X
                        if (m_iID == 2 && Util.HaveClassSkill(2, Const.CLASS_TYPE.HIGH_CLASS_TYPEX) && Util.CheckProbabilityHit(20))
                        {
                            for (int j = 0; j < 5; ++j)
                            {
                                al[j] = (int)(al[j] * 2.0f);
                            }
                        }

                        Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
						
						float fDefX = m_targetActor[i].transform.position.x / tUIRoot.localScale.x;
                        // The screen position is divided by the UI root scale to get UI
                        // coordinates. Each hit raises the numbers by 20 more: the first hit is 30
                        // above the target and the second 50.
                        float fDefY = m_targetActor[i].transform.position.y / tUIRoot.localScale.y + 30 + m_iAttackCount * 20;
                        conductor.textMan.DrawDamage(al, elements, fDefX, fDefY, DamageNumAction.BOUND_DUR.RIGHT, 0, isPlusDamageFlag);

                        //エフェクト生成要求
                        int attackeffectcounter = 0;
                        // Only positive components spawn an effect, each 0.25 seconds after the
                        // previous one. The component equal to the largest value is flagged, and
                        // all are flagged on a tie. Damage and the total are applied for every
                        // component, including zeros.
                        for (int j = 0; j < elements.Length; ++j)
                        {
							if (al[j] > 0)
							{
								Vector3 effectpos = m_targetActor[i].GetEffectPos();
								conductor.BeginAttackEffect(effectpos.x,effectpos.y, (AttackEffect.ELEMENT)elements[j], attackeffectcounter * 0.25f + 0.01f, al[j] == Mathf.Max(al));
								attackeffectcounter++;
							}
                            m_targetActor[i].DamageHP(al[j]);
                            m_iTotalNum += al[j];

							// When plus damage is active, j steps back once so the physical
							// component is applied, added to the total and given an effect a
							// second time. Physical 40 then adds 80. The copy is cleared on first
							// use, so only the first target gets the repeat.
							if (isPlusDamageFlag && j == 0) //プラスダメージはカウントが増えないので・・・
							{
								isPlusDamageFlag = false;
								--j;
							}
                        }
                        // The target blinks after all damage is applied, which also puts it into
                        // its damage action.
                        m_targetActor[i].Blink(DungeonConst.BATTLE_BLINK_TIME);
                    }

                    // The hit counter moves on here. DAMAGE_WAIT compares it with
                    // m_iAttackCountMax to choose between another hit and the totals.
                    ++m_iAttackCount;
                    ChangePhase(PHASE.DAMAGE_WAIT);
                }
                break;
            case PHASE.DRAW_HEAL_NUM:
                {
                    // Drain heals maxHP times the dark element power as a percentage, rounded. id
                    // 1 with INTERMEDIATE_CLASS_TYPEB adds 10% of maxHP when the first target is
                    // dead. Example: maxHP 300 and power 15 give 45, plus 30 gives 75.
                    int iHeal = 0;
                    if (m_bDrainAttack)
                    {
                        iHeal += Mathf.RoundToInt(maxHP * Util.GetElementSkillPow(character, Const.EQUIP_EX_ELEMENT_DARK) * 0.01f);
                    }

                    if (m_iID == 1 && Util.HaveClassSkill(1, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB) && !m_targetActor[0].IsAlive())
                    {
                        iHeal += Mathf.RoundToInt(maxHP * 0.1f);
                    }

                    Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
					
					// The heal number is placed over this actor, raised by the same per-hit offset
					// as the damage numbers.
					float fDefX = transform.position.x / tUIRoot.localScale.x;
                    float fDefY = transform.position.y / tUIRoot.localScale.y + 30 + m_iAttackCount * 20;

					conductor.BeginHealEffect(GetActorSprite(), fDefX, fDefY);
                    conductor.textMan.DrawHealing(iHeal, fDefX, fDefY, DamageNumAction.BOUND_DUR.LEFT);

                    HealHP(iHeal);
                    ChangePhase(PHASE.TOTAL_DAMAGE_WAIT);
                }
                break;
            case PHASE.DAMAGE_WAIT:
                {
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        // Snaps back to the resting position before the next hit or the totals,
                        // regardless of the tween state.
                        transform.localPosition = m_v3NowPosition;


                        if (m_iAttackCount >= m_iAttackCountMax)
                        {
                            ChangePhase(PHASE.DRAW_TOTAL_NUM);
                        }
                        else
                        {
                            ChangePhase(PHASE.CHECK_TARGET);

                        }
                    }
                }
                break;
            case PHASE.DRAW_TOTAL_NUM:
                {
                    // m_targetActor has an entry here because this phase is only reached from
                    // DAMAGE_WAIT after a hit that found a target. Either heal condition leads to
                    // DRAW_HEAL_NUM, which checks both again.
                    conductor.textMan.DrawTotalDamage(m_iTotalNum, isCharacterActor);
                    if (m_iID == 1 && Util.HaveClassSkill(1, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB) && !m_targetActor[0].IsAlive())
                    {
                        ChangePhase(PHASE.DRAW_HEAL_NUM);
                    }
                    else if (m_bDrainAttack) //ヴァンパイアタッチ
                    {
                        ChangePhase(PHASE.DRAW_HEAL_NUM);
                    }
                    else
                    {
                        ChangePhase(PHASE.TOTAL_DAMAGE_WAIT);
                    }
                }
                break;
            case PHASE.TOTAL_DAMAGE_WAIT:
                {
                    // Holds the total on screen for DRAW_TOTAL_NUM_TIME before ending.
                    if (m_fPhaseTimer > DRAW_TOTAL_NUM_TIME)
                    {
                        ChangePhase(PHASE.END_ACTION);
                    }
                }
                break;
            case PHASE.END_ACTION:
                {
                    if (m_fPhaseTimer > ACTION_END_WAIT_TIME)
                    {
                        // Resets the state shared between routines, then removes this entry so the
                        // conductor's next routine becomes the first.
                        m_targetActor.Clear();
                        BeginIdle();
                        m_iTotalNum = 0;
                        m_iAttackCount = 0;
                        transform.localPosition = m_v3NowPosition;
                        conductor.m_funcBattleList.RemoveAt(0);
                    }
                }
                break;
        }
    }

    /// カウンター行動処理
    private void CounterAttackFunc(BattleConductor conductor)
    {
        // Single-hit version of the attack routine against a target set beforehand. It shows the
        // ice element skill name and uses no plus-damage or drain handling.
        if (!IsAlive())
        {
            conductor.m_funcBattleList.RemoveAt(0);
            return;
        }
        m_fPhaseTimer += Time.deltaTime;
        switch ((PHASE)m_iPhase)
        {
            case PHASE.IGNORE:
                {
                    string strName = Util.GetElementSkillName(character, Const.EQUIP_EX_ELEMENT_ICE);
                    SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                    ChangePhase(PHASE.DRAW_SKILL_NAME);
                }
                break;
            case PHASE.DRAW_SKILL_NAME:
                {
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        ChangePhase(PHASE.CHECK_TARGET);
                    }
                }
                break;
            case PHASE.CHECK_TARGET:
                {

                    //攻撃を行うキャラを見つけたとき
                    if (m_targetActor.Count != 0)
                    {
                        Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
                        float fDefX = m_targetActor[0].transform.position.x / tUIRoot.localScale.x;
                        float fDefY = m_targetActor[0].transform.position.y / tUIRoot.localScale.y + 80;
                        Vector3 v3EffectPos = m_targetActor[0].GetEffectPos();
                        conductor.BeginTargetEffect(v3EffectPos.x,v3EffectPos.y);
                        ChangePhase(PHASE.DRAW_DAMAGE_NUM);
                        ChangePhase(PHASE.DRAW_DAMAGE_NUM);

                    }
                    else
                    {
                        ChangePhase(PHASE.END_ACTION);
                    }
                }
                break;
            case PHASE.DRAW_DAMAGE_NUM:
                {

                    //ここでエフェクトとかを出しつつ
                    //ダメージ計算しつつ
                    //少し待ってから
                    //SOマッジックナンバー
                    if (m_fPhaseTimer < 0.5f)
                        break;

                    BeginAttack();

                    //属性番号 0:物理 1:火属性攻撃力 2:氷属性攻撃力 3:光属性攻撃力 4:闇属性攻撃力
                    int[] al = new int[5];

                    //元素番号
                    int[] elements = new int[] { 0, 1, 2, 3, 4 };

                    // Same multiplier chain as AttackBattleFunc. A change to damage rules has to
                    // be made in both places.
                    for (int i = 0; i < m_targetActor.Count; ++i) //攻撃回数
                    {
                        al[0] = BattleManager.instance.normalDamage(atk, m_targetActor[i].def, infect);
                        al[1] = BattleManager.instance.elementDamage(atk, fire, m_targetActor[i].fire);
                        al[2] = BattleManager.instance.elementDamage(atk, ice, m_targetActor[i].ice);
                        al[3] = BattleManager.instance.elementDamage(atk, light, m_targetActor[i].light);
                        al[4] = BattleManager.instance.elementDamage(atk, dark, m_targetActor[i].dark);

                        //スキル影響
                        //クレア中級A
                        if (m_iID == 0 && Util.HaveClassSkill(0, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA))
                        {
                            for (int j = 1; j < 5; ++j)
                            {
                                al[j] = (int)(al[j] * 1.1f);
                            }
                        }
                        //スカーレット上級X
                        if (m_iID == 1 && Util.HaveClassSkill(1, Const.CLASS_TYPE.HIGH_CLASS_TYPEX))
                        {
                            al[0] = (int)(al[0] * 1.3f);
                        }
                        //マリア
                        if (m_iID == 2 && Util.HaveClassSkill(2, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA))
                        {
                            //最大HP - 現在HPが割合HP
                            //割合HPによって、ダメージ計算時に倍増値が変わる
                            float[] fRates = new float[] { 1, 1.15f, 1.3f };
                            int iRateNum = 0;
                            float fRate = ((float)m_iNowHP / (float)maxHP);
                            if (fRate * 100 <= 1.0f)
                            {
                                iRateNum = 2;
                            }
                            else if (fRate * 100 <= 50.0f)
                            {
                                iRateNum = 1;
                            }
                            else
                            {
                                iRateNum = 0;
                            }
                            for (int j = 0; j < 5; ++j)
                            {
                                al[j] = (int)(al[j] * fRates[iRateNum]);
                            }
                        }
                        //マリア上級 X
                        if (m_iID == 2 && Util.HaveClassSkill(2, Const.CLASS_TYPE.HIGH_CLASS_TYPEX) && Util.CheckProbabilityHit(20))
                        {
                            for (int j = 0; j < 5; ++j)
                            {
                                al[j] = (int)(al[j] * 2.0f);
                            }
                        }

                        Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
						
						float fDefX = m_targetActor[i].transform.position.x / tUIRoot.localScale.x;
                        float fDefY = m_targetActor[i].transform.position.y / tUIRoot.localScale.y + 30 + m_iAttackCount * 20;
                        conductor.textMan.DrawDamage(al, elements, fDefX, fDefY, DamageNumAction.BOUND_DUR.RIGHT);

                        //エフェクト生成要求
                        int attackeffectcounter = 0;
                        for (int j = 0; j < elements.Length; ++j)
                        {
							if (al[j] > 0)
							{
								Vector3 effectpos = m_targetActor[i].GetEffectPos();
								conductor.BeginAttackEffect(effectpos.x,effectpos.y, (AttackEffect.ELEMENT)elements[j], attackeffectcounter * 0.25f + 0.01f, al[j] == Mathf.Max(al));
								attackeffectcounter++;
							}
                        }
                        // Here the target blinks before its damage is applied, the reverse of the
                        // order in AttackBattleFunc.
                        m_targetActor[i].Blink(DungeonConst.BATTLE_BLINK_TIME);
                        for (int j = 0; j < al.Length; ++j)
                        {
                            m_targetActor[i].DamageHP(al[j]);
                            m_iTotalNum += al[j];
                        }
                    }

                    ++m_iAttackCount;
                    ChangePhase(PHASE.DAMAGE_WAIT);
                }
                break;
            case PHASE.DAMAGE_WAIT:
                {
                    // A counter always makes one hit, so after the wait it goes straight to the
                    // totals.
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        transform.localPosition = m_v3NowPosition;
                        ChangePhase(PHASE.DRAW_TOTAL_NUM);

                    }
                }
                break;
            case PHASE.DRAW_TOTAL_NUM:
                {
                    conductor.textMan.DrawTotalDamage(m_iTotalNum, isCharacterActor);
                    ChangePhase(PHASE.TOTAL_DAMAGE_WAIT);
                }
                break;
            case PHASE.TOTAL_DAMAGE_WAIT:
                {
                    if (m_fPhaseTimer > DRAW_TOTAL_NUM_TIME)
                    {
                        ChangePhase(PHASE.END_ACTION);
                    }
                }
                break;
            case PHASE.END_ACTION:
                {
                    // Same cleanup as AttackBattleFunc, ending with removal of this routine's
                    // entry.
                    if (m_fPhaseTimer > ACTION_END_WAIT_TIME)
                    {
                        m_targetActor.Clear();
                        BeginIdle();
                        m_iTotalNum = 0;
                        m_iAttackCount = 0;
                        transform.localPosition = m_v3NowPosition;
                        conductor.m_funcBattleList.RemoveAt(0);
                    }
                }
                break;
        }
    }
    
    //-------------------------------
    private void EventEndAutoHealFunc(BattleConductor conductor)
    {
        // No alive check: the heal runs even for a downed actor. The steps are IGNORE, then
        // DRAW_HEAL_NUM, then END_ACTION.
        m_fPhaseTimer += Time.deltaTime;
        switch ((PHASE)m_iPhase)
        {
            case PHASE.IGNORE:
                {
                    ChangePhase(PHASE.DRAW_HEAL_NUM);
                }
                break;
            case PHASE.DRAW_HEAL_NUM:
                {
                    // The heal goes to the base class's characterActor, and the effect and number
                    // are placed over that actor.
                    CharacterActor actor = characterActor;
                    int iHeal = Mathf.RoundToInt(m_fHealPoint);
                    Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
					
					float fDefX = actor.transform.position.x / tUIRoot.localScale.x;
                    float fDefY = actor.transform.position.y / tUIRoot.localScale.y + 30 + m_iAttackCount * 20;
                    conductor.BeginHealEffect(actor.GetActorSprite(), fDefX, fDefY, false);
                    conductor.textMan.DrawHealing(iHeal, fDefX, fDefY,DamageNumAction.BOUND_DUR.LEFT);

                    actor.HealHP(iHeal);
                    // Skips the total phases and waits only ACTION_END_WAIT_TIME before cleaning
                    // up.
                    ChangePhase(PHASE.END_ACTION);
                }
                break;
            case PHASE.END_ACTION:
                {
                    if (m_fPhaseTimer > ACTION_END_WAIT_TIME)
                    {
                        m_targetActor.Clear();
                        BeginIdle();
                        m_iTotalNum = 0;
                        m_iAttackCount = 0;
                        transform.localPosition = m_v3NowPosition;
                        // The count is checked because this heal may be combined into another
                        // entry that has already been removed.
                        if (conductor.m_funcBattleList.Count != 0)
                        {
                            conductor.m_funcBattleList.RemoveAt(0);
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

      public void BeginCover(BattleActor target)
    {
        // Difference between the target's summed parent and grandparent local positions and this
        // actor's, then 75 to the right. Example: target (100,0)+(0,50) and own (-100,0)+(0,50)
        // give (275,0), reached in 0.1 seconds.
        Vector3 move = target.transform.parent.localPosition
                        + target.transform.parent.parent.localPosition
                        - transform.parent.localPosition
                        - transform.parent.parent.localPosition;
        move += Vector3.right * 75f;
        Util.UITweenerPreBegin(TweenPosition.Begin(gameObject,0.1f,move));
    }

	
	/// <summary>
	/// The element skill's level for this character picks the name from the table row of that skill
	/// type.
	/// </summary>
	private string GetESkillName (int iSkillType)
	{
		int iLv = Util.GetElementSkillLv(character, iSkillType);
		string strName = Const.EQUIP_EX_ELEMENT_SKILL_NAME[iSkillType, iLv];
		return strName;
	}
	/// <summary>
	/// Same lookup for state skills, using the state skill level and table.
	/// </summary>
	private string GetSSkillName (int iSkillType)
	{
		int iLv = Util.GetStateSkillLv(character, iSkillType);
		string strName = Const.EQUIP_EX_STATE_SKILL_NAME[iSkillType, iLv];
		return strName;
	}

    /// <summary>
    /// Replays a recorded action with no damage rolls. Each step m_iAttackNum reads one list of
    /// receivers from m_actorRecorder, and at the end HP of every actor is forced to the recorded
    /// m_iRestHPs. There is no alive check.
    /// </summary>
    private void SendActorFunc(BattleConductor conductor)
    {
        m_fPhaseTimer += Time.deltaTime;
        DungeonBattleManager.BattleInfo battleInfo = m_actorRecorder.battleInfo;

        switch ((PHASE)m_iPhase)
        {
            case PHASE.IGNORE:
                {
                    string strName = string.Empty;
                    // Name priority: a counter shows only the counter skill name, a double attack
                    // shows its name and then per-hit skill names, and otherwise single-hit names
                    // or "Attack".
                    if (m_actorRecorder.m_bCounter)
                    {
                        strName = GetESkillName(DungeonConst.SKILL_COUNTER_ATTACK_ELEMENT);
                        SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                    }
                    else if (battleInfo.m_bDoubleAttack)
                    {
                        strName = GetSSkillName(DungeonConst.SKILL_DOUBLE_ATTACK_STATE);
                        SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                        for (int i = 0; i < 2; ++i)
                        {
                            if (battleInfo.m_bPlusDamage[i])
                            {
                                strName = GetESkillName(DungeonConst.SKILL_PLUS_DAMAGE_ELEMENT);
                                SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                            }

                            if (battleInfo.m_bDrainAttack)
                            {
                                strName = GetESkillName(DungeonConst.SKILL_DRAIN_ATTACK_ELEMENT);
                                SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                            }
                        }
                    }
                    else
                    {
                        if (battleInfo.m_bPlusDamage[0])
                        {
                            strName = GetESkillName(DungeonConst.SKILL_PLUS_DAMAGE_ELEMENT);
                            SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                        }

                        if (battleInfo.m_bDrainAttack)
                        {
                            strName = GetESkillName(DungeonConst.SKILL_DRAIN_ATTACK_ELEMENT);
                            SetSkillNameDraw(conductor, strName, isCharacterActor, true);
                        }

                        //スキルが発動していないとき
                        if (strName == string.Empty)
                        {
                            strName = "Attack";
                            SetSkillNameDraw(conductor, strName, isCharacterActor);
                        }
                    }

                    // Replay starts at the first recorded receiver list.
                    m_iAttackNum = 0;
                    ChangePhase(PHASE.DRAW_SKILL_NAME);
                }
                break;
            case PHASE.DRAW_SKILL_NAME:
                {
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        m_targetActor.Clear();
                        //攻撃対象が記録されているか
                        if (m_actorRecorder.GetReceiveActorCount() > m_iAttackNum)
                        {
                            foreach (DungeonBattleManager.ReceiveActor recActor in m_actorRecorder.GetReceiveActorList(m_iAttackNum))
                            {
                                if (recActor.m_actor.IsEnemyActor())
                                {
                                    m_targetActor.Add(conductor.GetEnemy(recActor.m_actor.num));
                                }
                                else
                                {
                                    m_targetActor.Add(conductor.GetChar(recActor.m_actor.num));
                                }
                            
                            }
                            ChangePhase(PHASE.CHECK_TARGET);
                            Flash();
                        }
                        else
                        {
                            ChangePhase(PHASE.DRAW_TOTAL_NUM);
                        }
                    }
                }
                break;
            case PHASE.CHECK_TARGET:
                {
                    
                    // The first recorded receiver decides the step: an enemy means damage, and a
                    // character means a heal.
                    if (m_actorRecorder.GetReceiveActorList(m_iAttackNum)[0].m_actor.IsEnemyActor())
                    {
                        m_targetActor[0].DrawTargetEffect(conductor);
                        ChangePhase(PHASE.DRAW_DAMAGE_NUM);
                    }
                    else
                    {
                        ChangePhase(PHASE.DRAW_HEAL_NUM);
                    }
                }
                break;
            case PHASE.DRAW_DAMAGE_NUM:
                {
                    //ここでエフェクトとかを出しつつ
                    //ダメージ計算しつつ
                    //少し待ってから
                    //SOマッジックナンバー
                    if (m_fPhaseTimer < 0.5f)
                        break;

                    BeginAttack();
                    DungeonBattleManager.ReceiveActor recActor = m_actorRecorder.GetReceiveActorList(m_iAttackNum)[0];

                    Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;

                    // Up to six recorded records are copied into six slots. Unused slots keep
                    // amount 0 and element 0. Only the first receiver and m_targetActor[0] get
                    // damage in this step.
                    int[] al = new int[6];
                    int[] elements = new int[6];
                    for (int i = 0; i < recActor.m_damageRecords.Count; ++i)
                    {
                        al[i] = recActor.m_damageRecords[i].m_iNum;
                        elements[i] = recActor.m_damageRecords[i].m_iType;
                    }

					float fDefX = m_targetActor[0].transform.position.x / tUIRoot.localScale.x;
                    float fDefY = m_targetActor[0].transform.position.y / tUIRoot.localScale.y + 30 + m_iAttackCount * 20;
                    conductor.textMan.DrawDamage(al, elements, fDefX, fDefY, DamageNumAction.BOUND_DUR.RIGHT);

                    //エフェクト生成要求
                    int attackeffectcounter = 0;
                    for (int i = 0; i < elements.Length; ++i)
                    {
                        // Slot 0 always gets an effect and its damage even when 0; other slots
                        // only when positive. Example: physical 30 and fire 0 give one effect and
                        // 30 damage.
                        if (al[i] > 0 || i == 0)
                        {
							Vector3 effectpos = m_targetActor[0].GetEffectPos();
							conductor.BeginAttackEffect(effectpos.x,effectpos.y, (AttackEffect.ELEMENT)elements[i], attackeffectcounter * 0.25f + 0.01f, al[i] == Mathf.Max(al));
							attackeffectcounter++;

                            m_targetActor[0].DamageHP(al[i]);
                            m_iTotalNum += al[i];
                        }
						
                    }
                    m_targetActor[0].Blink(DungeonConst.BATTLE_BLINK_TIME);

                    ChangePhase(PHASE.DAMAGE_WAIT);
                }
                break;
            case PHASE.DRAW_HEAL_NUM:
                {

                    DungeonBattleManager.ReceiveActor recActor = m_actorRecorder.GetReceiveActorList(m_iAttackNum)[0];

                    // The heal amount is the first record's number, and it is applied to this
                    // actor at its own position.
                    int iHeal = recActor.m_damageRecords[0].m_iNum;
                    Transform tUIRoot = GameObject.Find("UI Root (2D)").transform;
					
					float fDefX = transform.position.x / tUIRoot.localScale.x;
                    float fDefY = transform.position.y / tUIRoot.localScale.y + 30 + m_iAttackCount * 20;

					conductor.BeginHealEffect(GetActorSprite(), fDefX, fDefY);
                    conductor.textMan.DrawHealing(iHeal, fDefX, fDefY, DamageNumAction.BOUND_DUR.LEFT);

                    HealHP(iHeal);
                    ChangePhase(PHASE.DAMAGE_WAIT);
                }
                break;
            case PHASE.DAMAGE_WAIT:
                {
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        // ResetPos comes from the base class and runs before the step ends.
                        ResetPos();
                        //攻撃対象が記録されていないときか最後の対象が攻撃対象だったとき
                        ChangePhase(PHASE.DRAW_TOTAL_NUM);
                    }
                }
                break;
            case PHASE.DRAW_TOTAL_NUM:
                {
                    //攻撃対象が記録されているか
                    if (m_actorRecorder.GetReceiveActorCount() > m_iAttackNum)
                    {
                        ++m_iAttackNum;
                        ChangePhase(PHASE.DRAW_SKILL_NAME);
                        // The timer is set to the wait time after the phase change, so the next
                        // call, which first adds frame time, passes DRAW_SKILL_NAME's wait check
                        // at once.
                        m_fPhaseTimer = DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME;
                    }
                    else
                    {
                        conductor.textMan.DrawTotalDamage(m_iTotalNum, isCharacterActor);
                        ChangePhase(PHASE.TOTAL_DAMAGE_WAIT);
                    }
                }
                break;
            case PHASE.TOTAL_DAMAGE_WAIT:
                {
                    // This routine holds the total for BATTLE_SKILL_NAME_WAIT_TIME, not
                    // DRAW_TOTAL_NUM_TIME.
                    if (m_fPhaseTimer > DungeonConst.BATTLE_SKILL_NAME_WAIT_TIME)
                    {
                        ChangePhase(PHASE.END_ACTION);
                    }
                }
                break;
            case PHASE.END_ACTION:
                {
                    if (m_fPhaseTimer > ACTION_END_WAIT_TIME)
                    {
                        m_targetActor.Clear();
                        BeginIdle();
                        m_iTotalNum = 0;
                        m_iAttackCount = 0;

                        ResetPos();
                        conductor.m_funcBattleList.RemoveAt(0);

                        bool bSomeHP = false;
                        //HP調整
                        for (int i = 0; i < m_actorRecorder.m_iRestHPs.Length; ++i)
                        {
                            if (i < 3)
                            {

                                if (conductor.GetCharCount() > i && m_actorRecorder.m_iRestHPs[i] != conductor.GetChar(i).hp)
                                {
                                    Debug.Log(m_actorRecorder.m_iRestHPs[i] + ":" + conductor.GetChar(i).hp);
                                    conductor.GetChar(i).ForceChangeHP(m_actorRecorder.m_iRestHPs[i]);
                                    bSomeHP = true;
                                }
                            }
                            else
                            {
                                if (conductor.GetEnemyCount() > i - 3 && m_actorRecorder.m_iRestHPs[i] != conductor.GetEnemy(i - 3).hp)
                                {
                                    Debug.Log(m_actorRecorder.m_iRestHPs[i] + ":" + conductor.GetEnemy(i-3).hp);
                                    conductor.GetEnemy(i - 3).ForceChangeHP(m_actorRecorder.m_iRestHPs[i]);
                                    bSomeHP = true;
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    void Update()
    {
        // The flash countdown runs before the base update each frame.
        FlashAction();
        base.Update();
    }

    /// <summary>
    /// Stores the rate for later SetAnimation calls and also applies it at once to both sprites: 18
    /// frames per second when sped up, 6 otherwise.
    /// </summary>
    public void SetSpeedUp(bool bSpeedUp)
    {
        if (bSpeedUp)
        {
            m_iAnimFPS = ANIM_FPS_HI;
        }
        else
        {
            m_iAnimFPS = ANIM_FPS;
        }
        m_spriteAnim.framesPerSecond = m_iAnimFPS;
        m_spriteAnimShadow.framesPerSecond = m_iAnimFPS;
    }
}
