/*
 * Animates an item-pickup popup. A caller runs Begin, which parents the popup and lays out its
 * label, icon and frame from the label's width. Begin then makes the popup invisible at the start
 * point and sets phase 1. Update drives the rest: the popup rises 80 units while fading in, holds,
 * then shrinks while moving to the end point. Last it pulses the TreasureIcon object and destroys
 * itself. m_iPhase stays 0 until Begin, so Update does nothing before then.
 */
using UnityEngine;

public class GetItem : MonoBehaviour {

	int m_iPhase;
	float m_fTime ;

	Vector3 m_v3BeginPosition ;
	Vector3 m_v3EndPosition ;

	UISprite m_spriteIcon ;
	UISprite m_spriteFrame ;

	/// <summary>
	/// WEAPON and METAL share values with _EQUIP and _MATERIAL, so SetItemType's cases for the
	/// underscored names handle them too. NON matches no case and leaves the icon sprite unchanged.
	/// </summary>
	public enum ICON_TYPE{
		NON = 0,
		_EQUIP= 1,
		WEAPON = 1,
		ACCESSORY = 2,
		_MATERIAL = 3, METAL = 3,
		PLANT = 4,
		WATER = 5,
		JEWEL = 6,
		VIRUS = 7,
		COIN = 8,
		EXP = 9,
	};
	ICON_TYPE m_iconType;

	float m_fBeginningTime = 0.3f ;	// 操作ポップが移動するのにかかる時間
	float m_fWaitingTime = 0.5f ;	// 静止状態が続く時間
	float m_fEndingTime = 0.3f ;	// 終了にかかる時間

	float m_fPopupLength = 80.0f ;		// 飛び出す長さ

	int m_iReality = -1 ;

	// Use this for initialization
	void Start () {

		m_spriteIcon = transform.FindChild( "icon" ).GetComponent<UISprite>() ;
		m_spriteFrame = transform.FindChild( "frame" ).GetComponent<UISprite>() ;

	}

	// Update is called once per frame
	void Update () {
		m_fTime += Time.deltaTime ;

		switch( m_iPhase ){
		// Runs once. It targets 80 units above the current position, which Begin set to the begin
		// position with a zero-length tween.
		case 1:
			// ポップ開始する

			Vector3 v3 = transform.localPosition;
			v3.y += m_fPopupLength ;
		
			TweenPosition tp = TweenPosition.Begin(this.gameObject, m_fBeginningTime, v3 ) ;
			tp.method = UITweener.Method.BounceIn ;
			tp.ignoreTimeScale = false ;
			
			TweenAlpha ta = TweenAlpha.Begin( this.gameObject, m_fBeginningTime, 1.0f ) ;
			ta.method = UITweener.Method.EaseInOut ;
			ta.ignoreTimeScale = false ;

			m_fTime = 0.0f ;
			m_iPhase++ ;
			break ;
		case 2:
			// ポップに入っている．．．　フェイズ移行
			if( m_fTime > m_fBeginningTime + m_fWaitingTime ){
				m_fTime = 0.0f ;
				m_iPhase++ ;
			}
			break ;

		case 3:
			// 仕舞う
			Vector3 v3end = m_v3EndPosition;
			TweenPosition tpend = TweenPosition.Begin(this.gameObject, m_fEndingTime, v3end ) ;
			tpend.method = UITweener.Method.EaseInOut ;
			tpend.ignoreTimeScale = false ;
			

			// The scale tween runs 0.36s, a little longer than the 0.3s move.
			TweenScale tsend = TweenScale.Begin( this.gameObject, m_fEndingTime*1.2f, Vector3.zero ) ;
			tsend.method = UITweener.Method.EaseInOut ;
			tsend.ignoreTimeScale = false ;
			
			m_fTime = 0.0f ;
			m_iPhase++ ;
			break ;
		case 4:
			if( m_fTime > m_fEndingTime ){
				GameObject goTreasureIcon = GameObject.Find( "TreasureIcon" );
				if( goTreasureIcon != null )
				{
					// Snaps the treasure icon to 1.7, then tweens it to 2.0 over 0.3s as the item
					// arrives. Nothing happens if no object is named TreasureIcon.
					TweenScale.Begin( goTreasureIcon, 0.0f, new Vector3(1.7f, 1.7f, 1.0f) ) ;
					TweenScale tsTreasureIcon = TweenScale.Begin( goTreasureIcon, 0.3f, new Vector3(2.0f, 2.0f, 1.0f) ) ;
					tsTreasureIcon.method = UITweener.Method.BounceIn ;
					tsTreasureIcon.ignoreTimeScale = false ;
				}

				Destroy( gameObject ) ;
				// 消滅する
			}
			break ;
		}
	}

