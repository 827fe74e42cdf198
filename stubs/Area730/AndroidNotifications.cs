// Stand-in for Area730's Android local notifications: keeps the schedule (a list that can be read back and cancelled by id) and prints each notification scheduled or cancelled; nothing is ever shown.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
	public class Notification
	{
		public int id;
		public string title, body, ticker, smallIcon, largeIcon;
		public long delay;
	}

	public class NotificationBuilder
	{
		readonly Notification notification;

		public NotificationBuilder(int id, string title, string body)
		{
			notification = new Notification { id = id, title = title, body = body };
		}

		public NotificationBuilder setTicker(string ticker) { notification.ticker = ticker; return this; }
		public NotificationBuilder setSmallIcon(string icon) { notification.smallIcon = icon; return this; }
		public NotificationBuilder setLargeIcon(string icon) { notification.largeIcon = icon; return this; }
		public NotificationBuilder setDelay(long delayMilliseconds) { notification.delay = delayMilliseconds; return this; }

		public Notification build()
		{
			var n = notification;
			return new Notification { id = n.id, title = n.title, body = n.body, ticker = n.ticker, smallIcon = n.smallIcon, largeIcon = n.largeIcon, delay = n.delay };
		}
	}

	public static class AndroidNotifications
	{
		static readonly List<Notification> scheduled = new List<Notification>();

		public static IReadOnlyList<Notification> scheduledNotifications { get { return scheduled; } }

		public static void scheduleNotification(Notification notification)
		{
			scheduled.RemoveAll(n => n.id == notification.id);
			scheduled.Add(notification);
			Print("scheduled", notification);
		}

		public static void cancelNotification(int id)
		{
			foreach (var n in scheduled.FindAll(n => n.id == id)) Print("cancelled", n);
			scheduled.RemoveAll(n => n.id == id);
		}

		// as the device would show it later
		static void Print(string what, Notification n) { Debug.Log("Notification " + what + ": " + n.title + " in " + n.delay / 1000 + " s"); }

		// Clears the notifications shown in the status bar: none are ever shown, so the schedule stays.
		public static void clearAll() { }
	}
}
