// Stand-in for the native local notifications: scheduling and cancelling are recorded and printed.
using System;
using System.Collections.Generic;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public readonly List<string> Pending = new List<string>();

	public void ScheduleLocalNotification(string title, string message, int seconds)
	{
		Pending.Add(title + ": " + message + " at " + DateTime.Now.AddSeconds(seconds));
		NativeCalls.Record("notification scheduled in " + seconds + " s: " + title + ": " + message);
	}

	public void CancelAllLocalNotifications()
	{
		NativeCalls.Record("notifications cancelled: " + Pending.Count);
		Pending.Clear();
	}
}

public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
	public static event Action<ISN_Result> OnNotificationScheduleResult;

	// nothing is ever scheduled through the iOS controller
	public List<ISN_LocalNotification> LoadPendingNotifications(bool includeAll)
	{
		return new List<ISN_LocalNotification>();
	}
}

public class ISN_LocalNotification
{
	public DateTime Date;
	public string Message;
}
