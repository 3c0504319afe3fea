/*
 * Drives the persistent on-screen messaging layer: the scrolling prologue, the staff-roll ending,
 * a speech balloon, a black fade overlay, a looping tutorial arrow and click tap effects. Start
 * must run before any public call, because it caches labels and sprites found under m_prologue and
 * m_balloon, creates the shared windows, and registers the object with SceneManager so it survives
 * scene loads. The prologue and the ending share the m_iProloguePhase code, which Update reads
 * each frame. NGUI tween completion callbacks (callWhenFinished) chain their steps, so most state
 * changes happen when a fade or move finishes rather than at call time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッセージを制御するクラス
/// </summary>
public class MessageSystem : MonoBehaviour {
    // -------------------------------------
    // 定数
    // -------------------------------------
    private const float FADE_TIME = 0.15f;	// フェードにかける時間
    /// <summary>
    /// Used as Time.timeScale while the prologue is held in its first two phases, so time runs 20
    /// times faster than normal.
    /// </summary>
    private const float m_fPrologueSpeedRate = 20.0f;

    // -------------------------------------
    // 変数(SerializeField)
    // -------------------------------------
    public TweenAlpha m_blackFadeTween;
    /// <summary>
    /// Hosts both the prologue labels under Panel and the ending objects under Panel2, so
    /// StartPrologue and StartEnding each enable their own widgets and disable the others'.
    /// </summary>
    public GameObject m_prologue;
    private UILabel m_prologueLabel;
    private UILabel m_prologueCapLabel;
    private UILabel m_prologueTitleLabel;
    /// <summary>
    /// Shared phase code: 0 idle, 1 text scrolling, 2 caption fading in, 3 title fading in, 4
    /// waiting for a tap, 5 fading out; 101 staff roll running, 110 end mark shown, 111 ending
    /// tapped away.
    /// </summary>
    private int m_iProloguePhase = 0;
    private bool m_bPrologueSpeedUp = false;

    public GameObject m_balloon;
    private UILabel m_balloonLabel;
    private UISprite m_balloonSprite;
    private TweenScale m_balloonTweenScale;
    /// <summary>
    /// While non-empty, Update keeps rewriting the balloon label each frame; EndBalloon empties it
    /// to stop that.
    /// </summary>
    private string m_strBalloonText = string.Empty;
    private float m_fBalloonTimer = 0.0f;

    public GameObject m_talk;

    public GameObject m_goCommonInfoBarPref;
    public GameObject m_goCommonMessageWindowPref;
    public GameObject m_goClassChangeWindowPref;
    public GameObject m_goTutorialArrow;
    public GameObject m_goTapEffectPref;
    public GameObject m_goTapEffectBase;
    public GameObject m_goImageTalkPref;

    private Vector3 vPos = Vector3.zero;
    private float fFadeTime = 3.0f;
    private float fPrologueFadeTime = 1.0f;

    // -------------------------------------
    // 変数
    // -------------------------------------
    public CommonInfoBar commonInfoBar { get; private set; }
    public CommonMessageWindow commonMessageWindow { get; private set; }
    public ClassChangeWindow classChangeWindow { get; private set; }
    public ImageTalk imageTalk { get; private set; }

    // -------------------------------------
    // Enum
    // -------------------------------------
    private enum PHASE {
        /// <summary>
        /// The values match prologue phases 0 to 5, so in UpdatePrologue the values 1 and 2 are the
        /// scroll phase set by StartPrologue and the caption phase set by PrologueNext.
        /// </summary>
        WAIT = 0,
        BLACK_IN,
        BLACK_OUT,
        PROLOUE,
        BALLOON,
        TALK,
    }

    // -------------------------------------
    // パブリック関数
    // -------------------------------------
    /// <summary>
    /// SceneManagerにこのスクリプトを登録
    /// </summary>
    void SetSceneManager() {
        // Keeps this object across scene loads and publishes it through the static
        // SceneManager.messageSystem, so other code reaches it there instead of finding it.
        DontDestroyOnLoad ( this.gameObject );
        SceneManager.messageSystem = this;
        SceneManager.MoveObject2SubScene ( this.gameObject );
        Debug.Log ( "DontDestroyOnLoad-MessageSystem" );
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Start () {
        // The child paths must exist under m_prologue, or FindChild returns null and the
        // GetComponent call throws.
        m_prologueLabel = m_prologue.transform.FindChild("Panel/PrologueLabel").GetComponent<UILabel>();
        m_prologueCapLabel = m_prologue.transform.FindChild("Panel/CaptionLabel").GetComponent<UILabel>();
        m_prologueTitleLabel = m_prologue.transform.FindChild("Panel/TitleLabel").GetComponent<UILabel>();

        m_balloonLabel = m_balloon.GetComponentInChildren<UILabel> ();
        m_balloonSprite = m_balloon.GetComponentInChildren<UISprite>();
        m_balloonTweenScale = m_balloon.GetComponent<TweenScale>();

        m_prologue.SetActive ( false );
        m_talk.SetActive ( false );

        // Each shared window is parented beside m_talk, under the same UI parent, and exposed
        // through the read-only properties.
        commonInfoBar = ((GameObject)Instantiate ( m_goCommonInfoBarPref )).GetComponent<CommonInfoBar> ();
        Util.SetParent(commonInfoBar.gameObject, m_talk.transform.parent);

        commonMessageWindow = ((GameObject)Instantiate ( m_goCommonMessageWindowPref )).GetComponent<CommonMessageWindow> ();
        Util.SetParent(commonMessageWindow.gameObject, m_talk.transform.parent );

        classChangeWindow = ((GameObject)Instantiate ( m_goClassChangeWindowPref )).GetComponent<ClassChangeWindow> ();
        Util.SetParent ( classChangeWindow.gameObject, m_talk.transform.parent );

        imageTalk = ((GameObject)Instantiate(m_goImageTalkPref)).GetComponent<ImageTalk> ();
        Util.SetParent ( imageTalk.gameObject, m_talk.transform.parent );

        // Starts the balloon at scale zero, so it stays invisible until StartBalloon scales it up.
        Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin ( m_balloon, 0.0f, new Vector3 ( 0.0f, 0.0f )));

        m_iProloguePhase = 0;
        m_bPrologueSpeedUp = false;
        // Caption and title start fully transparent; PrologueNext and PrologueTitle fade them in
        // later.
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueCapLabel.gameObject, 0.00001f, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueTitleLabel.gameObject, 0.00001f, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
        GetComponent<SoundManager>().enabled = true;

        // Ending widgets live under Panel2 and stay hidden until StartEnding and NextEndingTex
        // enable them.
        m_goClickIcon = m_prologue.transform.FindChild("Panel2/Click").gameObject;
        m_spriteEndMark = m_prologue.transform.FindChild("Panel2/EndMark").GetComponent<UISprite>();
        m_endingLabel = m_prologue.transform.FindChild("Panel2/EndingLabel").GetComponent<UILabel>();
        m_spriteEndMark.enabled = false;
        m_endingLabel.enabled = false;

        // Registration comes last, after every cached reference is set.
        SetSceneManager();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update () {
        // Every click spawns a tap effect, whatever phase the prologue or ending is in.
        if ( Util.IsClick() ) BeginTapEffect ();

        // The prologue must be both started (phase not 0) and active; EndPrologue clears both.
        if ( m_iProloguePhase != (int)PHASE.WAIT && m_prologue.activeSelf ) UpdatePrologue ();

        if ( m_strBalloonText.Length > 0 ) UpdateBalloon ();
    }

    /// <summary>
    /// プロローグ処理
    /// </summary>
    private void UpdatePrologue () {
        // The speed-up flag and timeScale are reset every frame, so speed-up lasts only while the
        // touch or press is held.
        m_bPrologueSpeedUp = false;
        Time.timeScale = 1.0f;
        // Ending phases (above 100) never speed up time.
        if ( m_iProloguePhase < 100){
            if (Input.touchCount > 0 || Util.IsPressed()) m_bPrologueSpeedUp = true;    // クリック
        }

        switch ( m_iProloguePhase ) {
            case (int)PHASE.WAIT:
                break;
            case (int)PHASE.BLACK_IN:
            case (int)PHASE.BLACK_OUT:
                // Speed-up applies only to the scroll and caption phases; during the title fade
                // and the wait for a tap, time runs normally.
                if ( m_bPrologueSpeedUp ){
                    Time.timeScale = m_fPrologueSpeedRate;
                }
                break;
            case (int)PHASE.PROLOUE:
                break;
            // Phase 4 is reached once the title step is done. If neither a caption nor a title was
            // given, ProloguePreEnd starts at once; otherwise a click (with the decision sound)
            // starts it.
            case 4:
                if ( m_prologueCapLabel.text.Length == 0 && m_prologueTitleLabel.text.Length == 0 ) {
                    ProloguePreEnd ();
                } else {
                    if ( Util.IsClick() ) {
                        Util.PlaySEofDecision();
                        ProloguePreEnd ();
                    }
                }
                break;
        }

        // エンディング関係
        if ( m_iProloguePhase > 100){
            // The ending timer accumulates scaled delta time from StartEnding, and all staff-roll
            // switching below is measured against it.
            m_fEndingTimer += Time.deltaTime;

            if ( m_iProloguePhase == 110 ){
                // The click icon appears and clicks count only after the clickable time has
                // passed; a click moves to 111, which IsDoingEnding reports as finished.
                if ( m_fEndingTimer >= DungeonConst.STAFF_ROLL_CLICKABLE_TIME ){
                    if ( !m_goClickIcon.activeSelf ) m_goClickIcon.SetActive(true);
                    if ( Util.IsClick()) {
                        m_iProloguePhase = 111;
                    }
                }
            } else if ( m_iProloguePhase != 111 ){
                // With an interval of T, image 0 is replaced once the timer passes T, image 1 once
                // it passes 2T, and so on. The index stays at -1, blocking this, until the first
                // fade's NextEndingImage callback raises it to 0. The background takes the
                // outgoing image first, so it sits behind the new one as that fades in.
                if ( m_iEndingImageNum >= 0 && m_fEndingTimer > DungeonConst.STAFF_ROLL_CHANGE_IMAGE_TIME * (m_iEndingImageNum+1) )
                {
                    m_spriteBG.spriteName = m_spriteEnding.spriteName;
                    NextEndingImage();
                }

                // The same stepping for the text: the index starts at -1 and advances each time
                // the timer passes another text interval.
                if ( m_iEndingTextNum >= 0 && m_fEndingTimer > DungeonConst.STAFF_ROLL_CHANGE_TEXT_TIME * (m_iEndingTextNum+1) )
                {
                    NextEndingTex();
                }
            }
        }

    }

    // -------------------------------------
    // プロローグ関係
    // -------------------------------------

    /// <summary>
    /// フキダシ処理
    /// </summary>
    private void UpdateBalloon()
    {
        // Dividing by timeScale makes the blink run on unscaled time, so the 20x prologue speed-up
        // does not speed it up. A timeScale of 0 falls back to 1 to avoid dividing by zero.
        float fScale = 1.0f;
        if ( Time.timeScale != 0.0f ) fScale = Time.timeScale;
        m_fBalloonTimer += Time.deltaTime / fScale;
        // (int)(t*3) goes up every third of a second, so the marker is absent for 0 to 0.33 s,
        // shown for 0.33 to 0.67 s, and so on.
        m_balloonLabel.text = m_strBalloonText + ((int)(m_fBalloonTimer * 3) % 2 == 0 ? string.Empty : " ▼");
    }


    /// <summary>
    /// フキダシが画面外になっているかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsBalloonOver()
    {
        // 画面の大きさをハードコーディング
        bool bOver = false;
        // The limits are the full 640x960 screen size, while AdjustBalloonInScreen clamps to half
        // of these values around the centre.
        if ( m_balloonSprite.transform.localScale.x > 640 || m_balloonSprite.transform.localScale.y > 960 ) bOver = true;
        return bOver;
    }

    /// <summary>
    /// フキダシを画面内に収める処理
    /// </summary>
    /// <param name="bDirLeft"></param>
    private void AdjustBalloonInScreen ( bool bDirLeft) {
        // フキダシの左上(-x)と右下(+x)の座標を求める
        float left = m_balloon.transform.localPosition.x + m_balloonSprite.transform.localPosition.x;
        // Facing left, the sprite's left edge is the balloon x plus the sprite's local x. For
        // example, a balloon at x -300 with the sprite at -64 gives left -364, which is past -320,
        // so the balloon is shifted by +44.
        float right = left + m_balloonSprite.transform.localScale.x;
        if ( bDirLeft == false ) {
            // Facing right, the whole balloon is mirrored by its negative x scale, so the sprite
            // offset is subtracted and the right edge is computed first. For example, a balloon at
            // x 300 gives right 364, which needs a shift of -44.
            right = m_balloon.transform.localPosition.x - m_balloonSprite.transform.localPosition.x;
            left = right - m_balloonSprite.transform.localScale.x;
        }

        float top = m_balloon.transform.localPosition.y + m_balloonSprite.transform.localPosition.y;
        float bottom = top + m_balloonSprite.transform.localScale.y;

        // 画面の大きさをハードコーディング
        float screenWidth = 640.0f;
        float screenHeight = 960.0f;
        // screenWidth and screenHeight hold full sizes, so the bounds are ±320
        // and ±480. Only one side is corrected per axis, so a balloon wider than the screen stays
        // off the right edge.
        if ( left < -screenWidth/2) {
            // 左が画面外ならば、画面内に収まるように調整
            Util.AddPosX ( m_balloon.transform, -screenWidth / 2 - left);
        } else if ( right > screenWidth/2 ){
            // 右が画面外ならば、画面内に収まるように調整
            Util.AddPosX ( m_balloon.transform, screenWidth/2 - right);
        }

        // Vertically, a top below -480 is corrected first; a bottom above 480 is corrected only
        // when the top is in range.
        if ( top < -screenHeight/2 ) {
            // 上が画面外ならば、画面内に収まるように調整
            Util.AddPosY ( m_balloon.transform, -screenHeight/2 - top);
        } else if ( bottom > screenHeight/2 ) {
            Util.AddPosY ( m_balloon.transform, screenHeight/2 - bottom);
            // 下が画面外ならば、画面内に収まるように調整
        }
    }

    /// <summary>
    /// プロローグ開始
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="strCaption"></param>
    /// <param name="strTitle"></param>
    public void StartPrologue ( string strText, string strCaption, string strTitle){
        // Switches the shared panel to prologue mode by hiding the ending widgets and enabling the
        // three prologue labels.
        m_spriteEndMark.enabled = false;
        m_endingLabel.enabled = false;
        m_prologueLabel.enabled = true;
        m_prologueTitleLabel.enabled = true;
        m_prologueCapLabel.enabled = true;

        m_prologue.SetActive ( true );
        m_prologueLabel.text = strText;
        m_prologueCapLabel.text = strCaption;
        m_prologueTitleLabel.text = strTitle;

        Util.SetPosY(m_prologueLabel.transform, -250.0f);
        // The scroll runs from y -250 up to the label height plus 250. For example, a label 500
        // units tall ends at 750, and at 25 units per second that takes 30 seconds.
        float fEnd = m_prologueLabel.transform.localScale.y * m_prologueLabel.relativeSize.y + 250.0f;
        float fTime = fEnd/25.0f;
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueLabel.gameObject, 0.00001f, new Color ( 1.0f, 1.0f, 1.0f, 1.0f )));
        // When the scroll finishes, the tween calls PrologueNext, which starts phase 2.
        TweenPosition aTweenPos = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin ( m_prologueLabel.gameObject, fTime, Vector3.up * fEnd ));
        aTweenPos.method = UITweener.Method.Linear;
        aTweenPos.eventReceiver = this.gameObject;
        aTweenPos.callWhenFinished = "PrologueNext";

        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueCapLabel.gameObject, 0.00001f, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueTitleLabel.gameObject, 0.00001f, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));

        // Phase 1 turns on UpdatePrologue's speed-up handling and makes IsDoingPrologue true.
        m_iProloguePhase = 1;
    }

    /// <summary>
    /// プロローグ、次のフェーズへ
    /// </summary>
    private void PrologueNext () {
        // Without a caption, control moves straight on to PrologueTitle in the same call;
        // otherwise the caption is reset to transparent and faded in, and PrologueTitle runs when
        // that fade finishes.
        m_iProloguePhase = 2;

        // キャプションが設定されていなかった場合は、何もしない
        if ( m_prologueCapLabel.text.Length == 0 ) {
            PrologueTitle ();
        } else {
            // キャプション表示
            Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueCapLabel.gameObject, 0.0f, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
            TweenColor aTweenColor = Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueCapLabel.gameObject, fPrologueFadeTime, new Color ( 1.0f, 1.0f, 1.0f, 1.0f )));
            aTweenColor.eventReceiver = this.gameObject;
            aTweenColor.callWhenFinished = "PrologueTitle";
        }

    }

    #pragma warning disable 612
    /// <summary>
    /// プロローグ、次のフェーズへ
    /// </summary>
    private void PrologueTitle(){
        // Without a title, PrologueEnd runs at once and moves phase 3 to 4; otherwise the title
        // fades in and PrologueEnd runs when the fade finishes.
        m_iProloguePhase = 3;

        // タイトルが設定されていなかった場合は、ここで終了
        if ( m_prologueTitleLabel.text.Length == 0) {
            PrologueEnd ();
        } else {
            // タイトル表示
            Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueTitleLabel.gameObject, 0.0f, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
            TweenColor aTweenColor = Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueTitleLabel.gameObject, fPrologueFadeTime, new Color ( 1.0f, 1.0f, 1.0f, 1.0f )));
            aTweenColor.eventReceiver = this.gameObject;
            aTweenColor.callWhenFinished = "PrologueEnd";
        }
    }

    /// <summary>
    /// プロローグ、終了
    /// </summary>
    private void PrologueEnd () {
        // Called twice per prologue: once from phase 3 to 4, and once after ProloguePreEnd's fade,
        // when 5 becomes 6 and the modulo wraps it to 0 (idle).
        m_iProloguePhase++;
        m_iProloguePhase %= 6;		// 0~5
    }
    #pragma warning restore 612

    /// <summary>
    /// プロローグ、終了前(タップして次に移る)
    /// </summary>
    private void ProloguePreEnd () {
        // Fades all three labels out together; only the main label's fade carries the callback
        // that wraps the phase back to 0.
        m_iProloguePhase = 5;

        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueCapLabel.gameObject, fPrologueFadeTime, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueTitleLabel.gameObject, fPrologueFadeTime, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));

        TweenColor aTweenColor = Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin ( m_prologueLabel.gameObject, fPrologueFadeTime, new Color ( 0.0f, 0.0f, 0.0f, 0.0f )));
        aTweenColor.eventReceiver = this.gameObject;
        aTweenColor.callWhenFinished = "PrologueEnd";
    }

    /// <summary>
    /// プロローグを実行中かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsDoingPrologue () {
        // This becomes false when the phase wraps to 0, while the panel is still active;
        // EndPrologue is what hides it.
        return ( m_iProloguePhase != 0);
    }

    /// <summary>
    /// プロローグ終了(非表示)
    /// </summary>
    public void EndPrologue () {
        // Hides the panel and resets the phase; it may be called in any phase, including during
        // the ending.
        m_prologue.SetActive ( false );
        m_iProloguePhase = 0;
    }

    // -------------------------------------
    // エンディング
    // -------------------------------------
    private int m_iEndingTextNum = 0;
    /// <summary>
    /// Both ending indices are set to -1 by StartEnding, and the first fade callbacks move them to
    /// 0.
    /// </summary>
    private int m_iEndingImageNum = 0;
    private UISprite m_spriteBG;
    private UISprite m_spriteEnding;
    private float fEndingTextFadeTime = 2.0f;
    private float fEndingImageFadeTime = 4.0f;
    private float m_fEndingTimer = 0.0f;
    private UISprite m_spriteEndMark;
    private GameObject m_goClickIcon;
    private UILabel m_endingLabel;

    /// <summary>
    /// 始める
    /// </summary>
    public void StartEnding(UISprite spriteBG, UISprite spriteEnding)
    {
        // Reuses the prologue panel, hides its labels, and restarts the background music with the
        // ending track.
        m_prologue.SetActive(true);

        m_spriteEndMark.enabled = false;
        m_prologueLabel.enabled = false;
        m_prologueTitleLabel.enabled = false;
        m_prologueCapLabel.enabled = false;

        // BGMを無音
        Util.StopBGM();

        // エンディングBGMを開始
        Util.PlayBGMofEnding();

        m_spriteBG = spriteBG;
        m_spriteEnding = spriteEnding;

        // Phase 101 makes Update run the timed staff-roll switching in UpdatePrologue.
        m_iEndingTextNum = -1;
        m_iEndingImageNum = -1;

        m_iProloguePhase = 101;
        m_fEndingTimer = 0.0f;

        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_prologueTitleLabel.gameObject, fPrologueFadeTime, new Color(0.0f, 0.0f, 0.0f, 0.0f)));

        // These fades to transparent serve as delayed first steps: when they finish, NextEndingTex
        // and NextEndingImage show text 0 and image 0.
        TweenColor aTweenColor = Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_endingLabel.gameObject, fPrologueFadeTime, new Color(0.0f, 0.0f, 0.0f, 0.0f)));
        aTweenColor.eventReceiver = this.gameObject;
        aTweenColor.callWhenFinished = "NextEndingTex";

        TweenColor bTweenColor = Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteEnding.gameObject, fPrologueFadeTime, new Color(0.0f, 0.0f, 0.0f, 0.0f)));
        bTweenColor.eventReceiver = this.gameObject;
        bTweenColor.callWhenFinished = "NextEndingImage";

        m_goClickIcon.SetActive(false);
    }

    public void ShowEndingText()
    {
        m_endingLabel.enabled = true;
        // The first staff-roll text is centred at x 0; every later one is left-aligned at x -160.
        if (m_iEndingTextNum == 0)
        {
            m_endingLabel.pivot = UIWidget.Pivot.Center;
            Util.SetPosX(m_endingLabel.transform, 0.0f);
        }
        else
        {
            m_endingLabel.pivot = UIWidget.Pivot.Left;
            Util.SetPosX(m_endingLabel.transform, -160.0f);
        }
        m_endingLabel.text = DungeonConst.STAFF_ROLL_TEXT[m_iEndingTextNum];

        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_endingLabel.gameObject, 0.0f, new Color(0.0f, 0.0f, 0.0f, 0.0f)));
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_endingLabel.gameObject, fEndingTextFadeTime, new Color(1.0f, 1.0f, 1.0f, 1.0f)));
    }

    public void HideEndingText()
    {
        // The old text fades out first, and ShowEndingText then swaps in the text at the current
        // index and fades it in.
        TweenColor aTweenColor = Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_endingLabel.gameObject, fEndingTextFadeTime, new Color(0.0f, 0.0f, 0.0f, 0.0f)));
        aTweenColor.eventReceiver = this.gameObject;
        aTweenColor.callWhenFinished = "ShowEndingText";
    }

    /// <summary>
    /// Past the last text, the ending ends: the text fades out, the end mark fades in, the last
    /// image moves to the background with a fixed final sprite fading in above it, and phase 110
    /// stops the timed switching.
    /// </summary>
    public void NextEndingTex(){
        m_iEndingTextNum++;

        if (m_iEndingTextNum < DungeonConst.STAFF_ROLL_TEXT.Length)
        {
            HideEndingText();
        }
        else
        {
            // 終了
            Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_endingLabel.gameObject, fEndingTextFadeTime, new Color(0.0f, 0.0f, 0.0f, 0.0f)));

            Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_spriteEndMark.gameObject, 0.0f, 0.0f));
            Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_spriteEndMark.gameObject, fEndingImageFadeTime, 1.0f));
            m_spriteEndMark.enabled = true;

            m_spriteBG.spriteName = m_spriteEnding.spriteName;
            m_spriteEnding.spriteName = "Ending7";
            Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteEnding.gameObject, 0.0f, new Color(1.0f, 1.0f, 1.0f, 0.0f)));
            Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteEnding.gameObject, fEndingImageFadeTime, new Color(1.0f, 1.0f, 1.0f, 1.0f)));

            m_iProloguePhase = 110;
        }
    }

    /// <summary>
    /// Once the index passes the image list, the image no longer changes, but the index keeps
    /// rising on each timed call.
    /// </summary>
    public void NextEndingImage() {
        m_iEndingImageNum++;
        if (m_iEndingImageNum < DungeonConst.STAFF_ROLL_IMAGE.Length)
        {
            ShowEndingImage();
        }
    }

    public void ShowEndingImage()
    {
        // The image is reset to transparent black, then faded to opaque white over
        // fEndingImageFadeTime.
        m_spriteEnding.spriteName = DungeonConst.STAFF_ROLL_IMAGE[m_iEndingImageNum];
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteEnding.gameObject, 0.0f, new Color(0.0f, 0.0f, 0.0f, 0.0f)));
        Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(m_spriteEnding.gameObject, fEndingImageFadeTime, new Color(1.0f, 1.0f, 1.0f, 1.0f)));
    }

    /// <summary>
    /// エンディングタップ可能
    /// </summary>
    /// <returns></returns>
    public bool IsDoingEnding()
    {
        // True in every phase except 111, including when no ending was started.
        return (m_iProloguePhase != 111);
    }

    /// <summary>
    /// フキダシ開始
    /// </summary>
    public void StartBalloon(string strText, Vector3 pos = new Vector3(), bool bDirLeft = true)
    {
        // Sets up text, size and facing from scratch on each call; an earlier balloon's text is
        // simply replaced.
        m_balloon.transform.localPosition = pos;

        m_strBalloonText = strText;
        m_balloonLabel.text = strText + " ▼";
        m_fBalloonTimer = 0.0f;

        // The width and height are taken as absolute values, because the label's rotation or a
        // mirrored scale can make the product negative.
        float fLabelLengthX = m_balloonLabel.relativeSize.x * m_balloonLabel.transform.localScale.x;
        fLabelLengthX = Mathf.Abs(fLabelLengthX);
        float fLabelLengthY = m_balloonLabel.relativeSize.y * m_balloonLabel.transform.localScale.y;
        fLabelLengthY = Mathf.Abs(fLabelLengthY);

        // Any newline counts as two lines. For example, one line puts the label at y 50 and uses
        // sprite "Balloon1"; two lines put it at y 42 and use "Balloon2".
        int iLine = strText.IndexOf("\n") == -1 ? 1 : 2;
        // Facing right, the label is turned 180 degrees about Y and shifted by its own width, so
        // that once the final scale mirrors the balloon, the text reads forward again.
        m_balloonLabel.transform.rotation = Quaternion.AngleAxis(bDirLeft ? 0 : 180, Vector3.up);
        Util.SetPosX(m_balloonLabel.transform, (bDirLeft ==true ? 0.0f : fLabelLengthX) - 32);
        Util.SetPosY(m_balloonLabel.transform, 58 - iLine * 8);
        m_balloonSprite.spriteName = "Balloon" + iLine;

        Vector3 balloonScaleVector = m_balloonSprite.transform.localScale;
        // The height comes from the atlas sprite, and the width is the label width plus 64
        // padding. For example, a 200-unit label gives a 264-unit sprite.
        balloonScaleVector.y = m_balloonSprite.GetAtlasSprite().outer.height;
        balloonScaleVector.x = fLabelLengthX + 64.0f;
        balloonScaleVector.z = 0.0f;
        m_balloonSprite.transform.localScale = balloonScaleVector;
        Util.SetPosX(m_balloonSprite.transform, -64.0f );

        // 必要ならフキダシ位置を調整
        AdjustBalloonInScreen ( bDirLeft );

        // The balloon pops in over 0.2 s to x scale 1 facing left, or -1 facing right, which
        // mirrors the whole balloon.
        Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin(m_balloon, 0.2f, new Vector3((float)(bDirLeft == true ? 1 : -1), 1.0f, 1.0f)));
    }

    /// <summary>
    /// フキダシ終了
    /// </summary>
    public void EndBalloon()
    {
        // Emptying the text stops UpdateBalloon; the balloon keeps its object active and just
        // shrinks to zero.
        m_strBalloonText = string.Empty;
        Util.UITweenerPreBegin<TweenScale>(TweenScale.Begin(m_balloon, 0.2f, Vector3.zero));
    }

    /// <summary>
    /// フキダシを見えなくする
    /// </summary>
    public void HideBalloon()
    {
        // This only deactivates the object; IsBalloonHide reports this state, not the shrink done
        // by EndBalloon.
        m_balloon.SetActive(false);
    }

    /// <summary>
    /// フキダシを見えるようにする
    /// </summary>
    public void ShowBalloon()
    {
        m_balloon.SetActive(true);
    }

    /// <summary>
    /// 会話が終了しているかどうか
    /// </summary>
    public bool IsBalloonHide()
    {
        return !m_balloon.activeSelf;
    }

    /// <summary>
    /// 会話開始
    /// </summary>
    public void StartTalk(string strText)
    {

    }

    // -------------------------------------
    // 黒ベタ
    // -------------------------------------
    /// <summary>
    /// 強制黒
    /// </summary>
    public void ForceBlack () {
        // A zero-length tween sets the overlay alpha at once: 1 here, 0 in ForceNonBlack.
        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin ( m_blackFadeTween.gameObject, 0.0f, 1.0f ));
    }

    /// <summary>
    /// 強制非黒
    /// </summary>
    public void ForceNonBlack(){
        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin ( m_blackFadeTween.gameObject, 0.0f, 0.0f ));
    }

    /// <summary>
    /// フェードイン開始
    /// </summary>
    public void BeginBlackin ( bool bRestart){
        BeginBlackin ( FADE_TIME, bRestart );
    }

    /// <summary>
    /// フェードイン開始
    /// </summary>
    public void BeginBlackin ( float fFadeTime = FADE_TIME, bool bRestart = false ) {
        // With bRestart, the overlay first jumps to black, so the fade-in always starts from alpha
        // 1.
        if ( bRestart ) ForceBlack ();
        TweenAlpha aTweenAlpha = Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin ( m_blackFadeTween.gameObject, fFadeTime, 0.0f ), UITweener.Method.EaseIn );
        // Ignoring time scale keeps fades at their real duration while the prologue runs time 20
        // times faster.
        aTweenAlpha.ignoreTimeScale = true;
        aTweenAlpha.eventReceiver = this.gameObject;
        aTweenAlpha.callWhenFinished = "FadeEnd";
    }

    /// <summary>
    /// フェードアウト開始
    /// </summary>
    public void BeginBlackout ( bool bRestart){
        BeginBlackout(FADE_TIME, bRestart);
    }

    /// <summary>
    /// フェードアウト開始
    /// </summary>
    public void BeginBlackout(float fFadeTime = FADE_TIME, bool bRestart = false)
    {
        // The overlay's collider is turned on when a fade-out starts and is turned off again only
        // by FadeEnd, after a fade-in.
        m_blackFadeTween.gameObject.GetComponent<Collider>().enabled = true;
        if (bRestart) ForceNonBlack();
        TweenAlpha aTweenAlpha = Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin(m_blackFadeTween.gameObject, fFadeTime, 1.0f), UITweener.Method.EaseOut);
        aTweenAlpha.ignoreTimeScale = true;
        // Begin reuses the tween that BeginBlackin set up, so clearing the receiver keeps FadeEnd
        // from running when this fade-out finishes.
        aTweenAlpha.eventReceiver = null;
        aTweenAlpha.callWhenFinished = string.Empty;
    }

    private void FadeEnd()
    {
        m_blackFadeTween.gameObject.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// フェード実行中？
    /// </summary>
    /// <returns></returns>
    public bool IsRunning () {
        bool bRet = false;
        return ( bRet );
    }

    /// <summary>
    /// フェードイン終了？
    /// </summary>
    /// <returns></returns>
    public bool IsEndBlackin () {
        // The fade counts as finished only once the tween component is disabled and alpha is
        // exactly 0; IsEndBlackout checks for exactly 1 instead.
        return ( IsFadeRunning () == false && m_blackFadeTween.alpha == 0.0f );
    }

    /// <summary>
    /// フェードアウト終了？
    /// </summary>
    /// <returns></returns>
    public bool IsEndBlackout () {
        return ( IsFadeRunning () == false && m_blackFadeTween.alpha == 1.0f );
    }

    /// <summary>
    /// フェード処理実行中？
    /// </summary>
    /// <returns></returns>
    public bool IsFadeRunning () {
        return ( m_blackFadeTween.enabled );
    }

    // -------------------------------------
    // チュートリアル矢印(実験的に実装)
    // -------------------------------------
    private List<Vector3> m_listTutorialArrowPos = new List<Vector3>();
    /// <summary>
    /// Index of the next target in the arrow path; element 0 is the start point.
    /// </summary>
    private int m_iTutorialArrowPosNum = 0;

    /// <summary>
    /// 矢印表示開始
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void BeginTutorialArrow ( float x, float y ) {
        // 計算用
        m_listTutorialArrowPos.Clear ();
        // The index starts at 1, so the first move goes from element 0 to element 1.
        m_iTutorialArrowPosNum = 1;

        // 初期化
        SetPosTutorialArrow ( x, y );

        // 座標を登録
        AddPosTutorialArrow ( x, y );

        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin ( m_goTutorialArrow, 0.3f, 1.0f ));
        Util.UITweenerPreBegin<TweenRotation>(TweenRotation.Begin ( m_goTutorialArrow, 0.3f, Quaternion.AngleAxis ( 0.0f,  (Vector3.up - Vector3.right))), UITweener.Method.BounceIn );
        TweenPosition aTweenPos = m_goTutorialArrow.GetComponent<TweenPosition>();
        // Stops any position tween from an earlier path, so a single-point arrow stays where it is
        // placed.
        if ( aTweenPos != null ) aTweenPos.enabled = false;
    }

    /// <summary>
    /// 矢印表示開始(移動先を指示した状態)
    /// </summary>
    public void BeginTutorialArrow ( float sx, float sy, float ex, float ey ) {
        // 矢印初期化
        BeginTutorialArrow( sx, sy );

        // 移動先を登録
        AddPosTutorialArrow ( ex, ey );
        // With two points A and B, the arrow eases from A to B; on finish it snaps back to A and
        // repeats, looping until another Begin call.
        MovingTutorialArrow ();
    }

    public void EndTutorialArrow () {
        Util.UITweenerPreBegin<TweenRotation>(TweenRotation.Begin ( m_goTutorialArrow, 0.3f, Quaternion.AngleAxis ( -90.0f,   (Vector3.up - Vector3.right))));
        Util.UITweenerPreBegin<TweenAlpha>(TweenAlpha.Begin ( m_goTutorialArrow, 0.3f, 0.0f ));
    }

    /// <summary>
    /// 矢印の移動処理
    /// </summary>
    public void MovingTutorialArrow () {
        // When the path is used up, the arrow jumps to the start and the index becomes 1 again, so
        // the movement loops. With one point only, it just stays at that point.
        if ( m_iTutorialArrowPosNum >= m_listTutorialArrowPos.Count ) {
            m_iTutorialArrowPosNum = 0;
            SetPosTutorialArrow ( m_listTutorialArrowPos[0].x, m_listTutorialArrowPos[0].y );
            // 逆転が無ければ数値をリセット
            m_iTutorialArrowPosNum++;
        }

        // Travel time is the distance divided by 200 units per second; for example, 400 units take
        // 2 seconds.
        if ( m_listTutorialArrowPos.Count > 1 && m_iTutorialArrowPosNum != 0 ) {
            // 距離を計算(DISTANCE_1)
            float fDist = (m_listTutorialArrowPos[m_iTutorialArrowPosNum-1] - m_listTutorialArrowPos[m_iTutorialArrowPosNum]).magnitude;
            // 距離に合わせてスピードを操作(SPEED_1)
            float fTime = fDist / 200.0f;
            // フェードの種類を計算
            UITweener.Method aMethod = UITweener.Method.Linear;
            // Easing: a single-segment path uses EaseInOut; with more segments, the first eases
            // in, the last eases out, and the middle ones are linear.
            if ( m_iTutorialArrowPosNum == 1 ) {
                if ( m_listTutorialArrowPos.Count == 2 ) {
                    aMethod = UITweener.Method.EaseInOut;
                } else {
                    aMethod = UITweener.Method.EaseIn;
                }
            } else if ( m_iTutorialArrowPosNum == m_listTutorialArrowPos.Count-1 ) {
                aMethod = UITweener.Method.EaseOut;
            }
            // 移動開始
            TweenPosition aTweenPos = Util.UITweenerPreBegin<TweenPosition>(TweenPosition.Begin ( m_goTutorialArrow, fTime, m_listTutorialArrowPos[m_iTutorialArrowPosNum] ), aMethod );
            aTweenPos.eventReceiver = this.gameObject;
            aTweenPos.callWhenFinished = "MovingTutorialArrow";
        }
        // The index advances after the tween is queued, so the next callback targets the following
        // point.
        m_iTutorialArrowPosNum++;
    }

    /// <summary>
    /// 座標を確定させる
    /// </summary>
    public void SetPosTutorialArrow ( float x, float y )
    {
        Util.SetPosX ( m_goTutorialArrow.transform, x);
        Util.SetPosY ( m_goTutorialArrow.transform, y);
    }

    /// <summary>
    /// 矢印の移動先を登録
    /// </summary>
    public void AddPosTutorialArrow ( float x, float y )
    {
        m_listTutorialArrowPos.Add ( new Vector3 ( x, y ) );
    }

    public void BeginTapEffect () {
        // Each effect is its own instance under m_goTapEffectBase, placed at the pointer's UI
        // position.
        GameObject aGO = ((GameObject)Instantiate ( m_goTapEffectPref ));
        Util.SetParent( aGO, m_goTapEffectBase);
        Vector3 aGOVector3 = Util.GetUIMousePoint ();
        Util.SetPosX ( aGO.transform, aGOVector3.x );
        Util.SetPosY ( aGO.transform, aGOVector3.y);

        TweenScale.Begin(aGO.gameObject, 0.0f, Vector3.zero);
        TweenAlpha.Begin ( aGO.gameObject, 0.0f, 1.0f );
        TweenScale.Begin ( aGO.gameObject, 0.5f, Vector3.one*2.0f );
        // Over 0.5 s the effect grows from 0 to double size while fading from opaque to clear; the
        // alpha tween's finish destroys it.
        TweenAlpha aTweenAlpha = TweenAlpha.Begin ( aGO.gameObject, 0.5f, 0.0f );
        aTweenAlpha.eventReceiver = this.gameObject;
        aTweenAlpha.callWhenFinished = "TapEffectEnd";
    }

    private void TapEffectEnd ( UITweener a_uiTween) {
        // NGUI passes the finished tweener, and its GameObject is the tap effect instance itself.
        Destroy ( a_uiTween.gameObject );
    }
}
