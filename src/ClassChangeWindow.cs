/*
 * Modal window that offers two next classes for one character. SetClassChangeCharacter fills the
 * labels from Const.CLASS_SKILL_INFO according to the character's class rank. BeginMessageWindow
 * resets the result to IGNORE, scales the window in and darkens the shade; either button records
 * CLASS_A or CLASS_B and closes through EndMessageWindow. Callers poll isRunning and the
 * IsSelectResult methods, while tween callbacks set the opened flag only once each animation ends.
 */
using UnityEngine;

/// <summary>
/// 「クラス解放＆変更」ウィンドウ表示クラス
/// </summary>
public class ClassChangeWindow : MonoBehaviour
{
	//タイトル
	public UILabel m_labelTitle;	
	//ランク情報
	public UILabel m_labelInfo;

	public UILabel m_labelClassATitle;
	public UILabel m_labelClassAInfo;
	public UILabel m_labelClassAButton;

	public UILabel m_labelClassBTitle;
	public UILabel m_labelClassBInfo;
	public UILabel m_labelClassBButton;
	
	private string m_strTitle;
	private string m_strInfo;
	private string m_strClassATitle;
	private string m_strClassAInfo;
	private string m_strClassAButton;
	private string m_strClassBTitle;
	private string m_strClassBInfo;
	private string m_strClassBButton;

	public GameObject m_goWindow;
	public GameObject m_goShade;
	public GameObject m_goCollision;

	public enum SELECT_RESULT {
		IGNORE,	//（数値は無意味）
		CLASS_A,//cA or 0 or left or false
		CLASS_B,//cB or 1 or right or true
	}
	private SELECT_RESULT selectResult { get; set; }
	public bool IsSelectResultIGNORE(){ return selectResult == SELECT_RESULT.IGNORE; }
	public bool IsSelectResultClassA(){ return selectResult == SELECT_RESULT.CLASS_A; }
	public bool IsSelectResultClassB(){ return selectResult == SELECT_RESULT.CLASS_B; }
	/// <summary>
	/// True only between BeginMessageWindow and EndMessageWindow; both button handlers ignore input
	/// while it is false.
	/// </summary>
	public bool isRunning{ get; private set;}

	/// <summary>
	/// 開始、ウィンドウは非表示に
	/// </summary>
	void Start()
	{
		// Runs the closing tween so the window starts at zero scale with a clear shade, then hides
		// the whole object.
		EndMessageWindow();
		gameObject.SetActive(false);
	}

	public void SetClassChangeCharacter( int iCharNum )
	{
		//個人情報をベースにする
		Player player = Player.instance;
		Character chara = player.characters[ iCharNum ];
		int iRank;

		//クラスランクから習得済ジョブ数を取得する(0..3)
		iRank = Util.GetClassRank( iCharNum );
		//新規ジョブ開放、ランク１につき２ジョブ(rank:0:cja[0]cjb[1] 1:cja[2]cjb[3])
		int[] iaJobClassId = new int[2]{ iRank*2 + 1, iRank*2 + 2 };
		Debug.Log( iaJobClassId[0]+"m"+iaJobClassId[1] );
		string[] s_JobClassName = new string[2] {
			Const.CLASS_SKILL_INFO[ iCharNum , iaJobClassId[ 0 ] , 0 ],
			Const.CLASS_SKILL_INFO[ iCharNum , iaJobClassId[ 1 ] , 0 ],
		};
		string[] s_JobClassInfo = new string[2]{
			Const.CLASS_SKILL_INFO[ iCharNum , iaJobClassId[ 0 ] , 1 ],
			Const.CLASS_SKILL_INFO[ iCharNum , iaJobClassId[ 1 ] , 1 ],
		};

		m_labelTitle.text  		= chara.name + " Transform Rank!";
		m_labelInfo.text 		= "Current Rank:" + Util.GetClassName( iCharNum );
		m_labelClassATitle.text = s_JobClassName[0];
		m_labelClassBTitle.text = s_JobClassName[1];
		m_labelClassAInfo.text 	= s_JobClassInfo[0];
		m_labelClassBInfo.text 	= s_JobClassInfo[1];
		// Each button caption repeats its class name.
		m_labelClassAButton.text = m_labelClassATitle.text;
		m_labelClassBButton.text = m_labelClassBTitle.text;
	}

	void Update()
	{
	}

	void OnClassAButton()
	{
		if(!isRunning) return;
		// Recorded before EndMessageWindow, which leaves selectResult untouched, so callers read
		// it after isRunning turns false.
		selectResult = SELECT_RESULT.CLASS_A;
		EndMessageWindow ();
		Util.PlaySEofDecision();
	}

	void OnClassBButton()
	{
		if(!isRunning) return;
		selectResult = SELECT_RESULT.CLASS_B;
		EndMessageWindow ();
		Util.PlaySEofDecision();
	}
	
	private bool m_bMessageWindowOpend;
	//ウィンドウが開いたと通知
	private void SetOpendMessageWindow()
	{
		m_bMessageWindowOpend = true;
	}
	//ウィンドウが閉じたと通知
	private void SetClosedMessageWindow()
	{
		m_bMessageWindowOpend = false;
	}

	/// <summary>
	/// ウィンドウが開いているか
	/// </summary>
	/// <returns></returns>
	public bool IsMessageWindowOpend()
	{
		return m_bMessageWindowOpend;
	}

	/// <summary>
	/// ウィンドウ表示時に演出
	/// </summary>
	public void BeginMessageWindow()
	{
		selectResult = SELECT_RESULT.IGNORE;
		// The zero-duration tween first snaps the scale to zero, so the 0.3 second tween always
		// grows from nothing regardless of the current scale.
		Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0, Vector3.zero)
			);
		TweenScale tweenScale = Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0.3f, Vector3.one)
			);
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_goShade, 0.3f, 0.5f)
			);

		isRunning = true;
		gameObject.SetActive(true);
		m_goCollision.SetActive(true);
		// The flag flips only when the tween finishes, so IsMessageWindowOpend lags isRunning by
		// about 0.3 seconds.
		tweenScale.callWhenFinished = "SetOpendMessageWindow";
		tweenScale.eventReceiver = gameObject;
	}
	/// <summary>
	/// ウィンドウ終了時に演出
	/// </summary>
	public void EndMessageWindow()
	{		
		// Mirrors BeginMessageWindow by snapping to full size before shrinking, so every close
		// animates from full scale.
		Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0, Vector3.one)
			);
		TweenScale tweenScale = Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0.3f, Vector3.zero)
			);
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_goShade, 0.3f, 0.0f)
			);
		isRunning = false;
		// Collision is disabled immediately while the window is still shrinking, and the object
		// itself stays active.
		m_goCollision.SetActive(false);
		tweenScale.callWhenFinished = "SetClosedMessageWindow";
		tweenScale.eventReceiver = gameObject;
	}
}
