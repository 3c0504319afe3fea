/*
 * Plays a game-over logo sequence. Start hides the sprite and calls Begin, which starts the sound
 * and phase 1. Update then steps m_iPhase through a timed chain: it waits out a lag, drops the
 * logo's parent from above with the sprite tilted, untilts it near the landing and starts a
 * one-shot sprite animation. End is called from outside; it fades and drops the logo, and the
 * tween's finish calls Ended, which destroys the object.
 */
using UnityEngine;

public class GameOverLogo : MonoBehaviour {

	public UISprite m_spriteLogo;

	float m_fTime ;	// 経過時間
	/// <summary>
	/// 0 means idle or ended, 1 to 3 are timed steps, and 4 is the resting state after the
	/// animation starts.
	/// </summary>
	int m_iPhase ;	// フェイズ

	float m_fSETime ;		// SE経過時間

	float fFallTime = 1.0f ;	// 落下にかかる時間
	float fRotTime = 0.55f ;		// 回転にかかる時間
	float fFallLength = 1000.0f ;	// 落とす距離
	float fEndTime = 0.3f ;		// 終了にかかる時間
	float fLagTime = 0.6f ;		// 開始までのラグ

	float fSETime = 5.5f ;		// SEを終了するまでの時間

	// Use this for initialization
	void Start () {
		m_iPhase = 0 ;
		m_fTime = 0.0f ;

		Hide() ;			// 最初は非表示

		Begin() ;
	}

	public void Begin()
	{
		// 開始
		m_fSETime = 0.0f ;
		// m_fSETime restarts here and counts in every phase, so IsSEEnded turns true 5.5s after
		// the latest Begin.
		Util.PlaySEofGameOver() ;
		// BIGIN
		m_iPhase = 1 ;
		m_fTime = 0.0f ;
	}

	public void End()
	{
		// 終了する
		// 終了
		m_iPhase = 0 ;
		m_fTime = 0.0f ;
		
		// 下に落として消す
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( m_spriteLogo.transform.parent.gameObject, fEndTime, Vector3.down*500.0f ), UITweener.Method.BounceOut) ;
		var comp = Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin( m_spriteLogo.gameObject, fEndTime, 0.0f )) ;
		comp.eventReceiver = this.gameObject ;
		comp.callWhenFinished = "Ended" ;
	}

	void Ended()
	{
		// HIDE
		Hide() ;
		
		Destroy( gameObject ) ;
	}

	void Hide()
	{
		m_spriteLogo.enabled = false ;	// 表示FALSE→死んだときには丸ごと消える
	}

	void Show()
	{
		m_spriteLogo.enabled = true ;	
	}

	// Update is called once per frame
	void Update () {

		// 経過時間を進める
		m_fTime+=Time.deltaTime;
		m_fSETime+=Time.deltaTime;

		switch( m_iPhase )
		{
		case 0:
			break ;

		case 1:
			// フェードインラグ
			if( m_fTime > fLagTime )
			{
				// １個目の区切りにて落ちる
				m_spriteLogo.spriteName = "GameOver1" ;
				Vector3 v = m_spriteLogo.transform.localScale ;
				v.x = m_spriteLogo.GetAtlasSprite().outer.width ;
				v.y = m_spriteLogo.GetAtlasSprite().outer.height ;
				m_spriteLogo.transform.localScale = v ;
				
				Vector3 euler = m_spriteLogo.transform.eulerAngles ;
				euler.z = 20.0f ;
				m_spriteLogo.transform.eulerAngles = euler ;

				// Lifts the parent 1000 units; the tween below brings it back to its local origin
				// over fFallTime.
				Util.SetPosY( m_spriteLogo.transform.parent, fFallLength );

				Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( m_spriteLogo.transform.parent.gameObject, fFallTime, new Vector3( 0.0f, 0.0f, 0.0f ) ), UITweener.Method.BounceIn) ;
				m_spriteLogo.enabled = true ;

				Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin( m_spriteLogo.transform.parent.gameObject, 0.001f, 1.0f )) ;

				Show() ;
				
				m_iPhase++ ;
				m_fTime = 0.0f ;
			}
			break ;

		case 2:
			// The rotation is timed to end with the fall: with the defaults it starts 0.45s into
			// the 1.0s drop and lasts 0.55s.
			if( m_fTime > (fFallTime-fRotTime) )
			{
				// 回転を開始する
				Quaternion q = m_spriteLogo.transform.rotation ;
				q.Set( 0.0f, 0.0f, 0.0f, 0.0f ) ;
				Util.UITweenerPreBegin<TweenRotation>(TweenRotation.Begin( m_spriteLogo.gameObject, fRotTime, q ), UITweener.Method.BounceIn) ;
				m_iPhase++ ;
				m_fTime = 0.0f ;
			}
			break ;

		case 3:
			// Waits another fRotTime, so the animation starts about 0.6 + 0.45 + 0.55 = 1.6s after
			// Begin.
			if( m_fTime > fRotTime )
			{
				// LOGOアニメを開始する
				m_iPhase++ ;
				m_fTime = 0.0f ;
				
				Util.PlaySpriteAnim1Shot( m_spriteLogo, "GameOver", 12 ) ;
			}
			break ;
		default:
			break ;
		}

		
	}

	// 動作しているか
	public bool IsActive(){
		// Stays true in phase 4 after the animation starts; only End sets the phase back to 0.
		return m_iPhase != 0 ;
	}

	public bool IsSEEnded(){
		return (m_fSETime > fSETime) ;
	}
	
}
