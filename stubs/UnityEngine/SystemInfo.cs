// Stand-in for UnityEngine.SystemInfo, written from this game's calls: deviceUniqueIdentifier
// (it feeds the game's serial), from the setting DEVICE_ID, default "headless-device".
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("DEVICE_ID");
				return string.IsNullOrEmpty(id) ? "headless-device" : id;
			}
		}
	}
}
