/*
 * Turns server messages in the "levelup" category into LevelUpMessage objects and raises OnLevelUp
 * for them. The constructor registers a filter that claims those messages and pushes them into
 * MessageInbox.Instance, and listens to the inbox's new-message event, raising OnLevelUp only for
 * LevelUpMessage items.
 */
using UnityEngine;
using System;

public class LevelUpClient
{
	public delegate void LevelUpHandler(LevelUpMessage message);
	public event LevelUpHandler OnLevelUp;

	private string Category = "levelup";

	private LevelUpClient( MessagingHandler messageHandler )
	{
		messageHandler.RegisterFilter( filter );
		messageHandler.Inbox.OnNewMessage += OnNewMessage;
	}

	public static LevelUpClient Create( MessagingHandler messageHandler )
	{
		return new LevelUpClient( messageHandler );
	}

	/// <summary>
	/// Returns true only for claimed messages; others are left for other filters.
	/// </summary>
	private bool filter( ResponseMessage message )
	{
		if ( !message.Category.Equals( Category ) )
		{
			return false;
		}
		
		LevelUpMessage levelMessage = new LevelUpMessage( message );
		MessageInbox.Instance.PushMessage( levelMessage );
		
		return true;
	}

	private void OnNewMessage( ClientMessage message )
	{
		LevelUpMessage levelMessage = message as LevelUpMessage;

		if ( levelMessage == null )
		{
			return;
		}

        if (OnLevelUp != null)
        {
            OnLevelUp.Invoke(levelMessage);
        }
	}

}
