// Stand-in for the ELAN local-notification plugin's ELANManager, written from this game's calls:
// SendNotification(title, message, delay in seconds) and CancelAllNotifications. Nothing is sent;
// every notification scheduled is kept, in order, in `notifications`, and CancelAllNotifications
// marks the ones scheduled so far as cancelled, so a test can read both back.
using System.Collections.Generic;

public static class ELANManager
{
	public class Notification
	{
		public string title;
		public long delaySeconds;
		public bool cancelled;
	}

	public static readonly List<Notification> notifications = new List<Notification>();

	public static void SendNotification(string title, string message, long delaySeconds)
	{
		notifications.Add(new Notification { title = title, delaySeconds = delaySeconds });
	}

	public static void CancelAllNotifications()
	{
		foreach (Notification n in notifications) n.cancelled = true;
	}
}
