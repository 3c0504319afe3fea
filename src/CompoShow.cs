/*
 * Plays the crafting animation as a timed phase machine. SetBaseEquip picks the two equipment
 * sprites, and BeginCompo or BeginRecompo arms the sequence. Update then advances it each frame: a
 * one-shot sprite animation, the two equipment images sliding together, a fade flash, then a fade
 * out. Callers poll IsEndCompoShow to learn when the sequence has finished. SetBaseEquip must be
 * called before the sequence reaches its slide step, because that step uses the sprite references
 * it caches.
 */
using UnityEngine;

public class CompoShow : MonoBehaviour {
	public	UISprite		m_spriteFade;
	public	GameObject 		m_goCompoEquipA = null;
	public	GameObject 		m_goCompoEquipB = null;
	public	UISprite		m_spriteJin;
	public	GameObject 		m_goSceneC = null;

	private	UISprite		m_spriteCompoEquipAIcon = null;
	private	UISprite		m_spriteCompoEquipAFrame = null;
	private	UISprite		m_spriteCompoEquipBIcon = null;
	private	UISprite		m_spriteCompoEquipBFrame = null;

	private float			m_fLengthRate = new float();
	private int				m_iMatCount = new int();
	private bool 			m_bStart = new bool();
	private bool			m_bEnd = new bool();
	private float 			m_fTimer = new float();
	private bool 			m_bRecompo = new bool();
	private enum  SHOW_PHASE{
		IGNORE,
		BEGIN,
		JIN,
		EQUIPMOVE,
		FLASH,
		END
	};
	/// <summary>
	/// Current step of the sequence; Update moves it forward from BEGIN to END and stays on END.
	/// </summary>
	private SHOW_PHASE		m_phase = new SHOW_PHASE ();
	
	private const float FADE_TIME = 4.0f;
	private const float RECOMPO_TIME = 1.0f;
	private const float BASE_LENGTH = 640.0f;

	// Use this for initialization
	void Start () {
		this.m_goCompoEquipA.SetActive (false);
		this.m_goCompoEquipB.SetActive (false);
	}

	// Base設定
	public void SetBaseEquip(EquipInv eInv){

		// Both objects must have children with these exact names. The references cached here are
		// later used by the fade tweens in Update.
		m_spriteCompoEquipAIcon = m_goCompoEquipA.transform.FindChild ("CreatedItemIcon").GetComponent<UISprite>();
		m_spriteCompoEquipAFrame = m_goCompoEquipA.transform.FindChild ("CreatedItemIconFrame").GetComponent<UISprite>();
		m_spriteCompoEquipBIcon = m_goCompoEquipB.transform.FindChild ("CreatedItemIcon").GetComponent<UISprite>();
		m_spriteCompoEquipBFrame = m_goCompoEquipB.transform.FindChild ("CreatedItemIconFrame").GetComponent<UISprite>();

		// Both images get the same icon and frame: "WeaponIcon" for weapons, "AccessoryIcon" for
		// anything else, with the frame chosen by rarity.
		m_spriteCompoEquipAIcon.spriteName = ( eInv.type == Const.EQUIP_TYPE_WEAPON ? "Weapon" : "Accessory") + "Icon";
		m_spriteCompoEquipAFrame.spriteName = Util.GetRealityFrameName (eInv.rarity);

		m_spriteCompoEquipBIcon.spriteName = m_spriteCompoEquipAIcon.spriteName;
		m_spriteCompoEquipBFrame.spriteName = m_spriteCompoEquipAFrame.spriteName;

		this.m_goCompoEquipA.SetActive (false);
		this.m_goCompoEquipB.SetActive (false);
		m_iMatCount = 0;
	}

	// 再コポーもする
	public void BeginRecompo(){
		// With a count of zero this becomes a full sequence from BEGIN. Otherwise it clears the
		// timer and end flag without changing m_phase, so Update resumes from whatever phase is
		// current.
		if (m_iMatCount == 0) {
			this.BeginCompo( false );
			return;
		}

		this.m_fLengthRate = 0.0f;
		this.m_bStart = true;
		this.m_fTimer = 0.0f;
		this.m_bEnd = false;

		this.m_bRecompo = true;
	}

