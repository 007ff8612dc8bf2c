// Stands in for the Java class of the local-notification plug-in (Simple Android Notifications), which the scripts
// reach through the engine's AndroidJavaClass: it keeps the notifications scheduled on the phone, as they were given,
// until they are cancelled. Nothing is shown.
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
	// One scheduled notification: the SetNotification call.
	public sealed class ScheduledNotification
	{
		public int Id;
		public long Delay;		// milliseconds from the call
		public string Title;
		public string Message;
		public object[] Args;	// the whole call, in its order
	}

	public static class Controller
	{
		public const string ClassName = "com.hippogames.simpleandroidnotifications.Controller";

		static readonly List<ScheduledNotification> s_Scheduled = new List<ScheduledNotification>();

		// What is scheduled now, in the order it was set.
		public static IList<ScheduledNotification> Scheduled { get { return s_Scheduled.AsReadOnly(); } }

		// SetNotification(id, delay, repeat, interval, title, message, ...) schedules (the same id again replaces it),
		// CancelNotificationEx(id) cancels one, CancelAllNotificationsEx() all.
		public static void CallStatic(string methodName, object[] args)
		{
			if (methodName == "SetNotification")
			{
				Cancel((int)args[0]);
				s_Scheduled.Add(new ScheduledNotification { Id = (int)args[0], Delay = (long)args[1], Title = (string)args[4], Message = (string)args[5], Args = args });
			}
			else if (methodName == "CancelNotificationEx")
				Cancel((int)args[0]);
			else if (methodName == "CancelAllNotificationsEx")
				s_Scheduled.Clear();
		}

		static void Cancel(int id)
		{
			s_Scheduled.RemoveAll(n => n.Id == id);
		}
	}
}
