using Xunit;

// The debug screens, opened with the host's `load` and steered as the inspector would (`set`).
public class DebugSceneTests
{
	// A row of one of the game's tables (beside the build, as the game reads them): the field under that tag.
	static string Field(string table, int id, string tag)
	{
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", table + ".csv"));
		int column = Array.IndexOf(lines[0].Split(','), tag);
		return lines[id].Split(',')[column];
	}

	static int Rows(string table)
	{
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", table + ".csv")).Length - 1;
	}

	static string[] Lines(string output, string prefix)
	{
		return output.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).TrimEnd()).ToArray();
	}

	[Fact]
	public void DebugEnemyCheckWrapsAroundAtBothEnds()
	{
		string output = new HostRun().Play("frames 240", "load DebugEnemyCheck", "frames 2",
			"send DebugEnemyCheck prevEnemy", "frames 1", "screen",
			"send DebugEnemyCheck nextEnemy", "frames 1", "screen");
		string first = Field("DB - Enemy", 1, "name"), last = Field("DB - Enemy", Rows("DB - Enemy"), "name");
		Assert.Equal(new[] { last, first }, Lines(output, "DebugEnemyCheck/labelName: "));
	}

	[Fact]
	public void BattleTalkTestPlaysATalkToItsEnd()
	{
		string[] talks = Field("DB - QuestFloorEvent", 1, "talks").Split('+').Select(t => t.Split('/')[1]).ToArray();
		var lines = new List<string> { "frames 240", "load BattleTalkTest", "frames 2", "set BattleTalkTest 会話開始 true" };
		foreach (string talk in talks) lines.AddRange(new[] { "frames 45", "screen", "send BattleTalkTest OnClick" });
		// Only a talk that has ended starts again.
		lines.AddRange(new[] { "frames 30", "set BattleTalkTest 会話開始 true", "frames 2", "screen" });
		string output = new HostRun().Play(lines.ToArray());
		string[] balloons = Lines(output, "__SubSceneBox/MessageSystem/m_balloon: ").Select(b => b.Replace(" ▼", "")).ToArray();
		Assert.Equal(talks.Append(talks[0]), balloons);
	}
}
