// Stand-in for Prime31's TwitterAndroid, written from this game's calls: init, isLoggedIn,
// showLoginDialog, postStatusUpdate. Never logged in; nothing is shown or sent.
namespace Prime31
{
	public static class TwitterAndroid
	{
		public static void init(string consumerKey, string consumerSecret) { }

		public static bool isLoggedIn() { return false; }

		public static void showLoginDialog() { }

		public static void postStatusUpdate(string status) { }
	}
}