	// 完成済みを行う用
	public void BeginCompo( bool bEquipScale = true ){
		this.m_fLengthRate = 1.0f;
		this.m_bStart = true;

		// A zero-length tween sets the fade sprite's alpha to 0 at once, so the sequence starts
		// with no flash left over from an earlier run.
		Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteFade.gameObject, 0.0f, 0.0f) );

		if( bEquipScale ){
		}

		this.m_fTimer = 0.0f;
		this.m_bEnd = false;
		this.m_bRecompo = false;

		this.m_phase = SHOW_PHASE.BEGIN;
	}

	// Update is called once per frame
	void Update () {
		bool bGrowPlay = false;
		if (m_bStart) {
			// The timer is reset on every phase change, so each threshold below is measured from
			// the start of its own phase.
			m_fTimer += Time.deltaTime;

			switch (m_phase) {
			case SHOW_PHASE.BEGIN:
				Util.PlaySpriteAnim1Shot (m_spriteJin, "CompoMozi", 8);
				m_phase = SHOW_PHASE.JIN;
				m_fTimer = 0.0f;
				break;
			case SHOW_PHASE.JIN:
				// Waits for the one-shot animation to finish and for at least 0.4 s to pass. Both
				// conditions must hold.
				if (Util.IsPlayingSpriteAnim (m_spriteJin) == false && m_fTimer > 0.4f) {
					m_phase = SHOW_PHASE.EQUIPMOVE;
					// Image A starts 400 units above centre and B 400 below, and both tween to the
					// local origin in 0.3 s.
					Util.SetPosY (m_goCompoEquipA.transform, 400);
					Util.SetPosY (m_goCompoEquipB.transform, -400);
					Util.UITweenerPreBegin( TweenPosition.Begin( this.m_goCompoEquipA, 0.3f, Vector3.zero), UITweener.Method.EaseOut);
					Util.UITweenerPreBegin( TweenPosition.Begin( this.m_goCompoEquipB, 0.3f, Vector3.zero), UITweener.Method.EaseOut);

					// Each zero-length tween snaps alpha to 0 so the 0.5 s tween that follows
					// fades in from fully transparent; in the reverse order the images would jump
					// straight to visible.
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipAFrame.gameObject, 0.0f, 0.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipAIcon.gameObject, 0.0f, 0.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipBFrame.gameObject, 0.0f, 0.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipBIcon.gameObject, 0.0f, 0.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipAFrame.gameObject, 0.5f, 1.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipAIcon.gameObject, 0.5f, 1.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipBFrame.gameObject, 0.5f, 1.0f) );
					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteCompoEquipBIcon.gameObject, 0.5f, 1.0f) );

					m_goCompoEquipA.SetActive (true);
					m_goCompoEquipB.SetActive (true);
					m_fTimer = 0.0f;
				}
				break;
			case SHOW_PHASE.EQUIPMOVE:
				// Starts at 0.4 s, after the 0.3 s slide has finished. It turns scene C on, hides
				// the animation sprite's grandparent, and fades the flash sprite to opaque over
				// 0.25 s.
				if( m_fTimer >= 0.4f ){
					this.m_goSceneC.SetActive( true );
					this.m_spriteJin.transform.parent.parent.gameObject.SetActive( false );
					m_phase = SHOW_PHASE.FLASH;
					Util.UITweenerPreBegin (TweenAlpha.Begin (this.m_spriteFade.gameObject, 0.25f, 1.0f), UITweener.Method.Linear );
					m_fTimer = 0.0f;
				}
				break;
			case SHOW_PHASE.FLASH:
				// At 0.3 s the flash is fully opaque, so the equipment images are hidden behind it
				// before it fades out over 0.3 s. Clearing m_bStart stops further updates.
				if( m_fTimer >= 0.3f ){
					this.m_goCompoEquipA.SetActive( false );
					this.m_goCompoEquipB.SetActive( false );

					Util.UITweenerPreBegin( TweenAlpha.Begin( this.m_spriteFade.gameObject, 0.3f, 0.0f) );
					m_phase = SHOW_PHASE.END;
					m_bStart = false;
					m_bEnd = true;

				}
				break;

			case SHOW_PHASE.END:
				break;
			}
		}
	}
	
	// 終わったかのする用
	public bool IsEndCompoShow(){ return this.m_bEnd; }
}
