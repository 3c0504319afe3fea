/*
 * Plays the stage-clear sound and runs a logo sprite through per-frame phases: after a lag a
 * one-shot "Clear_A" animation, then "Clear_B" once that stops, then idling until End fades it out
 * and destroys the object.
 */
using UnityEngine;

public class ClearLogo : MonoBehaviour {

	public UISprite m_spriteLogo;

	float m_fTime;

	int m_iPhase;

	float m_fSETime;

	/// <summary>
	/// Seconds for End's fade-out, the wait before Clear_A appears, and the time after Begin until
	/// IsSEEnded turns true.
	/// </summary>
	float fEndTime = 0.3f;
	float fLagTime = 0.5f;
	float fSETime = 4.5f;

	// Use this for initialization
	void Start () {
		m_iPhase = 0;
		m_fTime = 0.0f;
		
		Hide();

		Begin();
	}
	
	public void Begin()
	{
		m_fSETime = 0.0f;

		Util.PlaySEofStageClear();

		m_iPhase = 1;
		m_fTime = 0.0f;
	}

	public void End()
	{
		m_iPhase = 0;
		m_fTime = 0.0f;

		TweenAlpha t = Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteLogo.gameObject, fEndTime, 0.0f));
		t.eventReceiver = gameObject;
		t.callWhenFinished = "Ended";
	}
	
	void Ended()
	{
		Hide();
		Destroy(gameObject);
	}
	
	void Hide()
	{
		Util.StopSpriteAnim(m_spriteLogo);
		m_spriteLogo.enabled = false;
	}
	
	void Show()
	{
		m_spriteLogo.enabled = true;
	}

	// Update is called once per frame
	void Update () {

		m_fTime += Time.deltaTime;
		m_fSETime += Time.deltaTime;

		switch(m_iPhase) {
		case 1:
			if(m_fTime > fLagTime) {
				m_iPhase++;
				m_fTime = 0.0f;
				
				Util.PlaySpriteAnim1Shot(m_spriteLogo, "Clear_A", 6);
				
				// Raises the parent's alpha to 1 within 0.001 seconds so it does not hide the
				// shown sprite.
				Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteLogo.transform.parent.gameObject, 0.001f, 1.0f));
				Show();
			}
			break;
		case 2:
			if(!Util.IsPlayingSpriteAnim(m_spriteLogo)) {
				m_iPhase++;
				m_fTime = 0.0f;
			}
			break;
		case 3:
			m_iPhase++;
			m_fTime = 0.0f;
			
			Util.PlaySpriteAnim1Shot(m_spriteLogo, "Clear_B", 12);

			break;
		case 4:
			break;
		}
	}

	public bool IsActive()
	{
		// True in every phase from 1 to 4, including the idle phase 4.
		return !(m_iPhase == 0);
	}
	
	public bool IsSEEnded()
	{
		return(m_fSETime > fSETime);
	}
}
