/*
 * Drives a party member on the floor through per-frame action methods that ChangeAction installs,
 * each keeping the sprite animation in step with its action. Animation names are the object's name
 * plus a suffix, so the prefix on the shared UISpriteAnimation tells which action set it last.
 * m_v3NowPosition is the resting spot chosen on walking in; wandering stays near the base, and an
 * attack returns to that spot. Blink fades the actor in and out until the idle action sees the
 * action timer pass the requested time.
 */
using UnityEngine;

public class PlayerActor : FloorActor {
	const string ANIM_SUFFIX_IDLE = "_IDLE";
	const string ANIM_SUFFIX_WALK = "_WALK";
	const string ANIM_SUFFIX_ATTACK = "_ATTACK_C";
	const string ANIM_SUFFIX_DAMAGE = "_DAMAGE";
	const string ANIM_SUFFIX_DEAD = "_DEAD";
	const string ANIM_SUFFIX_JOY = "_JOY";

	const int ANIM_FPS = 6 ;		// フレームレート

	const float RANDOM_MARGIN_MAX = 25.0f ;	
	const float RANDOM_WALK_MAX = 1.2f ;

	const float ATTACK_MOVE_DISTANCE = 50.0f ;

	const float BLINK_ONCE_TIME = 0.05f ;	// 点滅一つのスピード

	Vector3 m_v3NowPosition ;
	float m_fDirMagnitude ;

	UISpriteAnimation m_spriteAnim;		// アニメーションデータへの参照

	float m_fMoveTime ;		// 移動時間

	float m_fBlinkTimer ;

	// Use this for initialization
	void Start () {
		base.Start() ;

		// Uses an animation on this object, else one in a child, else adds one, so m_spriteAnim is
		// set after Start.
		m_spriteAnim = this.GetComponent<UISpriteAnimation>();

		if( m_spriteAnim == null ){
			m_spriteAnim = this.GetComponentInChildren<UISpriteAnimation>();
		}

		if( m_spriteAnim == null ){
			m_spriteAnim = gameObject.AddComponent<UISpriteAnimation>();
		}
		
		BeginIdle() ;
	}

