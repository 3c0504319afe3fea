/*
 * Turns a menu button's two background objects in steps of 360/26 degrees (about 13.85). Each step
 * tweens both objects to the shadow's next rotation over 0.2 to 0.6 s, then waits 1 to 1.6 s
 * before the next step.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour, IReusable {

	public GameObject bg_on;
	public GameObject bg_shadow;
	public float m_fNextRotTime = 0f;
	public float m_f1RotAngle = 360 * (1 / 26.0f);
	// Use this for initialization
	void Start () {
		Initialize ();
	}
	
	// Update is called once per frame
	void Update () {
		m_fNextRotTime -= Time.deltaTime;
		if( m_fNextRotTime <= 0f )
		{
			// The shadow is rotated and then restored so that only the target rotation is read;
			// the tweens do the actual turning.
			Quaternion start = bg_shadow.transform.rotation;
			bg_shadow.transform.Rotate(Vector3.back, m_f1RotAngle);
			Quaternion end = bg_shadow.transform.rotation;
			bg_shadow.transform.rotation = start;
			
			float t = Random.Range(0.2f, 0.6f);
			TweenRotation.Begin (bg_shadow, t, end);
			TweenRotation.Begin (bg_on, t, end);

			RotTimeUpdate ();
		}
	}

	void RotTimeUpdate(){
		m_fNextRotTime = 1f + Random.Range (0f, 0.6f);
	}

	public void Initialize()
	{
		Reinitialize ();
	}
	
	public void Reinitialize()
	{
		m_fNextRotTime = 0f;
		RotTimeUpdate ();
	}
	
	public void Show()
	{
	}
	
	public void Hide()
	{
	}
	
	public void Cleanup()
	{
	}
}
