/*
 * Shows a sliding banner for a skill name or a turn number. Begin or BeginTurnNum sets the layout,
 * makes the parts visible and starts a 0.3s entry tween kept in m_tpSkillName. Update waits for
 * that tween to finish, holds the banner, then fades the parts and starts an exit tween stored in
 * the same field. Once that tween finishes with m_bRunning false, the object destroys itself.
 * Awake hides both parts at the off-screen base position until a Begin method runs.
 */
using UnityEngine;

public class ShowBattleInfo : MonoBehaviour {

	private const float SHOW_TIME = 0.6f ;

	Vector3 m_v3BasePosition = new Vector3(-960.0f, 180.0f, 0.0f) ;
	Vector3 m_v3ShowPosition = new Vector3(-320.0f, 180.0f, 0.0f) ;
	
	UILabel m_labelSkillName ;
	UISprite m_spriteSkillName ;

	public float m_fBaseHeight ;
	
	TweenPosition m_tpSkillName ;

	float m_fTimer;
	bool m_bRunning;
	bool m_bLong;
	/// <summary>
	/// Set only by BeginTurnNum. It selects the exit where the label, not the whole object, slides
	/// away.
	/// </summary>
	bool m_bTurn ;
	
	// Use this for initialization
	void Awake () {
		m_labelSkillName = GetComponentInChildren<UILabel>() ;
		m_spriteSkillName = GetComponentInChildren<UISprite>() ;

		TweenAlpha.Begin( m_labelSkillName.gameObject, 0.0f, 0.0f ) ;
		TweenAlpha.Begin( m_spriteSkillName.gameObject, 0.00f, 0.0f ) ;

		m_tpSkillName = TweenPosition.Begin( this.gameObject, 0.0f, m_v3BasePosition ) ;
	}
	
