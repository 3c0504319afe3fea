/*
 * Drives one material lab icon. Start takes the material type from the object name and puts the
 * lab in the released state. SetCenterPressed swaps the icon for a cover and EXP bar and starts a
 * looping guide sprite, and SetCenterReleased reverses this. Tween finish callbacks, named by
 * string, chain the guide steps and hide whichever of icon or cover has faded out.
 */
using UnityEngine;
using System.Collections.Generic;


public class LaboData : MonoBehaviour {

    static Dictionary<string, int> dic;

    public UISprite spriteMatIcon;
	public UISprite spriteMatIconCover;
	public GameObject goMatEXP;
	public UISprite spriteMatEXPBar;
	public UILabel labelMatLv;

    public const float FADE_TIME = 0.2f;

    public GameObject goLaboGuide;
    /// <summary>
    /// Each guide step checks this flag when a tween finishes, and once it is false the loop stops
    /// after the current tween.
    /// </summary>
    bool m_bCenterTap = false;
    const float UP_TIME = 0.2f;
    const float MOVE_TIME = 1;
    Vector3 UP_GAP = Vector3.up * 1;
    /// <summary>
    /// Guide targets are offsets: the center comes from SetCenterPos, and the lab itself is zero.
    /// </summary>
    Vector3 m_vCenterPos;
    Vector3 m_vLaboPos;

    TweenPosition m_tweenPos;
    float m_fGapTime = 0.0f;

    public int m_iMaterialType = 0;

	// Use this for initialization
	void Start () {
		m_vLaboPos = Vector3.zero;
		SetCenterReleased();

        // Any name not listed leaves m_iMaterialType at 0.
        switch (gameObject.name)
        {
            case "MetalLabo":
                m_iMaterialType = Const.ITEM_TYPE_METAL;
                break;
            case "JewelLabo":
                m_iMaterialType = Const.ITEM_TYPE_JEWEL;
                break;
            case "PlantLabo":
                m_iMaterialType = Const.ITEM_TYPE_PLANT;
                break;
            case "LiquidLabo":
                m_iMaterialType = Const.ITEM_TYPE_WATER;
                break;
            case "VirusLabo":
                m_iMaterialType = Const.ITEM_TYPE_VIRUS;
                break;
        }
	}
	
	public void SetCenterPos( Vector3 v3Pos )
	{
		// Stored relative to this lab with z flattened, e.g. center (100,50,5) with the lab at
		// (40,10,0) gives (60,40,0).
		m_vCenterPos = v3Pos - transform.localPosition;
		m_vCenterPos.z = 0;
	}

	public void SetCenterPressed( float fGapTime )
	{
		m_bCenterTap = true;

		Util.SetPos(goLaboGuide.transform, Vector3.zero);
		m_tweenPos = Util.UITweenerPreBegin(TweenPosition.Begin(goLaboGuide, Random.Range(0, 0.4f), Vector3.one));
		m_tweenPos.callWhenFinished = "BeginGuide";
		m_tweenPos.eventReceiver = gameObject;

		m_fGapTime = fGapTime;
		BeginGuide();
		
		ShowCover();
		
		// The cover fades in, and once it is opaque HideIcon turns off the icon underneath.
		var matCover = Util.UITweenerPreBegin(TweenAlpha.Begin(spriteMatIconCover.gameObject, FADE_TIME, 1));
		matCover.eventReceiver = gameObject;
		matCover.callWhenFinished = "HideIcon";
		
        Util.UITweenerPreBegin(TweenAlpha.Begin(goMatEXP, FADE_TIME, 1));
        Util.UITweenerPreBegin(TweenAlpha.Begin(goLaboGuide, FADE_TIME, 1));

        m_fGapTime = 0.0f;
	}

