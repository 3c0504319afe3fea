using UnityEngine;

/// <summary>
/// 共通メッセージウィンドウ表示クラス (OK / Yes・No / ボタンなし)
/// </summary>
public class CommonMessageWindow : MonoBehaviour
{
	//メッセージ
	public UILabel m_labelMessage;
	//ウィンドウの背景 (SetMessageの幅と高さ)
	public UISprite m_spriteWindow;

	//ボタン (UIButtonMessageでこのウィンドウのハンドラを呼ぶ)
	public UIButtonMessage m_buttonOK;
	public UIButtonMessage m_buttonYes;
	public UIButtonMessage m_buttonNo;
	public UILabel m_labelOK;
	public UILabel m_labelYes;
	public UILabel m_labelNo;

	public GameObject m_goWindow;
	public GameObject m_goShade;
	public GameObject m_goCollision;

	/// <summary>
	/// Stays IGNORE from each BeginMessageWindow until a button is pressed; closing from code
	/// leaves it IGNORE. OK and YES are the same positive answer.
	/// </summary>
	private enum SELECT_RESULT {
		IGNORE,	//（数値は無意味）
		YES,	//OK or Yes
		NO,
	}
	private SELECT_RESULT selectResult { get; set; }
	public bool IsSelectResultOK(){ return selectResult == SELECT_RESULT.YES; }
	public bool IsSelectResultYES(){ return selectResult == SELECT_RESULT.YES; }
	public bool IsSelectResultNO(){ return selectResult == SELECT_RESULT.NO; }
	public bool isRunning{ get; private set;}

	/// <summary>
	/// ボタンの登録、ウィンドウは非表示に
	/// </summary>
	void Awake()
	{
		m_buttonOK.target = gameObject;
		m_buttonOK.functionName = "OnOKButton";
		m_buttonYes.target = gameObject;
		m_buttonYes.functionName = "OnYesButton";
		m_buttonNo.target = gameObject;
		m_buttonNo.functionName = "OnNoButton";

		isRunning = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// メッセージとウィンドウの大きさ
	/// </summary>
	public void SetMessage(string text, float width, float height)
	{
		m_labelMessage.text = text;
		m_spriteWindow.transform.localScale = new Vector3(width, height, 1.0f);
	}

	/// <summary>
	/// 通常のパネル(画面中央)に戻す
	/// </summary>
	public void SetNormalPanel()
	{
		m_goWindow.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// OKボタンのみ
	/// </summary>
	public void SetSelectTypeOK(string strOK)
	{
		SetButton(m_buttonOK, m_labelOK, strOK);
		SetButton(m_buttonYes, m_labelYes, null);
		SetButton(m_buttonNo, m_labelNo, null);
	}

	/// <summary>
	/// Yes・Noボタン
	/// </summary>
	public void SetSelectTypeYesNo(string strYes, string strNo)
	{
		SetButton(m_buttonOK, m_labelOK, null);
		SetButton(m_buttonYes, m_labelYes, strYes);
		SetButton(m_buttonNo, m_labelNo, strNo);
	}

	/// <summary>
	/// ボタンなし(呼び出し側がEndMessageWindowで閉じる)
	/// </summary>
	public void SetSelectTypeNon()
	{
		SetButton(m_buttonOK, m_labelOK, null);
		SetButton(m_buttonYes, m_labelYes, null);
		SetButton(m_buttonNo, m_labelNo, null);
	}

	// Shows the button with its caption, or hides both for a null caption.
	private void SetButton(UIButtonMessage button, UILabel label, string strLabel)
	{
		bool bShow = (strLabel != null);
		button.gameObject.SetActive(bShow);
		label.gameObject.SetActive(bShow);
		if (bShow) label.text = strLabel;
	}

	void OnOKButton()
	{
		// Ignored unless open; the answer is set after the close, which clears it.
		if(!isRunning) return;
		EndMessageWindow();
		selectResult = SELECT_RESULT.YES;
		Util.PlaySEofDecision();
	}

	void OnYesButton()
	{
		if(!isRunning) return;
		EndMessageWindow();
		selectResult = SELECT_RESULT.YES;
		Util.PlaySEofDecision();
	}

	void OnNoButton()
	{
		if(!isRunning) return;
		EndMessageWindow();
		selectResult = SELECT_RESULT.NO;
		Util.PlaySEofCancel();
	}

	//ウィンドウが閉じたと通知
	private void SetClosedMessageWindow()
	{
		// Not when it was opened again during the close.
		if (!isRunning) gameObject.SetActive(false);
	}

	/// <summary>
	/// ウィンドウ表示時に演出
	/// </summary>
	public void BeginMessageWindow()
	{
		selectResult = SELECT_RESULT.IGNORE;
		isRunning = true;
		gameObject.SetActive(true);
		m_goCollision.SetActive(true);

		Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0, Vector3.zero)
			);
		Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0.3f, Vector3.one)
			);
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_goShade, 0.3f, 0.5f)
			);
	}
	/// <summary>
	/// ウィンドウ終了時に演出 (コードから閉じた場合は選択なし)
	/// </summary>
	public void EndMessageWindow()
	{
		selectResult = SELECT_RESULT.IGNORE;
		isRunning = false;
		m_goCollision.SetActive(false);

		Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0, Vector3.one)
			);
		TweenScale tweenScale = Util.UITweenerPreBegin<TweenScale>(
			TweenScale.Begin(m_goWindow, 0.3f, Vector3.zero)
			);
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_goShade, 0.3f, 0.0f)
			);
		// The window object is put away when the shrink ends.
		tweenScale.callWhenFinished = "SetClosedMessageWindow";
		tweenScale.eventReceiver = gameObject;
	}
}
