/*
 * Runs a two-sided dialogue display: character portraits that slide in from and out to the left
 * and right edges, a dimming shade, and a message window whose text is typed out over time.
 * Callers choose portraits with ScreenInImageL or ScreenInImageR, show a line with StartText,
 * advance it with EndSentence and poll IsSentenceEnd. They then hide everything with EndText and
 * ScreenOutImageL or ScreenOutImageR. Update reveals fTextLength characters of m_strText each
 * frame in unscaled time and pauses when a '。' is revealed. Tween callbacks wired by method name
 * set the opened and screen-out flags that callers read.
 */
using System;
using UnityEngine;

public class ImageTalk : MonoBehaviour
{
	[SerializeField]
	public GameObject m_goImageL;				// 左側のイメージ（グループ）
	/// <summary>
	/// Found in Start under m_goImageL by the child names "ImageBody" and "ImageFace". These stay
	/// null until Start runs, so the ScreenIn methods depend on Start having run.
	/// </summary>
	private UISprite m_spriteImageLBody;		// 左側のイメージ（本体）
	private UISprite m_spriteImageLFace;		// 左側のイメージ（顔）
	
	[SerializeField]
	public GameObject m_goImageR;				// 右側のブリッツのイメージ
	private UISprite m_spriteImageRBody;		// 右側のブリッツのイメージ（本体）
	private UISprite m_spriteImageRFace;		// 右側のブリッツのイメージ（顔）
	
	[SerializeField]
	public UILabel m_labelText;					// 本文
	public UILabel m_labelName;					// 名前
	
	[SerializeField]
	public GameObject m_goTalkMessage;			// トーク用メッセージウィンドウ
	public UISprite m_spriteName;				// トーク用メッセージウィンドウの名前枠スプライト

	//----------------------------------
	// 変数
	//----------------------------------
	
	private Vector3 m_v3ImageLInPos;			// 最終的な左側のイメージの位置
	/// <summary>
	/// Lies 500 units left of the in-position; ScreenInImageL recomputes it from the chosen
	/// character's position.
	/// </summary>
	private Vector3 m_v3ImageLOutPos;			// 左側のイメージが画面外にある時の位置
	
	private Vector3 m_v3ImageRInPos;			// 最終的な右側のブリッツのイメージの位置
	private Vector3 m_v3ImageROutPos;			// 右側のブリッツのイメージが画面外にある時の位置
	
	/// <summary>
	/// Unscaled seconds since the last StartText or EndText. It only drives the ▼ blink in
	/// UpdateText.
	/// </summary>
	private float   m_fTime;
	
	public GameObject m_goShade;				// 画面全体を暗くするシェード
	
	public GameObject m_goCollision;
	
	private const float MOVE_TIME = 0.3f;		// 移動の時間
	/// <summary>
	/// 30 characters per second, e.g. 0.5 characters per frame at 60 fps.
	/// </summary>
	private const float TEXT_SPEED = 30f;		// テキスト1文字あたりの表示時間は 1/TEXT_SPEED
	
	private string m_strText = string.Empty;	// 会話テキストを入れるテキスト変数
	private string m_strName = string.Empty;	// 名前テキストを入れるテキスト変数
	
	private char cStopChar = '。';				// 会話スピードを止める文字
	/// <summary>
	/// Set by Update when the last revealed character is cStopChar. Only EndSentence and StartText
	/// clear it.
	/// </summary>
	private bool bPause;						// 会話スピードを止めているか否か
	/// <summary>
	/// Fractional count of revealed characters. Update floors it and clamps it to the text length
	/// before use.
	/// </summary>
	private float fTextLength;					// 表示している文字数
	private bool m_bTalkTextOpend;				// 吹き出しが開いているか否か

	/// <summary>
	/// Local offsets applied to the face sprite inside its portrait for each character.
	/// </summary>
	private static Vector3 _v3NomanFacePos = new Vector3(-17, 359, 0);		// ノーマンの顔のずらす量
	private static Vector3 _v3CelisFacePos = new Vector3(1, 218, 0);		// セリスの顔のずらす量
	private static Vector3 _v3LilyFacePos = new Vector3(-14, 72, 0);		// リリーの顔のずらす量

	/// <summary>
	/// Portrait in-positions for the left side. The right side uses the same values with X negated.
	/// </summary>
	private static Vector3 _v3NomanPos = new Vector3(-184, -380, 0);		// ノーマンの顔の位置
	private static Vector3 _v3CelisPos = new Vector3(-184, -250, 0);		// セリスの顔の位置
	private static Vector3 _v3LilyPos = new Vector3(-184, -80, 0);			// リリーの顔の位置

