// Stand-in for Prime31.Facebook, written from this game's calls: instance.postMessage. There is
// never a session, so nothing is sent and the completion handler is not called.
using System;

namespace Prime31
{
	public class Facebook
	{
		public static Facebook instance { get; } = new Facebook();

		public void postMessage(string message, Action<string, object> completionHandler) { }
	}
}
