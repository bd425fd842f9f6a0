// Stand-in for the native Android local-notification bridge that GCM messages are handed to; it only logs.
/// <summary>Shows nothing; the notification is written to the log.</summary>
public static class NotificationManager
{
	public static void LaunchGCMessageNotification(int id, string title, string message)
	{
		UnityEngine.Debug.Log("Notification " + id + ": " + title + " - " + message);
	}
}
