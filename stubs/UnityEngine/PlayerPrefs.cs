// Stand-in for UnityEngine.PlayerPrefs, written from this game's calls (the save under the key
// "Player": HasKey, GetString, SetString, DeleteKey, Save). A real store: one file,
// prefs.json, in the folder named by the setting PLAYERPREFS_DIR (default: "PlayerPrefs" under
// the current directory). Every change is written through to the file at once (through a
// temporary file, so a killed process keeps the last complete store), and every read reads the
// file, so a second start in the same process sees exactly what is on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_lock = new object();

		static string FilePath()
		{
			string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs");
			return Path.Combine(dir, "prefs.json");
		}

		static Dictionary<string, string> Read(string path)
		{
			if (!File.Exists(path)) return new Dictionary<string, string>();
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
		}

		static void Write(string path, Dictionary<string, string> store)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(store));
			File.Move(tmp, path, true);
		}

		public static bool HasKey(string key)
		{
			lock (s_lock) return Read(FilePath()).ContainsKey(key);
		}

		// "" where the key is missing.
		public static string GetString(string key)
		{
			lock (s_lock)
			{
				string value;
				return Read(FilePath()).TryGetValue(key, out value) ? value : "";
			}
		}

		public static void SetString(string key, string value)
		{
			lock (s_lock)
			{
				string path = FilePath();
				Dictionary<string, string> store = Read(path);
				store[key] = value;
				Write(path, store);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				string path = FilePath();
				Dictionary<string, string> store = Read(path);
				if (store.Remove(key)) Write(path, store);
			}
		}

		// Every change is already on disk.
		public static void Save() { }
	}
}
