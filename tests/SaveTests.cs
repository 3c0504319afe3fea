using System.Reflection;
using UnityEngine;
using Xunit;

// The save (issue 22): the round trip through a restart, the auto-save gate, the pause.
[Collection("engine")]
public class SaveTests
{
	// Title -> Menu, as a returning player goes.
	internal static readonly string[] ToMenu = { "frames 240", "send m_goStartButton OnClick", "frames 240" };

	// A new game in this process, its PlayerPrefs in the run's folder: the singleton is dropped, so
	// Player.instance loads again (the run's save if there is one, else a first start's init).
	internal static Player NewGame(HostRun run)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", run.PrefsDir);
		typeof(Player).GetField("__instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return Player.instance;
	}

	// The tutorial's step changes, each one a forced save.
	internal static void StepTo(int step)
	{
		while (Player.instance.step < step) Util.ChangeNextStep();
	}

	// A run whose save is made by the game's own code in this process, at that step.
	internal static HostRun SavedAt(int step, Action<Player> more = null)
	{
		var run = new HostRun();
		Player p = NewGame(run);
		StepTo(step);
		more?.Invoke(p);
		run.WriteSave(p);
		return run;
	}

	[Fact]
	public void ProgressComesBackAfterARestart()
	{
		var run = new HostRun();
		Player p = NewGame(run);
		StepTo(13);
		p.addCoin(900);
		p.addExCoin(25);
		p.addCharaExp(Const.CHARA_EXP_TABLE[5]);
		p.addEquip(1, 2);
		p.setCharaEquipInv(0, p.compoEquip(1, new EquipBonus()));
		p.addItem(2, 3);
		p.addResearchExp(1, Const.RESEARCH_EXP_TABLE[3]);
		DateTime end = p.addQuest(2, 6).endTime;
		run.WriteSave(p);

		run.Play(ToMenu);
		string screen = run.Play([.. ToMenu, "screen"]);

		Assert.Contains("Totecounter/Coin: Coin 1000", screen);
		Assert.Contains("Totecounter/ExCoin: Crystal 25", screen);
		Player back = run.Save();
		Assert.Equal(13, back.step);
		Assert.All(back.characters, c => Assert.Equal(5, c.level));
		EquipInv worn = back.getCharaEquipInv(0, 0);
		Assert.Equal((1, Const.EQUIP_CREATED), (worn.equipId, worn.created));
		Assert.Equal(1, back.getEquipInv(1).equipId);
		Assert.Equal(3, back.getItemInvs(1).Count);
		Assert.Equal(3, back.getResearchLevel(1));
		Assert.Equal((2, end), (back.getCurrentQuestInv().id, back.getCurrentQuestInv().endTime));
	}

	[Fact]
	public void AutoSaveWritesNothingBeforeStep5NorDuringTheLabTutorial()
	{
		var run = new HostRun();
		Player p = NewGame(run);
		Assert.False(File.Exists(Path.Combine(run.PrefsDir, "prefs.json")));
		foreach (var (step, written) in new[] { (4, false), (5, true), (11, false), (12, true) }) {
			StepTo(step);
			p.addCoin(1);
			Assert.Equal(written, run.Save().coin == p.coin);
		}
	}

	[Fact]
	public void PauseSchedulesTheNotificationsAndSaves()
	{
		var run = new HostRun();
		Player p = NewGame(run);
		StepTo(13);
		QuestInv quest = p.addQuest(1, 3);
		// The data's quests take no time: this one ends in ten minutes.
		typeof(QuestInv).GetField("_endTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(quest, DateTime.Now.AddMinutes(10));
		p.AddRMCount(7);
		ELANManager.notifications.Clear();
		GameObject scene = new GameObject("PauseTest");
		scene.AddComponent<SceneManager>();

		scene.SendMessage("OnApplicationPause", true);

		Assert.Collection(ELANManager.notifications,
			n => Assert.Equal((Const.NOTIFICATION_QUESTFINISH_SUBJECT, false), (n.title, n.cancelled)),
			n => Assert.Equal((Const.NOTIFICATION_LABOMAX_SUBJECT, 300L * 5 * Const.RESEARCH_POINT_CAPACITY[1]), (n.title, n.delaySeconds)));
		Assert.InRange(ELANManager.notifications[0].delaySeconds, 590, 600);
		Assert.Equal(7, run.Save().GetRMCount());

		p.mm_bOnNotification = false;
		scene.SendMessage("OnApplicationPause", true);
		Assert.Equal(2, ELANManager.notifications.Count);
		Assert.All(ELANManager.notifications, n => Assert.True(n.cancelled));
		scene.SetActive(false);
	}

	[Fact]
	public void PausedThePhoneListsTheNotificationAndBackItIsCleared()
	{
		string output = SavedAt(13).Play([.. ToMenu, "pause", "resume"]);
		Assert.Single(output.Split('\n'), l => l.StartsWith("notification"));
		Assert.Contains("notification in " + 300 * 5 * Const.RESEARCH_POINT_CAPACITY[1] + " s: " + Const.NOTIFICATION_LABOMAX_SUBJECT, output);
	}

	[Fact]
	public void AnOlderSaveKeepsItsSpecialTwinklesThroughTheMigration()
	{
		var run = new HostRun();
		Player old = NewGame(run);
		StepTo(6);
		var grid = new int[4, 5];
		for (int i = 0; i < 20; i++) grid[i / 5, i % 5] = i + 1;
		typeof(Player).GetField("mm_iNowSpecialTwinkleCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(old, grid);
		run.WriteSave(old);

		Player p = NewGame(run);

		// Each count keeps its [type, rarity]; the new cells start at 0.
		for (int i = 0; i < 30; i++) Assert.Equal(i / 6 < 4 && i % 6 < 5 ? i / 6 * 5 + i % 6 + 1 : 0, p.GetSpecialTwinkle(i / 6, i % 6));
	}
}
