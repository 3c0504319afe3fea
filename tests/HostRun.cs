using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using Xunit;

// The tests that run the engine in this process, or make a save with the game's own code here
// (Player.instance, PLAYERPREFS_DIR), one at a time.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

// Boots the game as the README does: the host program, typed commands on its standard input,
// a PlayerPrefs folder of the test's own.
public sealed class HostRun
{
	public readonly string PrefsDir = Directory.CreateTempSubdirectory("prefs").FullName;

	// Runs one start of the game with these command lines; returns what the host printed.
	public string Play(params string[] lines)
	{
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		psi.Environment["PLAYERPREFS_DIR"] = PrefsDir;
		using var p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output;
	}

	// The save the game left in its PlayerPrefs ("Player": Base64 of the BinaryFormatter stream).
	public Player Save()
	{
		var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(PrefsDir, "prefs.json")));
		using var ms = new MemoryStream(Convert.FromBase64String(prefs["Player"]));
		return (Player)new BinaryFormatter().Deserialize(ms);
	}

	// Writes this Player as the save in this run's PlayerPrefs, in SaveDataManager's format
	// (Base64 of the BinaryFormatter stream under "Player" in prefs.json); other keys are kept.
	public void WriteSave(Player p)
	{
		string path = Path.Combine(PrefsDir, "prefs.json");
		var prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		using var ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, p);
		prefs["Player"] = Convert.ToBase64String(ms.ToArray());
		File.WriteAllText(path, JsonSerializer.Serialize(prefs));
	}
}
