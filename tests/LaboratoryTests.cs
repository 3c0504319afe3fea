using System.Reflection;
using Xunit;

// The Laboratory (issues 12, 21, 30): entered from the Menu's lab button as a player does, the
// stars and labs touched with the finger.
[Collection("engine")]
public class LaboratoryTests
{
	static readonly string[] ToLab = [.. SaveTests.ToMenu, "send m_goReportButton OnClick", "frames 120"];
	static readonly string[] Stars = ["Metal", "Plant", "Liquid", "Gem", "Virus"];
	static readonly string[] Talk = ["send Menu OnClick", "frames 30", "send Menu OnClick", "frames 30"], Ok = ["send m_buttonOK OnClick", "frames 10"];

	// From the Menu at step 11: its talk, the lab, the lab tutorial's messages (screen at its last),
	// back home, the Menu's end text (screen) and step 13.
	internal static readonly string[] LabTutorial = [.. Talk, .. Talk, .. Ok, "send m_goReportButton OnClick", "frames 120",
		"send BackHomeButton OnClick", .. Enumerable.Repeat(Ok, 13).SelectMany(l => l), "screen", .. Ok,
		"send BackHomeButton OnClick", "frames 120", "send Menu OnClick", "frames 2", "screen", "send Menu OnClick", "frames 30"];

	// A save past the tutorial: the last star that long ago.
	static HostRun SavedAt(double minutesAgo, Action<Player> more = null)
	{
		return SaveTests.SavedAt(13, p => { more?.Invoke(p); SetLastTwinkle(p, minutesAgo); });
	}

	// The finger pressed on the centre, moved onto that lab (or none) and lifted.
	static string[] PickLab(string lab)
	{
		return ["touch m_goCenter", "frames 10", .. lab == null ? new string[0] : ["touch " + lab, "frames 10"], "release", "frames 30"];
	}

	static void SetLastTwinkle(Player p, double minutesAgo)
	{
		typeof(Player).GetField("mm_timeLastTwinkle", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, DateTime.Now.AddMinutes(-minutesAgo));
	}

	static int[] Twinkles(Player p) => Enumerable.Range(0, 5).Select(p.GetTwinkleCount).ToArray();

	[Fact]
	public void StarsBuildUpOneEveryFiveMinutesUpToEachLabsRoom()
	{
		// 17 minutes: three stars, wherever there is room (two a lab at level 1).
		HostRun run = SavedAt(17);
		run.Play(ToLab);
		Player back = run.Save();
		Assert.Equal(3, Twinkles(back).Sum());
		Assert.All(Twinkles(back), n => Assert.InRange(n, 0, 2));

		// Coming back two hours later with the metal lab at level 2: every lab full, metal holds three.
		back.addResearchExp(0, Const.RESEARCH_EXP_TABLE[2]);
		SetLastTwinkle(back, 120);
		run.WriteSave(back);
		run.Play(ToLab);
		Assert.Equal([3, 2, 2, 2, 2], Twinkles(run.Save()));
	}

	[Fact]
	public void TenStarsInARowGiveTheComboItemAndTheGoalsPayOnce()
	{
		// An hour away: the ten stars of the five labs at level 1, tapped in a row, the last a virus star.
		HostRun run = SavedAt(60);
		var sweep = Stars.SelectMany(s => new[] { "touch Star" + s + "0", "frames 1", "touch Star" + s + "1", "frames 1" });
		string screen = run.Play([.. ToLab, .. sweep, "release", "frames 2", "screen", "touch SpecialStarVirus0", "frames 30", "release", "screen"]);

		Assert.Contains("m_labelCombo: 10 Combo", screen);
		// Six coins a star; the combo goals at 5 and 10 pay 5 crystals each, the item goal 3.
		Assert.Contains("Totecounter/Coin: Coin 160", screen);
		Assert.Contains("Totecounter/ExCoin: Crystal 13", screen);
		Player back = run.Save();
		Assert.Equal(Player.instance.getResearchComboItemId(Const.ITEM_TYPE_VIRUS, 10), back.getItemInvs(Const.ITEM_TYPE_VIRUS).Single().id);
		Assert.Equal((2, 1), (back.GetResearchPerformanceCombo(), back.GetResearchPerformanceGetItem()));
		Assert.Equal(0, Twinkles(back).Sum() + back.GetSpecialTwinkle(Const.ITEM_TYPE_VIRUS, 0));
	}

	[Fact]
	public void TheResearchUnlocksItsHighestSkillWhicheverRowWasReadFirst()
	{
		Player p = SaveTests.NewGame(new HostRun());
		p.addResearchExp(Const.ITEM_TYPE_METAL, Const.RESEARCH_EXP_TABLE[5]);
		MaterialSkill.__instance.Clear();
		MaterialSkill.ID(2);
		Assert.Equal(("Secure II", 2), (p.getMaterialSkill(0).name, p.getMaterialSkill(0).id));
	}

	[Fact]
	public void AFedRubyRaisesTheGemResearchToLevel2()
	{
		// A Ruby is worth 20, the exp of level 2; the stars of an hour wait.
		HostRun run = SavedAt(60, p => p.addItem(9));
		Assert.DoesNotContain("GemList", run.Play([.. ToLab, .. PickLab(null), "screen"]));
		// The gem lab's list, the Ruby; with the level-up message open a star is not collected.
		string screen = run.Play([.. ToLab, .. PickLab("JewelLabo"), "screen",
			"send m_prefabItemListViewCell(Clone)000 SelectItem", "send ItemSelectView OnOKButton", "frames 60", "screen", "touch StarGem0", "frames 30", "release"]);

		Assert.DoesNotContain("refused", screen);
		Assert.Contains("Label-Caption: GemList", screen);
		Assert.Contains("m_labelMessage: Gem Research Level up!\\n\\nLv1 -> Lv2", screen);
		Assert.Contains("JewelLabo/labelMatLv: Lv2", screen);
		Player back = run.Save();
		int gem = Const.ITEM_TYPE_JEWEL;
		Assert.Equal((2, 20, 100), (back.getResearchLevel(gem), back.getResearchExp(gem), back.coin));
		Assert.Empty(back.getItemInvs(gem));
	}

	[Fact]
	public void TheLabTutorialPlaysItsTextsAndTheMenuEndsTheTutorial()
	{
		HostRun run = SaveTests.SavedAt(11);
		string screen = run.Play([.. SaveTests.ToMenu, .. LabTutorial]);

		Assert.Contains("refused: BackHomeButton is inactive", screen);
		Assert.Contains("m_labelMessage: " + Const.TUTORIAL_TEXT_SET[(int)Const.TUTORIAL_TEXT_ID.LABO_9].strText, screen);
		// Step 12 in the Menu: the tutorial's end text, then step 13.
		Assert.Contains("m_labelText: " + Const.TUTORIAL_TEXT_SET[(int)Const.TUTORIAL_TEXT_ID.MENU_10].strText, screen);
		Assert.Equal((int)Const.GAME_STEP.TUTORIAL_END + 1, run.Save().step);
	}
}
