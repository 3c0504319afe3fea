/*
 * Runs the info bar at the top of the screen. Awake looks up a fixed tree of child widgets by path
 * and points the back-home and retire buttons at handlers on this object. Each frame, Update
 * rewrites coins, ex-coins, party level and exp, the counters and the quest status from Player,
 * unless auto refresh is off. The totecounter and the dungeon info share one place, so showing
 * either hides the other. A back-home press only raises isBackHome for a caller to read and clear
 * with ResetBackHome, while a retire press goes straight to the scene's DungeonMain.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面上部の共通インフォバー
/// (シーンタイトル、ホームへ戻る、撤退、所持数、探索情報)
/// </summary>
public class CommonInfoBar : MonoBehaviour
{
	// シーンタイトル
	private GameObject m_goSceneTitle;
	private UILabel m_labelSceneTitle;
	private UISprite m_spriteSceneTitle;

	// ホームへ戻る、撤退 (DungeonMainは "RetireButton" を名前で探す)
	private UIButtonMessage m_buttonBackHome;
	private UIButtonMessage m_buttonRetire;

	// 所持数 (トータカウンター)
	private GameObject m_goTotecounter;
	private UILabel m_labelCoin;
	private UILabel m_labelExCoin;
	private UILabel m_labelLV;
	private UILabel m_labelExp;
	private UILabel m_labelEquip;
	private UILabel m_labelItem;

	// 探索情報
	private GameObject m_goDungeonInfo;
	private UILabel m_labelQuest;
	private UILabel m_labelFloor;
	private UILabel m_labelTimeLeft;

	// 毎フレームPlayerから更新するか (Resultのカウント演出中は切る)
	private bool m_bAutoRefresh = true;

	/// <summary>
	/// Latched by the back-home button until ResetBackHome; SceneManager then returns to Menu.
	/// </summary>
	public bool isBackHome { get; private set; }

	void Awake()
	{
		// Every path below must exist under this object: a missing child makes FindChild return
		// null, and Awake then fails on the next member access.
		m_goSceneTitle = transform.FindChild("SceneTitle").gameObject;
		m_labelSceneTitle = transform.FindChild("SceneTitle/Title").GetComponent<UILabel>();
		m_spriteSceneTitle = transform.FindChild("SceneTitle/TitleSprite").GetComponent<UISprite>();

		m_buttonBackHome = transform.FindChild("BackHomeButton").GetComponent<UIButtonMessage>();
		// Any target the button already had is overwritten, so a press always reaches
		// OnBackHomeButton on this bar.
		m_buttonBackHome.target = gameObject;
		m_buttonBackHome.functionName = "OnBackHomeButton";
		m_buttonRetire = transform.FindChild("RetireButton").GetComponent<UIButtonMessage>();
		m_buttonRetire.target = gameObject;
		m_buttonRetire.functionName = "OnRetireButton";

		m_goTotecounter = transform.FindChild("Totecounter").gameObject;
		m_labelCoin = transform.FindChild("Totecounter/Coin").GetComponent<UILabel>();
		m_labelExCoin = transform.FindChild("Totecounter/ExCoin").GetComponent<UILabel>();
		m_labelLV = transform.FindChild("Totecounter/LV").GetComponent<UILabel>();
		m_labelExp = transform.FindChild("Totecounter/EXP").GetComponent<UILabel>();
		m_labelEquip = transform.FindChild("Totecounter/Equip").GetComponent<UILabel>();
		m_labelItem = transform.FindChild("Totecounter/Material").GetComponent<UILabel>();

		m_goDungeonInfo = transform.FindChild("DungeonInfo").gameObject;
		m_labelQuest = transform.FindChild("DungeonInfo/Quest").GetComponent<UILabel>();
		m_labelFloor = transform.FindChild("DungeonInfo/Floor").GetComponent<UILabel>();
		m_labelTimeLeft = transform.FindChild("DungeonInfo/TimeLeft").GetComponent<UILabel>();

		isBackHome = false;
	}

	void Update()
	{
		// While it is off, the labels keep whatever was last written to them, and nothing from
		// Player overwrites it on the next frame.
		if (m_bAutoRefresh) UpdateInfoBar();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	// -------------------------------------
	// シーンタイトル
	// -------------------------------------
	public void SetSceneTitle(string strTitle, string strSpriteName)
	{
		m_labelSceneTitle.text = strTitle;
		m_spriteSceneTitle.spriteName = strSpriteName;
	}

	public void ShowSceneTitle()
	{
		m_goSceneTitle.SetActive(true);
	}

	public void HideSceneTitle()
	{
		m_goSceneTitle.SetActive(false);
	}

	// -------------------------------------
	// ホームへ戻る
	// -------------------------------------
	public void ShowBackHome()
	{
		m_buttonBackHome.gameObject.SetActive(true);
	}

	public void HideBackHome()
	{
		m_buttonBackHome.gameObject.SetActive(false);
	}

	public bool IsShowBackHome()
	{
		// activeSelf reads the button's own flag, so this stays true even while the whole bar is
		// hidden.
		return m_buttonBackHome.gameObject.activeSelf;
	}

	public void ResetBackHome()
	{
		isBackHome = false;
	}

	void OnBackHomeButton()
	{
		// A second press changes nothing: the flag stays raised until ResetBackHome clears it.
		isBackHome = true;
	}

	// -------------------------------------
	// 撤退
	// -------------------------------------
	public void ShowRetire()
	{
		m_buttonRetire.gameObject.SetActive(true);
	}

	public void HideRetire()
	{
		m_buttonRetire.gameObject.SetActive(false);
	}

	void OnRetireButton()
	{
		// The button is shown only in the Dungeon scene, whose DungeonMain asks before retiring.
		DungeonMain dungeonMain = SceneManager.GetMainSceneComponent<DungeonMain>();
		// When no DungeonMain is found, the press is simply dropped.
		if (dungeonMain != null) dungeonMain.RetireButton();
	}

	// -------------------------------------
	// 所持数と探索情報 (どちらか一方を表示)
	// -------------------------------------
	public void ShowTotecounter()
	{
		m_goTotecounter.SetActive(true);
		m_goDungeonInfo.SetActive(false);
	}

	public void HideTotecounter()
	{
		// Hiding touches only this part and leaves the dungeon info as it was, so both can be
		// hidden at once.
		m_goTotecounter.SetActive(false);
	}

	public void ShowDungeonInfo()
	{
		m_goDungeonInfo.SetActive(true);
		m_goTotecounter.SetActive(false);
	}

	public void HideDungeonInfo()
	{
		m_goDungeonInfo.SetActive(false);
	}

	// -------------------------------------
	// 更新
	// -------------------------------------
	public void SetAutoRefreshOn()
	{
		m_bAutoRefresh = true;
	}

	public void SetAutoRefreshOff()
	{
		m_bAutoRefresh = false;
	}

	/// <summary>
	/// すべて更新
	/// </summary>
	public void UpdateInfoBar()
	{
		RefreshCoinData();
		RefreshExCoinData();
		RefreshLVData();
		RefreshExpData();
		// These two counters come as finished text from Util rather than through a Refresh method.
		m_labelEquip.text = Util.GetEquipCounterText();
		m_labelItem.text = Util.GetItemCounterText();
		// Since this runs every frame, the remaining time counts down on screen without a timer of
		// its own.
		RefreshQuestInfo();
	}

	public void RefreshCoinData()
	{
		m_labelCoin.text = Const.COIN_NAME + " " + Player.instance.coin;
	}

	public void RefreshExCoinData()
	{
		m_labelExCoin.text = Const.EXCOIN_NAME + " " + Player.instance.exCoin;
	}

	// The party shares its EXP (Player.addCharaExp gives each the same), so the leader's is shown.
	public void RefreshLVData()
	{
		m_labelLV.text = Const.PARTY_LV_CAPTION + " " + Player.instance.noman.level;
	}

	public void RefreshExpData()
	{
		m_labelExp.text = Const.EXP_NAME + " " + Player.instance.noman.exp;
	}

	/// <summary>
	/// 探索中のクエスト名、開いている階層、終了までの時間
	/// </summary>
	public void RefreshQuestInfo()
	{
		QuestInv qInv = Player.instance.getCurrentQuestInv();
		if (qInv == null)
		{
			m_labelQuest.text = Const.NO_QUEST;
			// With no quest under way, the floor and time labels are blanked rather than left with
			// stale values.
			m_labelFloor.text = string.Empty;
			m_labelTimeLeft.text = string.Empty;
			return;
		}

		TimeSpan timeLeft = qInv.timeLeft;
		// Clamped so that a quest past its time shows 00:00:00 instead of negative parts.
		if (timeLeft < TimeSpan.Zero) timeLeft = TimeSpan.Zero;

		m_labelQuest.text = Const.GOING_QUEST_CAPTION + " " + qInv.quest.name;
		m_labelFloor.text = "Floor " + GetNowFloor() + "/" + qInv.endFloor;
		// Hours come from TotalHours, so they run past 24: 1 day 2 h 5 min 9 s shows as 26:05:09,
		// and D2 pads to two digits without capping, so 100 hours shows as 100.
		m_labelTimeLeft.text = Const.GOING_AREA_CAPTION + " " + string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
	}

	/// <summary>
	/// 今開いている階層の数 (時間でまだ閉じている階層を除く)
	/// </summary>
	public int GetNowFloor()
	{
		QuestInv qInv = Player.instance.getCurrentQuestInv();
		if (qInv == null) return 0;
		// For example, nowFloor 2 plus nextFloor 3 gives 5, which is clamped to 4 when endFloor is
		// 4. The result never falls below 0 or exceeds endFloor.
		return Mathf.Clamp(qInv.nowFloor + qInv.nextFloor, 0, qInv.endFloor);
	}
}
