/*
 * Plays a save at step 13 through the host as scripted taps and frames, then searches the printed
 * output for refusals and label texts. The last test builds a message window by itself, without
 * the host.
 */
using UnityEngine;
using Xunit;

// The resident scenes (issue 8) and the shared message window and back-home tap (issue 9).
[Collection("engine")]
public class SceneTests
{
	[Fact]
	public void TheMenuWaitsInThePoolAndTheBackHomeTapBringsTheSameOneBack()
	{
		// After the Quest button, the Menu waits inactive, so the tap on it is refused. Once the
		// back-home tap brings the Menu back, the send by its pool path is refused too, because
		// nothing is found under the pool box by that name.
		string output = SaveTests.SavedAt(13).Play([.. SaveTests.ToMenu, "send m_goQuestButton OnClick", "frames 120",
			"send Menu OnClick", "send BackHomeButton OnClick", "frames 120", "send __ScenePoolBox/Menu OnClick", "screen"]);

		Assert.Contains("refused: Menu is inactive", output);
		Assert.Contains("refused: no object __ScenePoolBox/Menu", output);
		Assert.Contains("SceneTitle/Title: " + Util.GetSceneTitle("Menu"), output);
	}

	[Fact]
	public void AYesNoQuestionAndAnOkMessageAnswerTheShop()
	{
		// The test gives 25 extra crystals. After one expansion answered Yes and a second answered
		// No, the saved player must hold 120 storage and 15 crystals.
		HostRun run = SaveTests.SavedAt(13, p => p.addExCoin(25));
		string output = run.Play([.. SaveTests.ToMenu, "send m_goShopButton OnClick", "frames 120",
			"send Shop ClickItemHaveUp", "frames 30", "screen", "send m_buttonYes OnClick", "frames 60", "screen", "send m_buttonOK OnClick", "frames 60",
			"send Shop ClickItemHaveUp", "frames 30", "send m_buttonNo OnClick", "frames 60"]);

		// The output prints newlines as the two characters backslash and n, so the expected text
		// is escaped the same way.
		Assert.Contains("m_labelMessage: " + ShopConst.Text.MATERIAL_MAX_UP_INFO.Replace("\n", "\\n"), output);
		Assert.Contains("m_labelYes: Yes", output);
		Assert.Contains("m_labelNo: No", output);
		Assert.Contains("m_labelMessage: " + string.Format(ShopConst.Text.MATERIAL_MAX_UP_FINISH, 100, 120).Replace("\n", "\\n"), output);
		Player back = run.Save();
		Assert.Equal((120, 15), (back.itemMax, back.exCoin));
	}

	[Fact]
	public void AWindowClosedFromCodeLeavesNoAnswer()
	{
		GameObject go = new GameObject("WindowTest");
		CommonMessageWindow window = go.AddComponent<CommonMessageWindow>();
		window.SetSelectTypeYesNo("Yes", "No");
		window.BeginMessageWindow();

		// Closing from code, with no button tapped, must stop the window and leave none of the
		// three select results set.
		window.EndMessageWindow();

		Assert.False(window.isRunning);
		Assert.False(window.IsSelectResultOK() || window.IsSelectResultYES() || window.IsSelectResultNO());
		go.SetActive(false);
	}
}