	public void SetCenterReleased()
	{
		m_bCenterTap = false;

        EndGuid();

		ShowIcon();
		
		// The reverse of a press: the icon is shown first, then the cover fades out, and HideCover
		// turns off the cover and EXP group when the fade ends.
		var matCover = Util.UITweenerPreBegin(TweenAlpha.Begin(spriteMatIconCover.gameObject, FADE_TIME, 0));
		matCover.eventReceiver = gameObject;
		matCover.callWhenFinished = "HideCover";

        Util.UITweenerPreBegin(TweenAlpha.Begin(goMatEXP, FADE_TIME, 0));
        Util.UITweenerPreBegin(TweenAlpha.Begin(goLaboGuide, FADE_TIME, 0));
	}
	
	void HideIcon()
	{
		spriteMatIcon.gameObject.SetActive(false);
	}
	
	void ShowIcon()
	{
		spriteMatIcon.gameObject.SetActive(true);
	}
	
	void HideCover()
	{
		goMatEXP.SetActive(false);
		spriteMatIconCover.gameObject.SetActive(false);
	}
	
	void ShowCover()
	{
		goMatEXP.SetActive(true);
		spriteMatIconCover.gameObject.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetData(float fRate, int iLV)
	{
		// fRate carries the level in its integer part, e.g. fRate 3.25 with iLV 3 fills a quarter
		// of the bar.
		spriteMatEXPBar.fillAmount = fRate - iLV;
		labelMatLv.text = "Lv" + iLV;
	}
	
	void OnClickLabo()
	{
		
	}
		
	/// <summary>
	/// Head of the loop: the guide is placed above the center and made transparent, then
	/// BeginGuideDown drops it, BeginMoveGuide slides it to the lab in one second, and BeginGuideUp
	/// lifts and fades it before coming back here.
	/// </summary>
	void BeginGuide()
	{
		Util.SetPos(goLaboGuide.transform, m_vCenterPos + UP_GAP);
		goLaboGuide.GetComponent<UISprite>().alpha = 0;
		BeginGuideDown();
	}
	
	void EndGuid()
	{
        Util.UITweenerPreBegin(TweenAlpha.Begin(goLaboGuide, 0.00001f, 0));
	}
	
	/// <summary>
	/// If both flags are set, only the fade-in runs. When the position tween finishes, it calls
	/// strNextFunc on this object.
	/// </summary>
	void SetTweenAnim(Vector3 MovePos, float fMoveTime, string strNextFunc, bool m_bFadeIn = false, bool m_bFadeOut = false)
	{
        if (m_bFadeIn)
        {
            Util.UITweenerPreBegin(TweenAlpha.Begin(goLaboGuide, 0.2f, 1));
        }
        else if (m_bFadeOut)
        {
            Util.UITweenerPreBegin(TweenAlpha.Begin(goLaboGuide, 0.2f, 0));
        }
		m_tweenPos = Util.UITweenerPreBegin(TweenPosition.Begin(goLaboGuide, fMoveTime, MovePos));
		m_tweenPos.callWhenFinished = strNextFunc;
		m_tweenPos.eventReceiver = gameObject;		
	}
	
	void BeginGuideDown()
	{
		if( m_bCenterTap == false ) return;
		
		SetTweenAnim(m_vCenterPos, 0.2f + m_fGapTime, "BeginMoveGuide", true, false);
		m_tweenPos.method = UITweener.Method.BounceIn;
	}
	
	void BeginMoveGuide()
	{
		if( m_bCenterTap == false ) return;
		
		SetTweenAnim(m_vLaboPos, MOVE_TIME, "BeginGuideUp");
		m_tweenPos.method = UITweener.Method.EaseOut;
	}
	
	void BeginGuideUp()
	{
		if( m_bCenterTap == false ) return;
				
		SetTweenAnim(m_vLaboPos + UP_GAP, 0.2f, "BeginGuide", false, true);
		m_tweenPos.method = UITweener.Method.EaseOut;
	}
	
	void BeginGuideBack()
	{
		if( m_bCenterTap == false ) return;
	
		SetTweenAnim(m_vCenterPos + UP_GAP, MOVE_TIME, "BeginGuideDown");
	}
	
}
