/*
 * Plays one short battle effect animation on a sprite and then destroys its own GameObject. Init
 * picks the element, hides the sprite and can play the matching hit sound. Update then waits out
 * any delay, starts a one-shot animation and destroys the object once that animation stops.
 * InitTarget instead plays the targeting animation while fading the alpha out, and Update destroys
 * the object after the fixed target lifetime.
 */
using UnityEngine;

public class AttackEffect : MonoBehaviour
{
    public UISprite sprite;

    private float   fTime = 0.0f;
    private bool    m_bPlay = false;
    /// <summary>
    /// Indexed by the ELEMENT value, so the order of these names must match the enum order; TARGET
    /// is last, at index 5.
    /// </summary>
    private readonly static string[] EFFECT_IMG = { "AttackEffectNormal", "AttackEffectFire", "AttackEffectIce", "AttackEffectLight", "AttackEffectDark", "Targetting" };

    public enum ELEMENT
    {
        NORMAL,
        FIRE,
        ICE,
        LIGHT,
        DARK,
        TARGET,
    }

    /// <summary>
    /// -1 means no element has been set yet, and Update does nothing until Init or InitTarget sets
    /// one.
    /// </summary>
    private int m_iElement = -1;

    private bool m_bTarget = false;
    private float m_fTargetLifeTime = 0.6f;
	
    // Use this for initialization
	void Start ()
    {
		
	}
    public void Init(ELEMENT element, float fDelay, bool bSE)
    {
        Util.StopSpriteAnim(sprite);
        sprite.enabled = false;
        m_iElement = (int)element;
        // fTime starts at 0, so a delay of 0.3 leaves it at -0.3, and Update shows the effect only
        // after 0.3 s of frames have been added.
        fTime -= fDelay;    //手順移行の待機時間があっても即時再生

        if (bSE == true)
        {
            // TARGET has no case here, so it plays no sound.
            switch (element)
            {
                case ELEMENT.FIRE:
                    Util.PlaySEofFireDamage();
                    break;
                case ELEMENT.ICE:
                    Util.PlaySEofIceDamage();
                    break;
                case ELEMENT.LIGHT:
                    Util.PlaySEofLightDamage();
                    break;
                case ELEMENT.DARK:
                    Util.PlaySEofDarkDamage();

                    break;
                case ELEMENT.NORMAL:
                    Util.PlaySEofHitDamage();
                    break;
            }
        }
    }
    public void InitTarget()
    {
        Util.StopSpriteAnim(sprite);

        m_iElement = (int)ELEMENT.TARGET;
        fTime = 0.0f;
        m_bTarget = true;
        Util.PlaySpriteAnim(sprite, EFFECT_IMG[m_iElement], 12);

        //アニメさせて消す
        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(this.gameObject, m_fTargetLifeTime, 0f), UITweener.Method.BounceOut);
    }
	// Update is called once per frame
	void Update ()
    {
        fTime += Time.deltaTime;

        if(fTime > 0.0f && m_iElement != -1)
        {
            if(m_bTarget == false)
            {
                if (m_bPlay == false)
                {
                    int iFPS = 12;

                    if (m_iElement == (int)ELEMENT.NORMAL)
                    {
                        // Normal hits run at 24 frames per second, twice the rate of the other
                        // elements.
                        iFPS *= 2;    
                    }

                    this.sprite.enabled = true;
                    Util.PlaySpriteAnim1Shot(sprite, EFFECT_IMG[m_iElement], iFPS);
                    m_bPlay = true;
                }
                else if (Util.IsPlayingSpriteAnim(sprite) == false)
                {
                    GameObject.Destroy(gameObject);
                }
            }
            else
            {
                // Matches the 0.6 s alpha tween started in InitTarget, so the object is removed
                // once that fade has had its full time.
                if(fTime > m_fTargetLifeTime)
                {
                    GameObject.Destroy(gameObject);
                }
            }
        }
	}
}
