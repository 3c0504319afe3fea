using UnityEngine;
using Xunit;

// The story as a player goes through it (issues 14, 15, 23): the quest tutorial into dungeon 1,
// the Menu's conversations after a Result, and the ending.
[Collection("engine")]
public class StoryTests
{
	// The talk window's tap catcher: active while a talk holds the screen.
	const string TalkTap = "m_goImageTalkPref(Clone)/m_goCollision";

	// A dungeon plays itself; the taps speed up the battles and page the clear, epilogue and staff roll.
	static IEnumerable<string> DungeonTaps(int count, bool screens = false)
	{
		return Enumerable.Range(0, count).SelectMany(_ => screens ? new[] { "frames 150", "screen", "send Dungeon OnClick" } : new[] { "frames 150", "send Dungeon OnClick" });
	}

	// The texts a label showed, in order, each once (the blinking ▼ dropped).
	static string[] Shown(string output, string label)
	{
		string prefix = label + ": ";
		var lines = output.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).TrimEnd().Replace(" ▼", ""));
		return lines.Where((l, i) => i == 0 || l != lines.ElementAt(i - 1)).ToArray();
	}

	[Fact]
	public void TheQuestTutorialLeadsThroughDungeon1ToItsFirstClear()
	{
		// Step 3: "Exploration"; on the map the talk, "Polluted Street", its point; the talk that gives
		// 3 crystals, then "Return Immediately" spends them (step 4); dungeon 1 with its prologue and epilogue.
		HostRun run = SaveTests.SavedAt(3);
		string output = run.Play([.. SaveTests.ToMenu, "send m_buttonOK OnClick", "frames 60", "send m_goQuestButton OnClick", "frames 120",
			"send Quest OnClick", "frames 30", "send m_buttonOK OnClick", "frames 30", "send QuestPoint1 OnButton", "frames 60",
			"send Quest OnClick", "frames 5", "send Quest OnClick", "frames 30", "send m_buttonOK OnClick", "frames 30",
			"send Quest OnSpeedDeparture", "frames 30", "send m_buttonYes OnClick", "frames 60", "screen",
			"send Quest OnDepartureCheckButton", .. DungeonTaps(60), "frames 300"]);

		Assert.Contains("QuestDeparture/Label1: Polluted Street\\n\\n Exploration complete.", output);
		// The first clear: step 7 (dungeon 2 appears) and 10 crystals.
		Player back = run.Save();
		Assert.Equal((7, 10), (back.step, back.exCoin));
	}

	[Fact]
	public void AConversationPlaysPageByPageAfterANewFloorAndThenFreesTheMenu()
	{
		// Dungeon 2's first floor explored to its end: its Result opens the second floor.
		HostRun run = SaveTests.SavedAt(8, p => { p.addCharaExp(Const.CHARA_EXP_TABLE[5]); p.addQuest(2, 3).setNowFloor(3); });
		TalkEvent.LoadData();
		string[] pages = TalkEvent.GetData(2, 1).Select(t => t.strText).ToArray();
		var lines = new List<string>([.. SaveTests.ToMenu, "send m_goQuestButton OnClick", "frames 120", "send Quest OnDepartureCheckButton", .. DungeonTaps(10),
			"frames 300", "send m_buttonOK OnClick", "frames 30", "send Result ClickOK", "frames 30"]);
		foreach (string page in pages) lines.AddRange(["frames 150", "screen", "send " + TalkTap + " OnClick"]);
		string output = run.Play([.. lines, "frames 30", "send " + TalkTap + " OnClick", "send m_goQuestButton OnClick", "frames 60", "screen"]);

		Assert.Equal(pages, Shown(output, "__SubSceneBox/MessageSystem/m_goImageTalkPref(Clone)/m_labelText"));
		Assert.Contains("refused: " + TalkTap + " is inactive", output);
		Assert.Equal("探索", Shown(output, "__SubSceneBox/MessageSystem/m_goCommonInfoBarPref(Clone)/SceneTitle/Title").Last());
		Assert.Equal(9, run.Save().step);
	}

	[Fact]
	public void EveryFloorOrDungeonAResultOpensHasAConversationAndAPairWithoutOneFreesTheMenuAtOnce()
	{
		TalkEvent.LoadData();
		// A new floor (q, 1 .. last-1) or a cleared dungeon (q, last) before the last one.
		for (int q = 1; q <= 7; q++)
			for (int f = 1; f <= Const.DUNGEON_FLOOR_MAX[q] - (q == 7 ? 1 : 0); f++)
				Assert.True(TalkEvent.GetData(q, f) != null, "no conversation for " + q + "," + f);

		TalkEvent.quest = 7;
		TalkEvent.floor = 8;
		TalkEvent.textPageNum = 0;
		TalkEvent.isEvent = true;
		TalkEvent.EventUpdate();
		Assert.False(TalkEvent.isEvent);
	}

	[Fact]
	public void TheLastEpilogueRollsTheStaffAndTheStepReaches52()
	{
		// Step 50: dungeon 7 explored to its last room.
		HostRun run = SaveTests.SavedAt(50, p => { p.addCharaExp(Const.CHARA_EXP_TABLE[14]); p.addQuest(7, 24).setNowFloor(23); });
		string output = run.Play([.. SaveTests.ToMenu, "send m_goQuestButton OnClick", "frames 120", "send Quest OnDepartureCheckButton", .. DungeonTaps(40, true)]);

		Assert.Equal(DungeonConst.STAFF_ROLL_TEXT, Shown(output, "__SubSceneBox/MessageSystem/m_prologue/Panel2/EndingLabel"));
		Player back = run.Save();
		Assert.Equal((52, 10), (back.step, back.exCoin));
	}

	[Fact]
	public void TypingPausedAtAStopWithCharactersLeftHasNotEnded()
	{
		Time.timeScale = 1;
		ImageTalk talk = new GameObject("talk").AddComponent<ImageTalk>();
		HeadlessPlayer.Frame();
		talk.StartText("ab。cd", "Norman");
		for (int i = 0; i < 30; i++) HeadlessPlayer.Frame();
		Assert.Equal("ab。 ▼", talk.m_labelText.text);
		Assert.False(talk.IsSentenceEnd());
		talk.gameObject.SetActive(false);
	}
}
