// Stand-in for Prime31's FacebookManager, written from this game's calls: the events the game
// subscribes to. With no session they are never raised.
using System;

namespace Prime31
{
	public static class FacebookManager
	{
		public static event Action<object> graphRequestCompletedEvent;
		public static event Action sessionOpenedEvent;
		public static event Action reauthorizationSucceededEvent;
	}
}
