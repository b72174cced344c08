// Stand-in for the Android Native plugin's local notifications: records what is scheduled and prints it.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
	/// <summary>
	/// One scheduled local notification, as tests read it from Scheduled.
	/// </summary>
	public class Notification
	{
		public string Title;
		public string Message;
		public int Seconds;
	}

	/// <summary>
	/// The notifications scheduled since the last CancelAllLocalNotifications.
	/// </summary>
	public static readonly List<Notification> Scheduled = new List<Notification>();

	public void CancelAllLocalNotifications()
	{
		Scheduled.Clear();
	}

	public void ScheduleLocalNotification(string title, string message, int seconds)
	{
		Notification notification = new Notification();
		notification.Title = title;
		notification.Message = message;
		notification.Seconds = seconds;
		Scheduled.Add(notification);
		Console.Out.WriteLine("[notification] in " + seconds + " s: " + title + ": " + message);
	}
}
