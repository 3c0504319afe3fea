using System.Reflection;
using UnityEngine;
using Xunit;

// Tests that touch the game's static state in this process (Player.instance, PlayerPrefs'
// folder setting, ELANManager's list) run here, one at a time.
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection { }

[Collection("InProcess")]
public class SaveTests
{
	// A new game in this process, its PlayerPrefs in the run's folder: the singleton is dropped so
	// that Player.instance loads again (no save there: init, as a first start does).
	internal static Player NewGame(HostRun run)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", run.PrefsDir);
		typeof(Player).GetField("__instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return Player.instance;
	}

	// Steps forward as the tutorial does (each step change is a forced save).
	internal static void StepTo(int step)
	{
		while (Player.instance.step < step) Util.ChangeNextStep();
	}

	[Fact]
	public void Probe()
	{
		var run = new HostRun();
		Player p = NewGame(run);
		StepTo(13);
		p.addCoin(1234);
		p.addExCoin(56);
		run.WriteSave(p);
		string s = run.Play("frames 240", "send m_goStartButton OnClick", "frames 240", "screen");
		Console.Error.WriteLine(s);
		Assert.Fail(s);
	}
}
