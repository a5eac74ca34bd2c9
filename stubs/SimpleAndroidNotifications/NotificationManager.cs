// Stand-in for the Simple Android Notifications asset (not available here): records the notifications it is asked to schedule.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell }

	public static class NotificationManager
	{
		internal static readonly List<(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon, bool silent)> sent = new List<(TimeSpan, string, string, Color, NotificationIcon, bool)>();

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, bool silent = false)
		{
			sent.Add((delay, title, message, smallIconColor, smallIcon, silent));
			return sent.Count;
		}
	}
}
