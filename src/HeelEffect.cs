/*
 * Shows a healing effect at a position. Init fades sprite A out over 0.5s, plays sprite B's
 * animation once, flashes the target sprite's colour back and forth, and optionally plays the
 * healing sound. When A's fade ends it calls EndHeelEffect, which resets the target colour and
 * destroys the effect.
 */
using UnityEngine;

public class HeelEffect : MonoBehaviour {

	public UISprite m_spriteEffectA ;
	public UISprite m_spriteEffectB ;

	public UISprite m_spriteTarget ;

	float fTime ;
	bool m_bPlay ;

	int m_iElement = -1 ;

	static Color BASE_COLOR = new Color(0.5f, 0.5f, 0.5f) ;
	static Color FLASH_COLOR = new Color(0.5f, 0.7f, 0.7f);

	public void Init( UISprite target, float x, float y, bool bSE ){
		Vector3 v3 = transform.localPosition;
		v3.x = x ;
		v3.y = y ;
		v3.z = 0.0f ;
		transform.localPosition = v3 ;
		
		var comp = Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin( m_spriteEffectA.gameObject, 0.5f, 0.0f ), UITweener.Method.BounceOut) ;
		comp.eventReceiver = this.gameObject ;
		comp.callWhenFinished = "EndHeelEffect" ;
		
		Util.PlaySpriteAnim1Shot( m_spriteEffectB, "HeelEffectB", 6 ) ;

		m_spriteTarget = target ;

		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin( m_spriteTarget.gameObject, 0.25f, FLASH_COLOR ), UITweener.Style.PingPong, UITweener.Method.BounceOut) ;

		if( bSE ){
			Util.PlaySEofHealing();
		}		
	}

	public void Init( UISprite target, bool bSE ){
		Init( target, target.transform.localPosition.x, target.transform.localPosition.y, bSE ) ;
	}

	void EndHeelEffect(){ 
		// Restarts the target's colour tween as a 0.01s one to BASE_COLOR, which ends the
		// ping-pong flash before the effect is destroyed.
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin( m_spriteTarget.gameObject, 0.01f, BASE_COLOR ), UITweener.Style.Once, UITweener.Method.EaseInOut) ;
		Destroy( gameObject ) ;
	}
	
}