	// 待機アクション
	protected void IdleAction(){
		// アニメーションの設定
		if( !IsSettingAnimation( ANIM_SUFFIX_IDLE ) ){
			SetAnimationIdle() ;
		}

		// 点滅処理
		if( m_fBlinkTimer != 0.0f && m_fActionTimer > m_fBlinkTimer ){
			Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin( this.gameObject, 0.0f, 1.0f ));
			m_fBlinkTimer = 0.0f ;
		}
	}

	// 歩きアクション
	protected void WalkAction(){
		// アニメーションの設定
		if( !IsSettingAnimation( ANIM_SUFFIX_WALK ) ){
			SetAnimationWalk() ;
		}

		// Wanders a small random step each frame, kept within RANDOM_MARGIN_MAX of the base
		// position.
		m_v3NowPosition.x+=Random.Range( -RANDOM_WALK_MAX,RANDOM_WALK_MAX ) ;

		// Example: with base x 100, a step to x 126 is 26 away, so it is pulled back along the
		// same direction to x 125. Distance counts all three axes.
		if(Vector3.Distance( m_v3NowPosition, m_v3BasePosition ) >= RANDOM_MARGIN_MAX ){
			m_v3NowPosition = m_v3NowPosition - m_v3BasePosition ;
			m_v3NowPosition = m_v3BasePosition + (m_v3NowPosition.normalized*RANDOM_MARGIN_MAX) ;
		}

		transform.localPosition = m_v3NowPosition ;
	}

	// 移動歩きアクション
	protected void MoveWalkAction(){
		// アニメーションの設定
		if( !IsSettingAnimation( ANIM_SUFFIX_WALK ) ){
			SetAnimationWalk() ;
		}
		
		// 一定時間経ったら待機に戻す
		if( m_fActionTimer > m_fMoveTime ){
			BeginIdle() ;
		}
	}

	// 攻撃モーションアクション
	protected void AttackAction(){
		// アニメーションの設定
		if( !IsSettingAnimation( ANIM_SUFFIX_ATTACK ) ){
			transform.localPosition = m_v3NowPosition + new Vector3(ATTACK_MOVE_DISTANCE, 0.0f, 0.0f) ;
			SetAnimationAttack() ;
		}

		// アニメーションが終わっていたら帰る
		if( !IsRunningAnimation( ANIM_SUFFIX_ATTACK ) ){
			transform.localPosition = m_v3NowPosition ;
			BeginIdle() ;
		}
	}

	protected void DefenseAction(){
	}


	// ばんざいアクション
	protected void JoyAction(){
		
		// アニメーションが終わっていたら再設定する
		if( !IsRunningAnimation( ANIM_SUFFIX_JOY ) ){
			SetAnimationJoy() ;
		}
	}

	// 死亡アクション
	protected void DeadAction(){
		if( !IsRunningAnimation( ANIM_SUFFIX_DEAD ) ){
			SetAnimationDead() ;
		}
	}

	protected bool IsSettingAnimation( string strSuffix ){
		// Compares prefixes only, so it tells which animation was set last, not whether it is
		// still playing.
		return m_spriteAnim.namePrefix == name+strSuffix ;
	}

	protected bool IsRunningAnimation( string strSuffix )
	{
		if( IsSettingAnimation( strSuffix ) ){
			return m_spriteAnim.isPlaying ; 
		}
		return false ;
	}

	protected void SetAnimation( string strSuffix, bool bLoop ){
		m_spriteAnim.framesPerSecond = ANIM_FPS ;
		m_spriteAnim.namePrefix = name + strSuffix ;
		m_spriteAnim.loop = bLoop ;
		// Reset restarts from the first frame, which is why the actions check the prefix first
		// instead of setting the same animation every frame.
		m_spriteAnim.Reset() ;
	}

	protected void SetAnimationIdle(){
		SetAnimation( ANIM_SUFFIX_IDLE, true ) ;
	}

	protected void SetAnimationWalk(){
		SetAnimation( ANIM_SUFFIX_WALK, true ) ;
	}

	protected void SetAnimationDead(){
		SetAnimation( ANIM_SUFFIX_DEAD, true ) ;
	}

	protected void SetAnimationJoy(){
		SetAnimation( ANIM_SUFFIX_JOY, true ) ;
	}

	protected void SetAnimationAttack(){
		SetAnimation( ANIM_SUFFIX_ATTACK, false ) ;
	}

	protected void SetAnimationDamage(){
		SetAnimation( ANIM_SUFFIX_DAMAGE, false ) ;
	}

	public void BeginWalkIn( Vector3 v3StartPoint, float fMoveTime ){
		v3StartPoint.x += Random.Range( -RANDOM_MARGIN_MAX,RANDOM_MARGIN_MAX ) ;

		transform.localPosition = v3StartPoint ;

		// The walk-in target is jittered up to 25 units in x from the base. It also becomes the
		// resting point for later wandering and attacks.
		m_v3NowPosition = m_v3BasePosition ;
		m_v3NowPosition.x += Random.Range( -RANDOM_MARGIN_MAX,RANDOM_MARGIN_MAX ) ;
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( this.gameObject, fMoveTime, m_v3NowPosition), UITweener.Method.Linear) ;
		m_fMoveTime = fMoveTime ;

		BeginMoveWalk() ;
	}

	public void BeginWalkOut( Vector3 v3EndPoint, float fMoveTime ){
		// Unlike walking in, this leaves m_v3NowPosition unchanged.
		v3EndPoint.x += Random.Range( -RANDOM_MARGIN_MAX,RANDOM_MARGIN_MAX ) ;

		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( this.gameObject, fMoveTime, v3EndPoint), UITweener.Method.Linear) ;
		m_fMoveTime = fMoveTime ;

		BeginMoveWalk() ;
	}
	
	public void BeginMoveWalk(){
		ChangeAction( MoveWalkAction ) ;
	}
	
	public void BeginWalk(){
		ChangeAction( WalkAction ) ;
	}

	public void BeginIdle(){
		ChangeAction( IdleAction ) ;
	}

	public void BeginAttack(){
		ChangeAction( AttackAction ) ;
	}

	public void BeginDead(){
		ChangeAction( DeadAction ) ;
	}

	public void ReturnBasePosition(){
		transform.localPosition = m_v3BasePosition ;
	}
	
	public void Blink( float fTime ){
		m_fBlinkTimer = fTime ;

		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin( this.gameObject, 0.0f, 0.0f ));
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin( this.gameObject, BLINK_ONCE_TIME, 1.0f ), UITweener.Style.PingPong);
		// Resetting the action timer makes fTime count from now, because the idle check compares
		// the action timer against it.
		m_fActionTimer = 0.0f ;
	}
}
