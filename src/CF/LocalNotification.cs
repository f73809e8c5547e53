// Stand-in for the device's local notifications: what is scheduled is kept in memory, and the host
// can list it.
using System.Collections.Generic;

namespace CF
{
	public static class LocalNotification
	{
		public class Notification
		{
			public int id;
			public string title;
			public string message;
			public int delaySeconds;
		}

		/// <summary>Scheduled and not yet cancelled, by id.</summary>
		public static SortedDictionary<int, Notification> Scheduled = new SortedDictionary<int, Notification>();

		/// <summary>The device asks the player once for leave to notify; nothing to keep here.</summary>
		public static void RegisterForNotifications()
		{
		}

		public static void CancelAllLocalNotifications()
		{
			Scheduled.Clear();
		}

		/// <summary>Schedules a notification delaySeconds from now, replacing one with the same id.</summary>
		public static void SetNotificationAndroid(int id, string title, string message, string smallIcon, string largeIcon, int delaySeconds, bool sound)
		{
			Scheduled[id] = new Notification { id = id, title = title, message = message, delaySeconds = delaySeconds };
		}
	}
}
