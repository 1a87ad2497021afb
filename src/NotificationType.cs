/// <summary>
/// The notifications NotificationCenter posts; the values run from 0 without gaps.
/// </summary>
public enum NotificationType
{
	SyncCompleted
}

public delegate void OnNotificationDelegate(Notification notification);
