/// <summary>
/// Static pass-through to ELANManager for cancelling and scheduling notifications; clearing
/// received notifications does nothing.
/// </summary>
public class NotificationManager
{
	public static void ClearRecivedNotifications()
	{
	}
	

	
	// Cancels all the scheduled notifications
	public static void CancelAllNotifications()
	{
		ELANManager.CancelAllNotifications();
	}
	
	// Schedules a notification. Delay is relative to the current time in seconds
	public static void SendNotification( string title, string message, long delay )
	{
		ELANManager.SendNotification( title, message, delay );
	}
}
