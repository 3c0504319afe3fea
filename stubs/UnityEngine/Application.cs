// Stand-in for UnityEngine.Application, written from this game's calls: the scene loads
// (LoadLevelAdditive, LoadLevelAsync, LoadLevelAdditiveAsync) built from HeadlessPlayer.scenes,
// isLoadingLevel, targetFrameRate and internetReachability (NotReachable: this machine has no network).
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;

		public static int targetFrameRate = -1;

		public static bool isLoadingLevel { get { return HeadlessPlayer.IsLoading; } }

		public static void LoadLevel(string name) { HeadlessPlayer.RequestLoad(name, false, null); }

		public static void LoadLevelAdditive(string name) { HeadlessPlayer.RequestLoad(name, true, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			HeadlessPlayer.RequestLoad(name, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			HeadlessPlayer.RequestLoad(name, true, op);
			return op;
		}
	}
}