	// Update is called once per frame
	void Update () {
	
		if( m_bRunning ){
			// 演出用表示
			if( m_tpSkillName.tweenFactor == 1.0f ){

				m_fTimer += Time.deltaTime ;

				// Holds for 0.6s, or 1.8s when m_bLong is set.
				if( m_fTimer > SHOW_TIME*(m_bLong?3:1)){

					if( m_bTurn ){
						TweenAlpha.Begin( m_labelSkillName.gameObject, 0.2f, 0.0f ).ignoreTimeScale = false ;
						TweenAlpha.Begin( m_spriteSkillName.gameObject, 0.3f, 0.0f ).ignoreTimeScale = false ;
						
						// Negating the base point sends the label to its mirror; for a turn banner
						// the base x is 640, so the label leaves toward x -640.
						m_tpSkillName = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( this.m_labelSkillName.gameObject, 0.3f, -m_v3BasePosition ) ) ;
						
						m_bRunning = false ;
					} else {
					
						TweenAlpha.Begin( m_labelSkillName.gameObject, 0.2f, 0.0f ).ignoreTimeScale = false ;
						TweenAlpha.Begin( m_spriteSkillName.gameObject, 0.3f, 0.0f ).ignoreTimeScale = false ;
						
						// Storing this tween in m_tpSkillName lets the else branch destroy the
						// object when it completes, 0.3s later.
						m_tpSkillName = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( this.gameObject, 0.3f, m_v3ShowPosition ) ) ;
						
						m_bRunning = false ;
					}
				}
			}
		} else {
			// 残留用表示
			if( m_tpSkillName.tweenFactor == 1.0f ){
				Destroy( this.gameObject ) ;
			}
		}
	
	}

	// Y座標を規定値にセットする
	public void SetHeight( float fHeight ){
		m_v3BasePosition.y = fHeight ;
		m_v3ShowPosition.y = fHeight ;
	}

	public void Begin( string strInfoText, bool bRight=false, bool bBounce=false ){

		SetHeight( m_fBaseHeight ) ;

		// Moves both points to the right side when bRight is set: base -960 and show -320 become
		// 960 and 320. Abs keeps repeated calls from flipping them back.
		m_v3BasePosition.x = (bRight?1:-1)*Mathf.Abs(m_v3BasePosition.x) ;
		m_v3ShowPosition.x = (bRight?1:-1)*Mathf.Abs(m_v3ShowPosition.x) ;

		Vector3 v3 = Vector3.zero ;
		m_spriteSkillName.transform.localPosition = v3 ;

		m_labelSkillName.pivot = bRight? UIWidget.Pivot.Right: UIWidget.Pivot.Left ;
		v3.z = -1.0f ;
		v3.y = 25.0f ;
		m_labelSkillName.transform.localPosition = v3 ;

		m_labelSkillName.text = "　" + strInfoText + "　" ;

		Vector3 v3Scale = m_spriteSkillName.transform.localScale ;

		float right = 0.0f ;
		// Offsets the sprite by the label width. For a label 300 wide and a sprite scale x of 500,
		// right is -300 + 500 - 65 = 135, which is negated to -135 on the left side.
		right = -1.0f*m_labelSkillName.relativeSize.x*m_labelSkillName.transform.localScale.x  + v3Scale.x - 65.0f;  
		right *= bRight? 1: -1 ;

		Util.SetPosX( m_spriteSkillName.transform, right ) ;

		// A negative x scale mirrors the sprite on the right side.
		v3Scale.x *= !bRight? 1: -1 ;
		m_spriteSkillName.transform.localScale = v3Scale ;

		m_spriteSkillName.pivot = bRight? UIWidget.Pivot.Right: UIWidget.Pivot.Left ;
		
		TweenAlpha.Begin( m_labelSkillName.gameObject, 0.0f, 1.0f ) ;
		TweenAlpha.Begin( m_spriteSkillName.gameObject, 0.0f, 1.0f ) ;

		TweenPosition.Begin( this.gameObject, 0.0f, m_v3BasePosition ) ;
		
		m_tpSkillName = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( this.gameObject, 0.3f, m_v3ShowPosition ) ) ;
		m_tpSkillName.method = bBounce? UITweener.Method.BounceIn: UITweener.Method.EaseInOut ;
		m_tpSkillName.ignoreTimeScale = false ;
		
		m_bRunning = true ;
		m_fTimer =  0.0f ;
	}

	public void BeginTurnNum( int iNum ){
		SetHeight( m_fBaseHeight ) ;

		bool bBounce = false ;

		m_v3BasePosition.x = 640.0f ;
		m_v3ShowPosition.x = 0.0f ;

		Vector3 v3t = m_v3ShowPosition ;
		v3t.z = -50.0f ;
		TweenPosition.Begin( this.gameObject, 0.0f, v3t ) ;


		bool bLong = false ;
		
		Vector3 v3 = Vector3.zero ;
		m_spriteSkillName.pivot = UIWidget.Pivot.Center ;
		m_spriteSkillName.transform.localPosition = v3 ;
		
		m_labelSkillName.pivot = UIWidget.Pivot.Center ;
		v3.z = -1.0f ;
		m_labelSkillName.transform.localPosition = v3 ;
		
		m_labelSkillName.text = " Turn " + iNum ;
		
		Vector3 v3Scale = m_spriteSkillName.transform.localScale ;

		// Scales the sprite to 640 wide and keeps its aspect, so 320 by 64 becomes 640 by 128.
		float fScaleRate = (640.0f / v3Scale.x );
		v3Scale.x *= fScaleRate;
		v3Scale.y *= fScaleRate;

		m_spriteSkillName.transform.localScale = v3Scale ;
		
		TweenAlpha.Begin( m_labelSkillName.gameObject, 0.0f, 1.0f ) ;
		TweenAlpha.Begin( m_spriteSkillName.gameObject, 0.0f, 1.0f ) ;

		// Starting from zero height, the sprite opens vertically to full size over 0.3s.
		TweenScale.Begin( m_spriteSkillName.gameObject, 0.0f, Vector3.Scale(v3Scale, Vector3.right)) ;
		Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin( m_spriteSkillName.gameObject, 0.3f, v3Scale )) ;

		// The label, not the object, slides from x 640 to the centre; the object is already
		// snapped to the show point at z -50.
		TweenPosition.Begin( m_labelSkillName.gameObject, 0.0f, m_v3BasePosition ) ;
		
		m_tpSkillName = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin( m_labelSkillName.gameObject, 0.3f, m_v3ShowPosition ) ) ;
		m_tpSkillName.method = bBounce? UITweener.Method.BounceIn: UITweener.Method.EaseInOut ;
		m_tpSkillName.ignoreTimeScale = false ;
		
		m_bRunning = true ;
		m_fTimer =  0.0f ;

		m_bTurn = true ;
	}
}
