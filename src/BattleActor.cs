/*
 * Base class for dungeon battle participants, holding the HP, blink, shadow and effect position
 * logic that subclasses build on. Stats, maxHP and the attack, damage and heal entry points are
 * virtual stubs that return zero or do nothing. HealHP, DamageHP and AddHP all end in the
 * overridable ChangeHP, which receives the new absolute HP value. Skill names are queued by
 * SetSkillNameDraw and drained one at a time by UpdateSkillNameDraw, which runs through the
 * inherited m_funcOther callback. Blink and BlinkAction share the blink timer with the inherited
 * action timer to flash the sprite and then return the actor to its stored position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ダンジョン戦闘の行動
/// </summary>
public class BattleActor : FloorActor
{
    public float m_fShadowAngle = -45f;
    public const float SHADOW_ALPHA = 0.5f;
    protected const float RANDOM_MARGIN_MAX = 25f;
    protected const float RANDOM_WALK_MAX = 1.2f;
    protected const float ATTACK_MOVE_DISTANCE = 50f;
    protected const float BLINK_ONCE_TIME = 0.03f;
    protected const float BLINK_TIME = 0.4f;
    protected const float DRAW_SKILL_NAME_TIME = 0.8f;
    protected const float DRAW_NUM_TIME = 0.8f;
    protected const float DRAW_TOTAL_NUM_TIME = 0.8f;
    protected const float ACTION_END_WAIT_TIME = 0.5f;

    protected int m_iAttackCount = 0;
    protected int m_iTotalNum = 0;
    protected Vector3 m_v3NowPosition;
    protected float m_fBlinkTimer = 0.0f;

    protected int m_iAttackNum = 0;
    protected int m_iID;
    protected int m_iNowHP = 0;

    protected UISpriteAnimation m_spriteAnim;              //行動者アニメーション
    protected UISpriteAnimation m_spriteAnimShadow;        //行動者アニメーション

    private const int PLAYER_SIDE_DIR = 1;
    private const int ENEMY_SIDE_DIR = -1;
    Vector3 m_v3AttackMove = new Vector3(ATTACK_MOVE_DISTANCE, 0f, 0f);

    /// <summary>
    /// Queue of skill names waiting to be shown; entries are added at the back and removed from the
    /// front.
    /// </summary>
    public List<SkillNameDraw> m_skillNameDraws = new List<SkillNameDraw>();
    private float m_fSkillNameTimer = 0f;
    private const float SKILL_NAME_DRAW_TIME = 0.9f;

    protected bool m_bFastAttack = false;
    protected bool m_bDrainAttack = false;
    protected bool m_bHealAction = false;
    protected bool[] m_bPlusDamage = new bool[2];

    public int id { get { return m_iID; } }
    public int hp { get { return m_iNowHP; } }
    /// <summary>
    /// Ratio of current to maximum HP, e.g. 30 of 120 gives 0.25; the base maxHP returns 0, so a
    /// subclass must override it to get a finite value.
    /// </summary>
    public float hpRate { get { return (float)hp / (float)maxHP; } }
    public virtual int atk { get { return 0; } }
    public virtual int def { get { return 0; } }
    public virtual int fire { get { return 0; } }
    public virtual int ice { get { return 0; } }
    public virtual int light { get { return 0; } }
    public virtual int dark { get { return 0; } }
    public virtual int infect { get { return 0; } }

    /// <summary>
    /// 一通りの攻撃に使用する回数
    /// </summary>
    protected int m_iAttackCountMax = 0;

    /// <summary>
    /// 戦闘記録
    /// </summary>
    protected DungeonBattleManager.ActorRecorder m_actorRecorder = null;

    /// <summary>
    /// 次の攻撃に移動するポイント＝敵の中心位置＋ターゲット番号*オフセット
    /// </summary>
    protected Vector3 m_v3AttackMovePoint = new Vector3();

    public virtual void BeginAttack(Vector3 v3MovePoint) { }
    public virtual void BeginDamage(int iDam) { }
    public virtual void BeginHeal(int iHeal) { }
    public virtual int maxHP { get { return 0; } }


    /// <summary>
    /// Runs each time the m_funcOther callback fires while names are queued. Every time the timer
    /// passes 0.9 s, it shows the front name through the conductor's text manager and restarts the
    /// timer. The first name therefore appears 0.9 s after queuing, and each later name 0.9 s after
    /// the previous one.
    /// </summary>
    private void UpdateSkillNameDraw()
    {
        if (m_skillNameDraws != null && m_skillNameDraws.Count > 0)
        {
            m_fSkillNameTimer += Time.deltaTime;
            if (m_fSkillNameTimer > SKILL_NAME_DRAW_TIME)
            {
                bool bPlayer = false;
                string strSkillName = string.Empty;
                bool bSE = false;
                BattleConductor conductor = null;

                if(m_skillNameDraws.Count >= 1)
                {
                    bPlayer = m_skillNameDraws[0].m_bPlayer;
                    bSE = m_skillNameDraws[0].m_bSE;
                    strSkillName = m_skillNameDraws[0].m_strSkillName;
                    conductor = m_skillNameDraws[0].m_conductor;

                    // The entry is removed before drawing, so a missing conductor or text manager
                    // drops that name instead of retrying it.
                    m_skillNameDraws.RemoveAt(0);
                }

                if (conductor != null && conductor.textMan != null)
                {
                    conductor.textMan.DrawSkillName(strSkillName, bPlayer, bSE);
                }

                m_fSkillNameTimer = 0f;
            }
        }
        else
        {
            // Once the queue is empty the callback unregisters itself, and the next
            // SetSkillNameDraw installs it again.
            m_funcOther = null;
        }

    }

    protected void SetSkillNameDraw(BattleConductor conductor, string strSkillName, bool bPlayer, bool bSE = false)
    {
        {
            if (m_skillNameDraws == null)
            {
                m_skillNameDraws = new List<SkillNameDraw>();
            }

            m_skillNameDraws.Add(new SkillNameDraw(conductor, strSkillName, bPlayer, bSE));

            // The drain callback is installed only when no callback is set, so any callback
            // already in place is left untouched.
            if (m_funcOther == null)
            {
                //行動アニメーション時更新
                m_funcOther = new Util.ActionFunc(this.UpdateSkillNameDraw);
            }
        }
    }
    public class SkillNameDraw
    {
        public string m_strSkillName = string.Empty;
        public bool m_bPlayer = true;
        public bool m_bSE = false;
        public BattleConductor m_conductor;
        public SkillNameDraw(BattleConductor conductor, string strSkillName, bool bPlayer, bool bSE)
        {
            m_strSkillName = strSkillName;
            m_bSE = bSE;
            m_bPlayer = bPlayer;
            m_conductor = conductor;
        }
    }

    /// <summary>
    /// デフォルトの移動量
    /// </summary>
    protected Vector3 defaultAttackMove
    {
        // Character actors get (50, 0, 0) and all others get (-50, 0, 0).
        get { return m_v3AttackMove * (isCharacterActor ? PLAYER_SIDE_DIR : ENEMY_SIDE_DIR); }
    }

    /// <summary>
    /// 攻撃対象
    /// </summary>
    protected List<BattleActor> m_targetActor = new List<BattleActor>();

    public virtual string actorName { get { return string.Empty; } }

    /// <summary>
    /// Starts a blink: alpha jumps to 0, then ping-pongs to 1 every 0.03 s until BlinkAction ends
    /// it.
    /// </summary>
    public virtual void Blink(float fTime = BLINK_TIME)
    {
        // A nonzero timer marks the actor as blinking, so Blink(0) starts the tween but IsBlink
        // stays false.
        m_fBlinkTimer = fTime;
        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(this.m_spriteAnim.gameObject, 0f, 0f));

        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_spriteAnim.gameObject, BLINK_ONCE_TIME, 1f), UITweener.Style.PingPong);
        // Resets the shared action timer that BlinkAction compares against the blink length.
        m_fActionTimer = 0.0f;
    }

    public void HealHP(int iNum)
    {
        AddHP(iNum);
    }
    public void DamageHP(int iNum)
    {
        AddHP(-iNum);
    }
    public void AddHP(int iNum)
    {
        ChangeHP(m_iNowHP + iNum);
    }
    public void ForceChangeHP(int iNum)
    {
        ChangeHP(iNum);
        Debug.Log("ForceChangeHP:" + iNum);

    }
    protected virtual void ChangeHP(int iNum) { }
    /// <summary>
    /// Called repeatedly during an action. Once the inherited action timer passes the blink length,
    /// it sets the sprite alpha to 1 and the shadow alpha to 0.5 at once, clears the timer and
    /// tweens the actor back to m_v3NowPosition. It returns true while the blink is still running.
    /// </summary>
    protected bool BlinkAction()
    {
        //点灯スタート
        if (m_fBlinkTimer != 0.0f)
        {
            //点灯終了
            if (m_fActionTimer > m_fBlinkTimer)
            {
                Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(this.m_spriteAnim.gameObject, 0.0f, 1.0f));
                Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(this.m_spriteAnimShadow.gameObject, 0.0f, 0.5f));
                m_fBlinkTimer = 0.0f;

                ResetPos();
            }
        }

        //点灯中
        return IsBlink();
    }

    public virtual void SetAttackFunc(BattleConductor conductor, DungeonBattleManager.ActorRecorder actorRecorder) { }
    public virtual void SetAttackFunc(BattleConductor conductor) { }
    public virtual void BattleThrowFunc(BattleConductor conductor) { }

    public void SetFuncBattleCatch(BattleConductor conductor)
    {
    }
    private void BattleCatchFunc(BattleConductor conductor)
    {
    }
    public void AddTarget(BattleActor actor)
    {
        m_targetActor.Add(actor);
    }

    public virtual bool IsBlink()
    {
        return m_fBlinkTimer != 0.0f;
    }

    /// <summary>
    /// 生きている
    /// </summary>
    /// <returns></returns>
    public virtual bool IsAlive()
    {
        // Only exactly zero HP counts as dead; any other value, including a negative one, counts
        // as alive.
        return m_iNowHP != 0;
    }

    public void ResetPos()
    {
        // Tweens the whole actor back to its stored position over 0.1 s.
        Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(this.gameObject, 0.1f, m_v3NowPosition));
    }

    /// <summary>
    /// HUDモードで独立した効果エフェクトを再生
    /// </summary>
    public void DrawTargetEffect(BattleConductor conductor)
    {
        Vector3 v3 = GetEffectPos();
        // Only x and y are passed on, and GetEffectPos has already set z to 0.
        conductor.BeginTargetEffect(v3.x, v3.y);
    }

    /// <summary>
    /// 影の傾きを設定する
    /// </summary>
    /// <param name="fAngle"></param>
    public void SetShadowAngle(float fAngle)
    {
        m_fShadowAngle = fAngle;

        Transform trans = m_spriteAnimShadow.transform.parent;

        Vector3 v3 = trans.localEulerAngles;

        // Tilts the shadow's parent 60° on x and turns it by the given angle on y.
        v3.Set(60f, m_fShadowAngle, 0f);
        trans.localEulerAngles = v3;

        v3 = trans.localScale;
        // This is the sine of (90 − |angle|)°, which equals the cosine of the angle: -45 gives
        // about 0.707, so the width is stretched to about 1.414.
        float fScale = Mathf.Sin((90f - Mathf.Abs(m_fShadowAngle)) / 180f * Mathf.PI);

        // At ±90° the sine is 0, and the width scale stays 0 rather than being divided by zero.
        if(fScale !=0)
        {
            fScale = 1 / fScale;
        }

        // The height is always halved, whatever the angle.
        v3.Set(fScale, 0.5f, 1f);

        trans.localScale = v3;
    }

    /// <summary>
    /// エフェクト発生位置を出す
    /// </summary>
    /// <returns></returns>
    public Vector3 GetEffectPos()
    {
        // Adds the sprite's local position counted twice to the local positions of its four
        // nearest ancestors, ignoring their rotation and scale. It then raises the result by the
        // atlas sprite's inner height.
        Vector3 v3 = m_spriteAnim.transform.localPosition*2f;
        v3 += m_spriteAnim.transform.parent.localPosition;
        v3 += m_spriteAnim.transform.parent.parent.localPosition;
        v3 += m_spriteAnim.transform.parent.parent.parent.localPosition;
        v3 += m_spriteAnim.transform.parent.parent.parent.parent.localPosition;        //Atlasのサイズで位置を抑える;

        v3.y +=  m_spriteAnim.GetComponent<UISprite>().GetAtlasSprite().inner.height;
        v3.z = 0f;

        return v3;
    }

    public UISprite GetActorSprite()
    {
        return m_spriteAnim.GetComponent<UISprite>();
    }

}
