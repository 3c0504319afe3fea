using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story conversations. ResultMain sets quest, floor, textPageNum and isEvent when a new floor or
/// quest opens, and MenuMain hands every frame to EventUpdate while isEvent holds. The pages of a
/// conversation are played through MessageSystem.imageTalk the same way Util.BeginTutorialText /
/// EndTutorialText play the tutorial texts, and isEvent is cleared after the last page, or at once
/// when the pair has no conversation, so the menu is never left blocked.
/// </summary>
public static class TalkEvent
{
	/// <summary>
	/// Resources/TalkEvent.csv: a header line, then one page a line as
	/// quest, floor, character id (Const.CHARA_*_ID), face, side (1 = right), text.
	/// Lines of the same pair are its pages, in order.
	/// </summary>
	private const string DATA_FILE = "TalkEvent";

	public static bool isEvent = false;			// 会話イベント中か
	public static int quest = 0;				// 会話のクエストID
	public static int floor = 0;				// 会話のフロア（endFloor / 3）
	public static int textPageNum = 0;			// 表示するページ

	// (quest, floor) → ページ
	private static Dictionary<int, List<Const.TUTORIAL_TEXT>> m_data = new Dictionary<int, List<Const.TUTORIAL_TEXT>>();

	private static int m_iShowPage = -1;		// 表示中のページ（-1 = なし）
	private static int m_iLastFrame = -1;		// 最後にEventUpdateが呼ばれたフレーム

	private static int GetKey(int iQuest, int iFloor)
	{
		return iQuest * 100 + iFloor;
	}

	// 会話データ読み込み
	public static void LoadData()
	{
		m_data.Clear();

		TextAsset text = (TextAsset)Resources.Load(DATA_FILE, typeof(TextAsset));
		if (text == null)
		{
			return;
		}

		List<List<string>> lines = new CSVData().Parse(text.text);
		// 1行目は見出し
		for (int i = 1; i < lines.Count; ++i)
		{
			List<string> line = lines[i];
			// An empty line (the one after the last line break) has no fields.
			if (line.Count < 6)
			{
				continue;
			}
			int iKey = GetKey(int.Parse(line[0]), int.Parse(line[1]));
			if (!m_data.ContainsKey(iKey))
			{
				m_data.Add(iKey, new List<Const.TUTORIAL_TEXT>());
			}
			m_data[iKey].Add(new Const.TUTORIAL_TEXT(int.Parse(line[2]), int.Parse(line[3]), line[4] == "1", line[5]));
		}
	}

	// 会話データ取得（無ければnull）
	public static List<Const.TUTORIAL_TEXT> GetData(int iQuest, int iFloor)
	{
		List<Const.TUTORIAL_TEXT> data = null;
		m_data.TryGetValue(GetKey(iQuest, iFloor), out data);
		return data;
	}

	// 次のページへ
	public static void NextPage()
	{
		textPageNum++;
	}

	/// <summary>
	/// Call every frame while isEvent. A page is shown once; a tap first finishes a sentence that
	/// is still typing, the next tap turns the page. After the last page the text and portraits
	/// go out and isEvent is cleared.
	/// </summary>
	public static void EventUpdate()
	{
		List<Const.TUTORIAL_TEXT> pages = GetData(quest, floor);
		// 会話が無い
		if (pages == null)
		{
			isEvent = false;
			return;
		}

		ImageTalk talk = SceneManager.messageSystem.imageTalk;

		// A frame without EventUpdate means the talk was cut (a scene change closes the window),
		// so the current page is shown again.
		if (Time.frameCount - m_iLastFrame > 1)
		{
			m_iShowPage = -1;
		}
		m_iLastFrame = Time.frameCount;

		if (m_iShowPage == textPageNum)
		{
			if (!Util.IsClick() || !talk.IsTalkTextOpend())
			{
				return;
			}
			if (!talk.IsSentenceEnd())
			{
				talk.EndSentence(false);
				return;
			}
			Util.PlaySEofDecision();
			NextPage();
		}

		if (textPageNum < pages.Count)
		{
			// ページ表示
			Const.TUTORIAL_TEXT page = pages[textPageNum];
			if (page.bTalkRight)
			{
				talk.ScreenInImageR(page.iCharID, page.iFaceID);
			}
			else
			{
				talk.ScreenInImageL(page.iCharID, page.iFaceID);
			}
			talk.StartText(page.strText, Player.instance.characters[page.iCharID].name);
			m_iShowPage = textPageNum;
		}
		else
		{
			// 会話終了
			talk.EndText();
			talk.ScreenOutImageL();
			talk.ScreenOutImageR();
			m_iShowPage = -1;
			isEvent = false;
		}
	}
}
