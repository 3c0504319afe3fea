/*
 * Shows one floating damage text. Begin sets the child label's text, colour and position, then
 * per-frame actions chain: a delay, a 0.2-second bounce-in, a 0.3-second hold and a 0.2-second
 * fade, after which the object destroys itself. ChangeAction resets the shared timer and calls the
 * new action at once, so each action's zero-time branch runs exactly once. Outside the delay the
 * text drifts sideways.
 */
using UnityEngine;

public class DamageNumAction : MonoBehaviour {

	//================================================================================
	// 定数
	//================================================================================
	private const float BEGIN_TIME = 0.2f;
	private const float WAIT_TIME = 0.3f;
	private const float END_TIME = 0.2f;
	
	/// <summary>
	/// Equals BEGIN_TIME + WAIT_TIME + END_TIME, and is the length of the grow tween started in
	/// BeginAction.
	/// </summary>
	private const float ALL_TIME = 0.7f;
	
	/// <summary>
	/// Each value is a sign for the drift direction; RIGHT and ENEMY_SIDE share 1, LEFT and
	/// PLAYER_SIDE share -1.
	/// </summary>
	public enum BOUND_DUR {
		RIGHT = 1,
		LEFT = -1,
		ENEMY_SIDE = 1,
		PLAYER_SIDE = -1,
	}
	//================================================================================

	//================================================================================
	// 変数
	//================================================================================
	// 消えるまでの時間をカウントする
	float m_fActionTime;
	float m_fDelayTime;

	public BOUND_DUR boundDir { get; set; }

	private UILabel m_labelNum;
	
	private Util.ActionFunc m_funcAction;
	
	private Vector3 m_v3BaseScale = Vector3.zero;
	
	private float m_fScale = 1.2f;
	//================================================================================
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// アクション
		if (m_funcAction != null) {
			m_funcAction(); 
			// Time is added after the call, so an action entered through ChangeAction during it
			// sees 0.0 on that first run and a positive value from the next frame.
			m_fActionTime += Time.deltaTime;
		}

		if (m_funcAction != this.DelayAction) {
			// Drifts 150 units per second, for example about 2.5 units per frame at 60 fps,
			// leftward when boundDir is -1.
			Util.AddPosX(transform, 150.0f * Time.deltaTime * (int)boundDir);
		}
	}
	
	// 開始位置の座標リストを指定
	public void Begin(int iNum, Vector3 v3) {
		Begin(iNum, v3.x, v3.y);
	}

	public void Begin(int iNum, Vector3 v3, Color c) {
		Begin(iNum, v3.x, v3.y, c, 0);
	}
	
	// 開始位置の座標リストを指定
	public void Begin(int iNum, float x, float y, float fDelayTime) {
		Begin(iNum, x, y, Color.white, fDelayTime);
	}

	public void Begin(int iNum, float x, float y) {
		Begin(iNum, x, y, Color.white, 0);
	}
	
	public void Begin(int iNum, float x, float y, Color c, float fDelayTime = 0) {
		Begin(iNum.ToString(), x, y, c, fDelayTime);
	}
	
	// 開始位置の座標リストを指定
	public void Begin(string istrText, Vector3 v3) {
		Begin(istrText, v3.x, v3.y);
	}
	
	public void Begin(string istrText, Vector3 v3, Color c) {
		Begin(istrText, v3.x, v3.y, c, 0);
	}
	
	// 開始位置の座標リストを指定
	public void Begin(string istrText, float x, float y, float fDelayTime) {
		Begin(istrText, x, y, Color.white, fDelayTime);
	}

	public void Begin(string istrText, float x, float y) {
		Begin(istrText, x, y, Color.white, 0);
	}
	
	public void Begin(string istrText, float x, float y, Color c, float fDelayTime = 0) {
		
		m_labelNum = transform.FindChild("NumLabel").GetComponent<UILabel>();
		// When the child has no UILabel, the object removes itself and no action starts.
		if (m_labelNum == null) {
			Destroy(gameObject);
			return;
		}
		m_labelNum.text = istrText;
		m_labelNum.color = c;
		
		Vector3 v3 = transform.localPosition;
		v3.x = x;
		v3.y = y;
		v3.z = -1.0f;
		transform.localPosition = v3;
		
		// 基準サイズを格納
		m_v3BaseScale = transform.localScale;
		
		// Starts invisible; BeginAction raises the alpha once the delay has passed.
		TweenAlpha.Begin(gameObject, 0.0f, 0.0f);
		
		m_fDelayTime = fDelayTime;
		ChangeAction(DelayAction);
	}

	private void ChangeAction(Util.ActionFunc func)
	{
		m_fActionTime = 0.0f;
		m_funcAction = func;
		if (m_funcAction != null) m_funcAction();
	}

	private void BeginAction()
	{
		if (m_fActionTime == 0.0f) {
			TweenAlpha.Begin(gameObject, 0.0f, 0.0f);
			
			Util.UITweenerPreBegin(TweenAlpha.Begin(gameObject, 0.000002f, 1.0f)).method = UITweener.Method.BounceIn;
			
			TweenScale.Begin(gameObject, 0.0f, m_v3BaseScale);
			
			TweenPosition tp = m_labelNum.GetComponent<TweenPosition>();
			tp.Reset();
			tp.enabled = true;
			
			// Grows from the base scale to 1.2 times it over the full 0.7 seconds, spanning the
			// hold and the fade.
			Util.UITweenerPreBegin(TweenScale.Begin(gameObject, ALL_TIME, m_v3BaseScale * m_fScale)).method = UITweener.Method.BounceIn;
		}else if (m_fActionTime > BEGIN_TIME) {
			ChangeAction(WaitAction);
		}
	}

	private void WaitAction()
	{
		if (m_fActionTime > WAIT_TIME) {
			ChangeAction(EndAction);
		}
	}

	private void EndAction()
	{
		if (m_fActionTime == 0.0f) {
			TweenAlpha ta = TweenAlpha.Begin(gameObject, END_TIME, 0.0f);
			ta.method = UITweener.Method.BounceIn;
			ta.ignoreTimeScale = false;
		}else if (m_fActionTime > END_TIME) {
			// Clearing the action first makes IsRunning report false before the object is
			// destroyed.
			ChangeAction(null);
			Destroy(gameObject);
		}
	}
	
	private void DelayAction()
	{
		if (m_fActionTime > m_fDelayTime) {
			ChangeAction(BeginAction);
		}
	}
	
	public bool IsRunning()
	{
		return (m_funcAction != null);
	}
}
