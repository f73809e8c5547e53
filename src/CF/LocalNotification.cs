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

		public static bool Registered { get; private set; }

		/// <summary>Scheduled and not yet cancelled, by id.</summary>
		public static SortedDictionary<int, Notification> Scheduled = new SortedDictionary<int, Notification>();

		public static void RegisterForNotifications()
		{
			Registered = true;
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
