using UnityEngine;
using Xunit;

// The NGUI rules the game's windows rest on, through the game's common message window.
[Collection("engine")]
public class NguiTests
{
	readonly CommonMessageWindow m_window;

	public NguiTests()
	{
		Time.timeScale = 1f;
		HeadlessPlayer.scenes["EngineTest"] = root => { };
		Application.LoadLevel("EngineTest");
		m_window = new GameObject("ngui-window").AddComponent<CommonMessageWindow>();
		m_window.BeginMessageWindow();
		Frames(30);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) HeadlessPlayer.Frame();
	}

	[Fact]
	public void ATweenRunsItsTimeLandsOnItsEndAndThenCallsBack()
	{
		Assert.Equal(Vector3.one, m_window.m_goWindow.transform.localScale);
		// The 0.3 s shrink calls SetClosedMessageWindow, which puts the window away.
		m_window.EndMessageWindow();
		Assert.True(m_window.gameObject.activeSelf);
		Frames(16);
		Assert.True(m_window.gameObject.activeSelf);
		Assert.InRange(m_window.m_goWindow.transform.localScale.x, 0.0001f, 0.9999f);
		Frames(4);
		Assert.False(m_window.gameObject.activeSelf);
		Vector3 scale = m_window.m_goWindow.transform.localScale;
		Assert.Equal((0f, 0f, 0f), (scale.x, scale.y, scale.z));
	}

	[Fact]
	public void AButtonMessageForwardsItsFunctionToItsTargetUnlessDisabled()
	{
		// The window wires its buttons' UIButtonMessages to its own private handlers.
		m_window.m_buttonNo.enabled = false;
		m_window.m_buttonNo.gameObject.SendMessage("OnClick");
		Assert.True(m_window.isRunning);
		m_window.m_buttonYes.gameObject.SendMessage("OnClick");
		Assert.False(m_window.isRunning);
		Assert.True(m_window.IsSelectResultYES());
	}
}
