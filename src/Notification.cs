/// <summary>
/// Pairs a notification type with an optional data object handed to its listeners.
/// </summary>
public class Notification
{
	public const bool KEEP_ON_RESET = true;

	public NotificationType type;
	public object data;

	public Notification( NotificationType type )
	{
		this.type = type;
	}

	public Notification( NotificationType type, object userInfo )
	{
		this.type = type;
		this.data = userInfo;
	}
}
