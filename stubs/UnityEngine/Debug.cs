// Stand-in for UnityEngine.Debug, written from this game's calls: Log and LogWarning append a
// line to the file named by the setting UNITY_LOG (dropped when it is not set); LogError, and
// LogException (the engine stand-in's report of a script's exception), go to stderr.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object s_lock = new object();

		public static void Log(object message) { Append("", message); }

		public static void LogWarning(object message) { Append("Warning: ", message); }

		public static void LogError(object message)
		{
			lock (s_lock) Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			lock (s_lock) Console.Error.WriteLine("Exception: " + exception);
		}

		static void Append(string prefix, object message)
		{
			string path = Environment.GetEnvironmentVariable("UNITY_LOG");
			if (string.IsNullOrEmpty(path)) return;
			lock (s_lock) File.AppendAllText(path, prefix + message + Environment.NewLine);
		}
	}
}
