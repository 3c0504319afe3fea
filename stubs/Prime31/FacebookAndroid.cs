// Stand-in for Prime31's FacebookAndroid, written from this game's calls: init, isSessionValid,
// login, getSessionPermissions, reauthorizeWithPublishPermissions. There is never a session:
// no permissions, nothing shown or sent.
using System.Collections.Generic;

namespace Prime31
{
	public static class FacebookAndroid
	{
		public static void init(bool printDebug) { }

		public static bool isSessionValid() { return false; }

		public static void login() { }

		public static List<object> getSessionPermissions() { return new List<object>(); }

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) { }
	}
}
