/*
 * Runs the title screen. Start wires the start button to OnStartButton and calls Initialize, which
 * goes to Reinitialize. Reinitialize caches the player, plays the title music, and labels and sets
 * the four option toggles; for paid-version data it also opens the free-version crystal prompt.
 * Each frame, Update copies any toggled option into the player, applies the mute settings and
 * saves. It also waits for the prompt to close and grants the crystals if OK was chosen.
 * OnStartButton returns at once while the prompt is running or after a first tap.
 */
using UnityEngine;

/// <summary>
/// タイトル画面：タップでゲーム開始、オプション（BGM・SE・プッシュ通知・過去の会話）、
/// 無料化の結晶プレゼント、シリアルコードの表示
/// </summary>
public class TitleMain : MainSceneBehaviour {

	private Player _player;

	// スタートボタン
	public GameObject	m_goStartButton;

	// オプション（ON/OFFボタン）
	public OnOffButton	m_onoffBGM;
	public OnOffButton	m_onoffSE;
	public OnOffButton	m_onoffNotification;
	public OnOffButton	m_onoffRepeatTalk;

	// オプションの項目名
	public UILabel		m_labelBGM;
	public UILabel		m_labelSE;
	public UILabel		m_labelNotification;
	public UILabel		m_labelRepeatTalk;

	// シリアルコード
	public UILabel		m_labelSerialCode;

	// スタートした（シーン切り替え待ち）
	private bool m_bStart = false;
	// 無料化プレゼントのメッセージを表示中
	private bool m_bFreeBonus = false;

	CommonMessageWindow commonMessageWindow
	{
		get { return SceneManager.messageSystem.commonMessageWindow; }
	}

	// Use this for initialization
	void Start () {
		// タイトルは常駐しない
		RegisterSceneManager();

		// スタートボタンを押すとOnStartButtonへ
		UIButtonMessage message = m_goStartButton.GetComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = "OnStartButton";

		Initialize();
	}

	// Update is called once per frame
	void Update () {
		// isChangedは読むとクリアされるので、毎フレーム全部読む
		bool bSave = false;
		if( m_onoffBGM.isChanged ) {
			_player.mm_bOnBGM = m_onoffBGM.isButtonOn;
			Util.SetBGMMute( !_player.mm_bOnBGM );
			bSave = true;
		}
		if( m_onoffSE.isChanged ) {
			_player.mm_bOnSE = m_onoffSE.isButtonOn;
			Util.SetSEMute( !_player.mm_bOnSE );
			bSave = true;
		}
		if( m_onoffNotification.isChanged ) {
			_player.mm_bOnNotification = m_onoffNotification.isButtonOn;
			bSave = true;
		}
		if( m_onoffRepeatTalk.isChanged ) {
			// 過去の会話ON ＝ 戦闘会話を飛ばさない
			_player.mm_bTalkOff = !m_onoffRepeatTalk.isButtonOn;
			bSave = true;
		}
		// One save covers every option changed this frame, so toggling BGM and SE together still
		// gives a single saving call.
		if( bSave ) {
			_player.saving( true );
		}

		// 無料化プレゼント：「取得」で結晶を受け取る
		if( m_bFreeBonus && !commonMessageWindow.isRunning ) {
			// The flag is cleared before the result is read, so each prompt grants the crystals at
			// most once; closing it with anything but OK grants nothing.
			m_bFreeBonus = false;
			if( commonMessageWindow.IsSelectResultOK() ) {
				_player.changeFreeVersion();
			}
		}
	}

	/// <summary>
	/// タップでスタート：最初のステップならチュートリアルのダンジョンへ、それ以外はメニューへ
	/// </summary>
	public void OnStartButton()
	{
		if( m_bStart || commonMessageWindow.isRunning ) {
			return;
		}
		// m_bStart stays true until Reinitialize, so further taps while the scene changes do
		// nothing.
		m_bStart = true;
		Util.PlaySEofDecision();

		if( Util.IsGameStepDungeonTutorial() ) {
			_player.addTutorialQuest();
			thisSceneManager.ChangeSceneDungeon();
		} else {
			thisSceneManager.ChangeSceneMenu();
		}
	}

	public override void Initialize()
	{
		Reinitialize();
	}

	public override void Reinitialize()
	{
		_player = Player.instance;
		m_bStart = false;

		Util.PlayBGMofTitle();

		// オプション
		m_labelBGM.text = TitleConst.Text.OPTION_BGM;
		m_labelSE.text = TitleConst.Text.OPTION_SE;
		m_labelNotification.text = TitleConst.Text.OPTION_NOTIFICATION;
		m_labelRepeatTalk.text = TitleConst.Text.OPTION_REPEAT_TALK;
		InitOnOffButton( m_onoffBGM, _player.mm_bOnBGM );
		InitOnOffButton( m_onoffSE, _player.mm_bOnSE );
		InitOnOffButton( m_onoffNotification, _player.mm_bOnNotification );
		// The repeat-talk toggle shows the inverse of mm_bTalkOff, the same inversion Update uses
		// when writing it back.
		InitOnOffButton( m_onoffRepeatTalk, !_player.mm_bTalkOff );

		// 有料版のデータなら無料化プレゼント
		m_bFreeBonus = false;
		if( _player.isAppVerPaid() ) {
			commonMessageWindow.SetMessage( Const.CHARGE_FREE_BOUNS_TEXT, 520, 520 );
			commonMessageWindow.SetSelectTypeOK( Const.CHARGE_FREE_BOUNS_SELECT );
			commonMessageWindow.BeginMessageWindow();
			m_bFreeBonus = true;
		}

		// シリアルコード（無いときは出さない）
		string strSerial = Util.GetSerialCode();
		m_labelSerialCode.text = strSerial;
		m_labelSerialCode.gameObject.SetActive( strSerial.Length > 0 );
	}

	public override void Cleanup()
	{

	}

	/// <summary>
	/// ON/OFFの表示とプレイヤーの設定。InitButtonは変更ありになるので、次のUpdateで設定が反映される
	/// </summary>
	private void InitOnOffButton( OnOffButton button, bool bOn )
	{
		// A button with no child label keeps its caption; the null checks just skip it.
		UILabel label = button.m_uiOnButton.GetComponentInChildren<UILabel>();
		if( label != null ) {
			label.text = TitleConst.Text.OPTION_CHECK_ON;
		}
		label = button.m_uiOffButton.GetComponentInChildren<UILabel>();
		if( label != null ) {
			label.text = TitleConst.Text.OPTION_CHECK_OFF;
		}
		button.InitButton( bOn );
	}
}