	public static Color TALK_CHARA_COLOR = Color.white;											// トークに参加しているキャラの体と顔の色
	/// <summary>
	/// Grey at 160/255 per channel with full alpha, used to dim the portrait that isn't speaking.
	/// </summary>
	public static Color SUB_CHARA_COLOR = new Color(160f / 255, 160f / 255, 160f / 255, 1);		// トークに参加していないキャラの体と顔の色
	
	//----------------------------------
	// プロパティ
	//----------------------------------
	
	public int charL { get; set; }				// 左側のキャラクターの種類
	public int charR { get; set; }				// 右側のキャラクターの種類
	
	/// <summary>
	/// Set false by the ScreenIn methods and true by Start and the ScreenOutEnd callbacks.
	/// </summary>
	public bool screenOutL { get; set; }		// 左側のキャラが完全に画面外に行っているか
	public bool screenOutR { get; set; }		// 右側のキャラが完全に画面外に行っているか
	
	void Start()
	{
		m_spriteImageLBody = m_goImageL.transform.FindChild("ImageBody").GetComponent<UISprite>();
		m_spriteImageLFace = m_goImageL.transform.FindChild("ImageFace").GetComponent<UISprite>();
		
		// The editor-placed positions are captured before the portraits are moved off screen. The
		// ScreenIn methods later replace them.
		m_v3ImageLInPos  = m_goImageL.transform.localPosition;							  				// 最終的な左側のイメージの位置取得
		// Example: an in-position of (-184,-380,0) gives an out-position of (-684,-380,0).
		m_v3ImageLOutPos = m_v3ImageLInPos + Vector3.left * 500;										// 左側のイメージが画面外にある時の位置を計算
		m_goImageL.transform.localPosition = m_v3ImageLOutPos;											// 左側のイメージの位置を画面外に
		
		m_spriteImageRBody = m_goImageR.transform.FindChild("ImageBody").GetComponent<UISprite>();
		m_spriteImageRFace = m_goImageR.transform.FindChild("ImageFace").GetComponent<UISprite>();
		m_v3ImageRInPos  = m_goImageR.transform.localPosition;											// 最終的な右側のブリッツのイメージの位置を取得
		m_v3ImageROutPos = m_v3ImageRInPos + Vector3.right * 500;										// 右側のブリッツのイメージが画面外にある時の位置を計算
		m_goImageR.transform.localPosition = m_v3ImageROutPos;											// 右側のブリッツのイメージの位置を画面外に
		
		// A near-zero duration makes these tweens reach their targets almost at once, so the
		// window starts hidden.
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goShade, 0.00001f, 0f));					// シェードのアルファ値を0に
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goTalkMessage, 0.00001f, 0f));			// メッセージウィンドウのアルファ値を0に
		// Vector3.right is (1,0,0), so the window keeps its X scale but has zero Y scale until
		// StartText grows it to Vector3.one.
		Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin(m_goTalkMessage, 0.00001f, Vector3.right));// メッセージウィンドウを横だけスケールを0に
		// The tap collider stays off until StartText turns it on.
		m_goCollision.SetActive(false);																	// フキダシタップで送るコンポーネントのゲームオブジェクトを非アクティブに
		
		screenOutR = true;
		screenOutL = true;
	}
	
	//----------------------------------
	// システム関数
	//----------------------------------
	void Update()
	{
		// Dividing by timeScale gives real-time progress during slow motion, e.g. a deltaTime of
		// 0.008 at timeScale 0.5 counts as 0.016. A timeScale of 0 is treated as 1.
		float fTimeScale = 1.0f;
		if(Time.timeScale != 0)
			fTimeScale = Time.timeScale;
		m_fTime += Time.deltaTime / fTimeScale;
		
		// テキスト表示文字数が減っていく
		if (m_strText != null && m_strText.Length != 0)
		{
			int iTextLength = (int)fTextLength;
			// fTextLength can exceed the text, e.g. after EndSentence steps past a final '。', so
			// the count is clamped before Substring.
			iTextLength = Mathf.Clamp(iTextLength, 0, m_strText.Length);

			string str = m_strText.Substring(0, iTextLength);
			m_labelText.text = str;

			// 指定した文字だったらテキスト表示を停止させる
			if (iTextLength != 0 && m_strText[iTextLength - 1] == cStopChar)
			{
				// Stays set on later frames, which keeps fTextLength frozen until EndSentence or
				// StartText resets it.
				bPause = true;
			}
			
			// テキスト表示が終わっても▽を表示する関数
			if (iTextLength >= m_strText.Length || bPause == true)
			{
				// When typing is done or paused, the label is rewritten each frame with the
				// blinking ▼, and fTextLength does not advance.
				UpdateText(str);
			}
			// テキストを表示する	
			else
			{
				// Plays the message sound effect on every other frame while characters are still
				// appearing.
				if ((UnityEngine.Time.frameCount % 2.0f) == 0)
					Util.PlaySEofMessage();

				fTextLength += (Time.deltaTime / fTimeScale) * TEXT_SPEED;
				// A slow frame reveals no further than the next stop character, so typing pauses there.
				int iStopPos = m_strText.IndexOf(cStopChar, iTextLength);
				// Example: for "あ。い", starting at 0, a long frame adding 3 is capped at 2, so "あ。"
				// shows and the next frame pauses.
				if (iStopPos != -1 && fTextLength > iStopPos + 1) fTextLength = iStopPos + 1;
			}
		}
	}
	
	// テキストの▽を表示する関数
	private void UpdateText(string str)
	{
		// (int)(m_fTime*3) changes every third of a second, so the ▼ is shown during odd thirds,
		// e.g. m_fTime 0.5 gives 1, which shows it.
		m_labelText.text =  str + (((int)(m_fTime * 3) % 2 == 0) ? string.Empty : " ▼");
	}

	// 文章が終わっているかを調べる
	public bool IsSentenceEnd()
	{
		// The label must hold the whole text; the appended " ▼" does not count, so a pause mid-text
		// keeps this false.
		if (m_labelText && ( m_strText != null && m_labelText.text.StartsWith(m_strText, StringComparison.Ordinal)))
		{
			// After EndText empties m_strText, any label text starts with the empty string, so
			// this reports true.
			return true;
		}
		return false;
	}

	// 文章を終了させるか、次の指定の文字までジャンプさせる
	// bForceに強制フラグを渡すと、強制で文章を終了
	public void EndSentence(bool bForce = false)
	{
		if (bPause)
		{
			bPause = false;
			// Steps one character past the floored count, so the '。' that caused the pause is no
			// longer the last revealed character and typing resumes.
			fTextLength = (int)fTextLength + 1;
		}
		else if (bForce)
		{
			fTextLength = m_strText.Length;
		}
		else
		{
			// Example: for "ab。cd" at 0, the jump lands on 2 and shows "ab". Typing then reveals
			// "。" and pauses there. If no '。' lies ahead, the whole text is shown.
			int iJumpPos = ((int)fTextLength < m_strText.Length) ? m_strText.IndexOf(cStopChar, (int)fTextLength) : -1;
			if (iJumpPos == -1)
			{
				fTextLength = m_strText.Length;
			}
			else
			{
				fTextLength = iJumpPos;
			}
		}
	}

	// この関数は吹き出しが開いた時に呼ばれる
	private void SetOpendTalkText()
	{
		// This and SetClosedTalkText are invoked by name through a tween's callWhenFinished, so
		// renaming them breaks the callback.
		m_bTalkTextOpend = true;
	}

	// この関数は吹き出しが閉じた時に呼ばれる
	private void SetClosedTalkText()
	{
		m_bTalkTextOpend = false;
	}

	// 吹き出しが現在開いているかを取得する (TweenMotionを通している為に、コルーチンを使った処理よりも早く終わることがある)
	public bool IsTalkTextOpend()
	{
		return m_bTalkTextOpend;
	}
	
	//----------------------------------
	// 各メソッド
	//----------------------------------
	
	// 左側のイメージが画面にヌルッと現れます
	// 引数はキャラクター専用のIDです  iFaceNum は顔のID
	public void ScreenInImageL(int iCharNum, int iFaceNum)
	{
		// 画像のセット
		switch(iCharNum)
		{
		case (int)Mimic.CharacterID.NOMAN :
			m_spriteImageLBody.spriteName = "Noman_Body";
			// Face IDs are zero-based, e.g. iFaceNum 0 on NOMAN selects "Noman_Face1". An unknown
			// iCharNum leaves the previous sprites and position in place.
			m_spriteImageLFace.spriteName = "Noman_Face" + (iFaceNum+1);
			m_v3ImageLInPos = _v3NomanPos;
			Util.SetPos(m_spriteImageLFace.transform, _v3NomanFacePos);
			break;
		case (int)Mimic.CharacterID.CELIS :
			m_spriteImageLBody.spriteName = "Celis_Body";
			m_spriteImageLFace.spriteName = "Celis_Face" + (iFaceNum+1);
			m_v3ImageLInPos = _v3CelisPos;
			Util.SetPos(m_spriteImageLFace.transform, _v3CelisFacePos);
			break;
		case (int)Mimic.CharacterID.LILY :
			m_spriteImageLBody.spriteName = "Lily_Body";
			m_spriteImageLFace.spriteName = "Lily_Face" + (iFaceNum+1);
			m_v3ImageLInPos = _v3LilyPos;
			Util.SetPos(m_spriteImageLFace.transform, _v3LilyFacePos);
			break;
		}

		// 画像のサイズをもとファイルの大きさに
		Vector3 v3 = m_spriteImageLBody.transform.localScale;
		// The body's localScale is set to the atlas sprite's inner width and height, so the
		// portrait is drawn at its source size.
		v3.x = m_spriteImageLBody.GetAtlasSprite().inner.width;
		v3.y = m_spriteImageLBody.GetAtlasSprite().inner.height;
		m_spriteImageLBody.transform.localScale = v3;
		
		// 画像を画面外に移動させる
		m_v3ImageLOutPos = m_v3ImageLInPos - Vector3.right * 500;
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageL.gameObject, 0.00001f, 0f));
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageL.gameObject, 0.00001f, m_v3ImageLOutPos));
		Util.SetPosY(m_goImageL.transform, m_v3ImageLOutPos.y);
		
		// 画像をタップ位置に移動
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageL.gameObject, MOVE_TIME, 1f));
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageL.gameObject, MOVE_TIME, m_v3ImageLInPos));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageLBody.gameObject, MOVE_TIME, TALK_CHARA_COLOR));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageLFace.gameObject, MOVE_TIME, TALK_CHARA_COLOR));
		// The opposite side is dimmed to SUB_CHARA_COLOR so the new speaker stands out.
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageRBody.gameObject, MOVE_TIME, SUB_CHARA_COLOR));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageRFace.gameObject, MOVE_TIME, SUB_CHARA_COLOR));
		
		// 名前欄の位置と、名前のテキストを左右反転
		Util.SetPosX(m_labelName.transform.parent, -220);
		Vector3 v3Angle = m_spriteName.transform.localEulerAngles;
		v3Angle.y = 0;
		m_spriteName.transform.localEulerAngles = v3Angle;
		
		charL = iCharNum;
		screenOutL = false;
	}
	
	// 右側のブリッツのイメージが画面にヌルッと現れます
	public void ScreenInImageR(int iCharNum, int iFaceNum)
	{
		// 画像のセット
		switch(iCharNum)
		{
		case (int)Mimic.CharacterID.NOMAN :
			m_spriteImageRBody.spriteName = "Noman_Body";
			m_spriteImageRFace.spriteName = "Noman_Face" + (iFaceNum+1);
			m_v3ImageRInPos = _v3NomanPos;
			Util.SetPos(m_spriteImageRFace.transform, _v3NomanFacePos);
			break;
		case (int)Mimic.CharacterID.CELIS :
			m_spriteImageRBody.spriteName = "Celis_Body";
			m_spriteImageRFace.spriteName = "Celis_Face" + (iFaceNum+1);
			m_v3ImageRInPos = _v3CelisPos;
			Util.SetPos(m_spriteImageRFace.transform, _v3CelisFacePos);
			break;
		case (int)Mimic.CharacterID.LILY :
			m_spriteImageRBody.spriteName = "Lily_Body";
			m_spriteImageRFace.spriteName = "Lily_Face" + (iFaceNum+1);
			m_v3ImageRInPos = _v3LilyPos;
			Util.SetPos(m_spriteImageRFace.transform, _v3LilyFacePos);
			break;
		}
		
		// 画像のサイズをもとファイルの大きさに
		Vector3 v3 = m_spriteImageRBody.transform.localScale;
		v3.x = m_spriteImageRBody.GetAtlasSprite().inner.width;
		v3.y = m_spriteImageRBody.GetAtlasSprite().inner.height;
		m_spriteImageRBody.transform.localScale = v3;
		
		// 画像を画面外に移動させる
		m_v3ImageRInPos.x *= -1;
		m_v3ImageROutPos = m_v3ImageRInPos + Vector3.right * 500;
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageR.gameObject, 0.00001f, 0f));
		Util.SetPosY(m_goImageR.transform, m_v3ImageROutPos.y);
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageR.gameObject, 0.00001f, m_v3ImageROutPos));
		
		// 画像をタップ位置に移動
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageR.gameObject, MOVE_TIME, 1f));
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageR.gameObject, MOVE_TIME, m_v3ImageRInPos));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageRBody.gameObject, MOVE_TIME, TALK_CHARA_COLOR));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageRFace.gameObject, MOVE_TIME, TALK_CHARA_COLOR));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageLBody.gameObject, MOVE_TIME, SUB_CHARA_COLOR));
		Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteImageLFace.gameObject, MOVE_TIME, SUB_CHARA_COLOR));
		
		// 名前欄の位置と、名前のテキストを左右反転
		Util.SetPosX(m_labelName.transform.parent, 220);
		Vector3 v3Angle = m_spriteName.transform.localEulerAngles;
		// A Y rotation of 180 mirrors the name frame sprite for the right-side speaker.
		v3Angle.y = 180;
		m_spriteName.transform.localEulerAngles = v3Angle;
		
		charR = iCharNum;
		screenOutR = false;
	}
	
	// 左側のイメージが画面からヌルッと離れます
	public void ScreenOutImageL()
	{
		// Snaps to the in-position at full alpha, then fades and slides to the out-position
		// computed by the last ScreenInImageL.
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageL.gameObject, 0.00001f, 1f));
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageL.gameObject, 0.00001f, m_v3ImageLInPos));
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageL.gameObject, MOVE_TIME, 0f));
		TweenPosition tpos = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageL.gameObject, MOVE_TIME, m_v3ImageLOutPos));
		// ScreenOutEndL runs by name when the slide finishes and sets screenOutL.
		tpos.callWhenFinished = "ScreenOutEndL";
		tpos.eventReceiver = gameObject;
	}
	
	// 右側の立ち絵が画面外に行ったら呼ばれます
	private void ScreenOutEndR(){screenOutR = true;}

	// 右側のイメージが画面からヌルッと離れます
	public void ScreenOutImageR()
	{
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageR.gameObject, 0.00001f, 1f));
		Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageR.gameObject, 0.00001f, m_v3ImageRInPos));
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goImageR.gameObject, MOVE_TIME, 0f));
		TweenPosition tpos = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin(m_goImageR.gameObject, MOVE_TIME, m_v3ImageROutPos));
		tpos.callWhenFinished = "ScreenOutEndR";
		tpos.eventReceiver = gameObject;
	}
	
	// 左側の立ち絵が画面外に行ったら呼ばれます
	private void ScreenOutEndL() { screenOutL = true; }
	
	// セリフとか名前とかを表示するメソッド
	public void StartText(string strText, string strName)
	{
		fTextLength = 0f;
		bPause = false;
		// Turns literal backslash-n sequences in the source text into real line breaks.
		strText = strText.Replace("\\n", "\n");

		m_strName = strName;
		m_strText = strText;
		
		m_labelName.text = m_strName;
		
		m_fTime = 0;

		m_goCollision.SetActive(true);
		
		// ヌルッと出てきて欲しい
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goShade, MOVE_TIME, 0.5f));
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goTalkMessage, MOVE_TIME, 1f));
		TweenScale tsca = Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin(m_goTalkMessage, MOVE_TIME, Vector3.one));
		tsca.callWhenFinished = "SetOpendTalkText";
		tsca.eventReceiver = gameObject;

		// The opened flag stays false until the scale tween finishes and calls SetOpendTalkText.
		SetClosedTalkText();
	}
	
	// セリフとか名前とかを消去するメソッド
	public void EndText()
	{
		m_strName = string.Empty;
		// With the text empty, Update stops rewriting the label, so the last line stays visible
		// while the window fades out.
		m_strText = string.Empty;

		m_fTime = 0;

		m_goCollision.SetActive(false);
		
		// ヌルッと消えて欲しい
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goShade, MOVE_TIME, 0f));
		Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_goTalkMessage, MOVE_TIME, 0f));
		// Collapses the window back to scale (1,0,0) and clears the opened flag when done.
		TweenScale tsca = Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin(m_goTalkMessage, MOVE_TIME, Vector3.right));
		tsca.callWhenFinished = "SetClosedTalkText";
		tsca.eventReceiver = gameObject;
	}
}
