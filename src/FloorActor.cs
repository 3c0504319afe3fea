/*
 * Base class for the per-frame action system. Update adds to m_fActionTimer, then calls
 * m_funcAction and after it m_funcOther. ChangeAction resets the timer and phase and runs the new
 * action once straight away. The cast properties give the concrete subclass, or null or false when
 * this is not that type.
 */
using UnityEngine;

// 戦闘アクター
public class FloorActor : MonoBehaviour
{
	// フレーム毎の関数
	protected Util.ActionFunc	m_funcAction;
	protected float				m_fActionTimer;
	protected Vector3			m_v3BasePosition;
	protected int				m_iPhase;
	protected float				m_fPhaseTimer;	// アクション中のタイマー
	protected Util.ActionFunc	m_funcOther;


	protected void Start()
	{
		m_v3BasePosition = gameObject.transform.localPosition;
	}


	protected void Update()
	{
		// アクション経過時間
		m_fActionTimer += Time.deltaTime;

		// フレーム毎の処理
		if ( m_funcAction != null )
		{
			m_funcAction();
		}

		if ( m_funcOther != null )
		{
			m_funcOther();
		}
	}

	// アクション切り替え
	protected void ChangeAction(Util.ActionFunc func)
	{
		m_fActionTimer = 0;

		// 新しいアクションを登録
		m_funcAction = func;
		// Every new action starts at phase 0 with a zero phase timer.
		ChangePhase(0);

		// とりあえず１回
		if ( m_funcAction != null )
		{
			// Runs in the same frame it is set, so there is no one-frame delay.
			m_funcAction();
		}
	}

	// フェーズ変更(サイドエフェクト防止でここで＋１しない)
	protected void ChangePhase( int iPhase = 0 )
	{
		m_iPhase = iPhase;
		m_fPhaseTimer = 0.0f;
	}

	// 今動作中か？
	public bool IsRunning()
	{
		return ( m_funcAction != null );
	}



	/* 型操作系 */
	public BattleActor battleActor
	{
		// An as-cast, so this returns null when the object is not a BattleActor.
		get { return this as BattleActor; }
	}
	public EnemyActor enemyActor
	{
		get { return this as EnemyActor; }
	}
	public CharacterActor characterActor
	{
		get { return this as CharacterActor; }
	}
	public TreasureActor treasureActor
	{
		get { return this as TreasureActor; }
	}
	public FieldActor fieldActor
	{
		get { return this as FieldActor; }
	}
	public bool isBattleActor
	{
		get { return (this as BattleActor) != null; }
	}
	public bool isEnemyActor
	{
		get { return (this as EnemyActor) != null; }
	}
	public bool isCharacterActor
	{
		get { return (this as CharacterActor) != null; }
	}
	public bool isTreasureActor
	{
		get { return (this as TreasureActor) != null; }
	}
	public bool isFieldActor
	{
		get { return (this as FieldActor) != null; }
	}





	// 戦闘開始
	virtual public void Begin()
	{
		ChangeAction(null);
	}
}
