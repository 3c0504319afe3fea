/*
 * Plays the start both with no save and with saves at given steps, checking what the Title and
 * Menu print. It also checks options kept between two plays of one run, the Menu buttons each step
 * leaves tappable, and the serial check function.
 */
using Xunit;

// The Title (issue 11) and the start, new and continued, with the Menu's step gating (issue 15).
[Collection("engine")]
public class TitleTests
{
	[Fact]
	public void ANewPlayerStartsInThePrologueAndAReturningOneInTheMenuAtTheSavedStep()
	{
		// A HostRun with no save starts in the prologue, and its Title shows no serial label.
		string fresh = new HostRun().Play([.. SaveTests.ToMenu, "screen"]);
		Assert.Contains("DungeonName: Prologue", fresh);
		Assert.DoesNotContain("m_labelSerialCode", fresh);

		HostRun run = SaveTests.SavedAt(1, p => p.addCharaExp(Const.CHARA_EXP_TABLE[10]));
		// This play only waits on the Title, where a saved player shows the serial label.
		string title = run.Play("frames 240", "screen");
		string menu = run.Play([.. SaveTests.ToMenu, "screen"]);

		Assert.Contains("Title/m_labelSerialCode: ", title);
		// At step 1, the Menu opens on the first Menu tutorial text.
		Assert.Contains("m_labelText: " + Const.TUTORIAL_TEXT_SET[(int)Const.TUTORIAL_TEXT_ID.MENU_0].strText, menu);
		Assert.Equal(1, run.Save().step);
	}

	[Fact]
	public void TheOptionsPersistAfterARestart()
	{
		HostRun run = SaveTests.SavedAt(6);
		// BGM is turned off and talk repeat on. The second Play restarts the game, so the saved
		// options must survive it.
		run.Play("frames 240", "send m_onoffBGM/m_uiOffButton OnClick", "send m_onoffRepeatTalk/m_uiOnButton OnClick", "frames 10");
		run.Play("frames 240");

		Player back = run.Save();
		// The expected tuple is BGM off, SE on, notification on, and talk-off false, which is what
		// the repeat-talk on button leaves.
		Assert.Equal((false, true, true, false), (back.mm_bOnBGM, back.mm_bOnSE, back.mm_bOnNotification, back.mm_bTalkOff));
	}

	[Fact]
	public void OnlyTheMenuButtonsOfTheStepCanBeTapped()
	{
		string[] all = { "m_goQuestButton", "m_goStatusButton", "m_goReportButton", "m_goShopButton" };
		// Step 1: the Compo tutorial's texts, then only Compo.
		string compo = SaveTests.SavedAt(1).Play([.. SaveTests.ToMenu, .. Enumerable.Repeat("send Menu OnClick\nframes 30", 12), "send m_buttonOK OnClick", "frames 60",
			.. all.Select(b => "send " + b + " OnClick"), "send m_goCompoButton OnClick", "frames 120", "screen"]);
		// At step 1, each of the four buttons is refused as inactive, while Compo opens.
		Assert.All(all, b => Assert.Contains("refused: " + b + " is inactive", compo));
		Assert.Contains("Compo/m_labelAddMat", compo);

		// Step 6: all but the lab, whose collider is off until the lab tutorial.
		string quest = SaveTests.SavedAt(6).Play([.. SaveTests.ToMenu, "send m_goReportButton OnClick", "send m_goQuestButton OnClick", "frames 120", "screen"]);
		// At step 6, the lab button is active but its collider is off. Its tap is refused, and
		// Quest still opens.
		Assert.Contains("refused: m_goReportButton's collider is off", quest);
		Assert.Contains("Quest/m_labelNormalQuest", quest);

		string lab = SaveTests.SavedAt(13).Play([.. SaveTests.ToMenu, "send m_goReportButton OnClick", "frames 120", "screen"]);
		// At step 13, the lab opens with no refusal at all.
		Assert.DoesNotContain("refused", lab);
		Assert.Contains("__MainSceneBox/Laboratory", lab);
	}

	[Fact]
	public void ASerialWithANonHexCharacterFailsTheCheck()
	{
		// G is not a hex digit, so this serial fails, while one created for a device id passes.
		Assert.False(InfectionSerial.check_infection_serial("1234-5678-9ABCG"));
		Assert.True(InfectionSerial.check_infection_serial(InfectionSerial.create_infection_serial("headless-device")));
	}
}