	public void Begin( GameObject goBase, string text, ICON_TYPE iconType, int iReality, Vector3 v3BeginPosition, Vector3 v3EndPosition ){
		m_v3BeginPosition = v3BeginPosition;
		m_v3EndPosition = v3EndPosition ;

		transform.parent = goBase.transform;
		transform.localScale = Vector3.one ;

		var label = GetComponentInChildren<UILabel>() ;
		label.text = text ;
		label.pivot = UIWidget.Pivot.Left ;

		// This is the label width in parent units. With a left pivot, placing the label at -w/2+20
		// centres the text on x=20, and the icon goes 36 units left of the label's start. For
		// w=200 the label sits at -80 and the icon and frame at -116.
		float w = label.relativeSize.x * label.transform.localScale.x  ;

		Util.SetPosX( label.transform, -w*0.5f+20.0f ) ;

		float x = -w*0.5f - 16.0f ;
		m_iReality = iReality ;
		m_iconType = iconType ;
		SetItemType( x ) ;

		TweenAlpha.Begin( this.gameObject, 0.0f, 0.0f ) ;
		TweenPosition.Begin( this.gameObject, 0.0f, m_v3BeginPosition ) ;

		m_iPhase = 1 ;
	}

	public void SetItemType( float fPosX ){
		// Looks the children up again so this works even when Begin runs before Start has.
		m_spriteIcon = transform.FindChild( "icon" ).GetComponent<UISprite>() ;
		m_spriteFrame = transform.FindChild( "frame" ).GetComponent<UISprite>() ;

		Util.SetPosX( m_spriteIcon.transform, fPosX ) ;
		Util.SetPosX( m_spriteFrame.transform, fPosX ) ;

		UISprite spI = m_spriteIcon ;
		UISprite spF = m_spriteFrame ;

		if( m_iReality >= 0 ){
			spF.spriteName = Util.GetRealityFrameName(m_iReality) ;
		} else {
			// A negative reality hides the frame and shows only the icon.
			spF.gameObject.SetActive( false ) ;
		}

		spF.transform.localScale = new Vector3( 64.0f, 64.0f, 1.0f ) ;
		spI.transform.localScale = spF.transform.localScale ;

		switch( m_iconType ){
		case ICON_TYPE._EQUIP:
			spI.spriteName = "WeaponIcon" ;
			break ;
		case ICON_TYPE.ACCESSORY:
			spI.spriteName = "AccessoryIcon" ;
			break ;
		case ICON_TYPE._MATERIAL:
			spI.spriteName = "MetalIcon" ;
			break ;
		case ICON_TYPE.PLANT:
			spI.spriteName = "PlantIcon" ;
			break ;
		case ICON_TYPE.WATER:
			spI.spriteName = "WaterIcon" ;
			break ;
		case ICON_TYPE.JEWEL:
			spI.spriteName = "JewelIcon" ;
			break ;
		case ICON_TYPE.VIRUS:
			spI.spriteName = "VirusIcon" ;
			break ;
		case ICON_TYPE.COIN:
			spI.spriteName = "CoinMark" ;
			// Coins draw at 48 by 48 instead of 64.
			Vector3 scaleC = spI.transform.localScale * 0.75f ;
			spI.transform.localScale = scaleC ;
			break ;
		case ICON_TYPE.EXP:
			spI.spriteName = "EXPicon" ;
			Vector3 scaleE = spI.transform.localScale ;
			// EXP ignores the 64 size and uses twice its atlas sprite size.
			scaleE.y = spI.GetAtlasSprite().outer.height*2.0f ;
			scaleE.x = spI.GetAtlasSprite().outer.width*2.0f ;
			spI.transform.localScale = scaleE ;
			break ;
		}
	}

}
