/*
 * Routes notifications to static multicast delegates kept per NotificationType. Listeners
 * subscribe to a type, and Post synchronously invokes whatever is registered for that type. The
 * enum's integer value indexes the array, so the enum values must run from zero to its count minus
 * one.
 */
using System;

public class NotificationCenter
{
	/// <summary>
	/// There is one slot per enum value, and each stays null until a listener is added.
	/// </summary>
	private static OnNotificationDelegate[] listeners = new OnNotificationDelegate[Enum.GetValues(typeof(NotificationType)).Length];

	public static void AddListener( OnNotificationDelegate listenerDelegate, NotificationType type )
	{
		int typeInt = (int)type;
		// Combining with += allows duplicates: a delegate added twice is invoked twice.
		listeners[typeInt] += listenerDelegate;
	}
	
	public static void RemoveListener( OnNotificationDelegate listenerDelegate, NotificationType type )
	{
		int typeInt = (int)type;
		// When the last delegate is removed, the slot returns to null.
		listeners[typeInt] -= listenerDelegate;
	}

	private static bool IsAlreadyRegistered( OnNotificationDelegate newListenerDelegate, int typeInt )
	{
		if( listeners[typeInt] == null )
		{
			return false;
		}
		else
		{
			Delegate[] delegates = listeners[typeInt].GetInvocationList();
			for( int i = 0; i < delegates.Length; ++i )
			{
				if( delegates[i] == newListenerDelegate )
				{
					return true;
				}
			}
		}

		return false;
	}

    public static void PrintInvocationList()
    {
    }
	
	public static void Post( NotificationType type )
	{
		Post( new Notification( type ) );
	}

	public static void Post( NotificationType type, object dataObject )
	{
		Post( new Notification( type, dataObject ) );
	}

	public static void Reset_USE_ONLY_FOR_UNIT_TESTS()
	{
		// Replacing the array drops every listener at once.
		listeners = new OnNotificationDelegate[Enum.GetValues(typeof(NotificationType)).Length];
	}
	
	public static void Post( Notification notification )
	{
		NotificationType type = notification.type;
		int typeInt = (int)type;

		// Invoke the notification.
		if( listeners[typeInt] != null )
		{
			// The null check is needed because invoking an empty slot would throw.
			listeners[typeInt]( notification );
		}
	}
}
