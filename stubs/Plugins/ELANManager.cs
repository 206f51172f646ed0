// Stand-in for ELAN (Android local notifications): keeps scheduled notifications in a public list so a test can read them.
using System.Collections.Generic;

public static class ELANManager
{
	public class Notification
	{
		public int Id;
		public string Title;
		public string Message;
		public long Delay;
	}

	public static readonly List<Notification> Scheduled = new List<Notification>();
	static int lastId;

	public static int SendNotification(string title, string message, long delay)
	{
		Notification n = new Notification { Id = ++lastId, Title = title, Message = message, Delay = delay };
		Scheduled.Add(n);
		return n.Id;
	}

	public static void CancelAllNotifications()
	{
		Scheduled.Clear();
	}
}
