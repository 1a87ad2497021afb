/*
 * Shows reward popups, one at a time, for inbox messages that match the serialized type flags once
 * the main menu is loaded and no unfinished game is running. A static instance lets Init,
 * AreThereMessages and scene-state callbacks reach the live component. Check opens a popup for the
 * first matching message and passes itself as the popup callback, so the next message follows.
 * When none are left, it runs the stored action once.
 */
using UnityEngine;
using System;
using Galvomex;

public class UICheckMessageReward : MonoBehaviour
{
	[SerializeField]
	[BitMask(typeof(MessageInbox.MessageType))]
	private MessageInbox.MessageType m_messageFlags;
	static UICheckMessageReward m_instance;
	Action m_noMessagesLeftAction = null;


	void Awake()
	{
		m_instance = this;

		// If the scene helper is already in its Destroy state, the handler runs at once, because
		// no later state change would trigger it.
		if (LoadSceneHelper.Instance.CurrentState == LoadSceneHelper.State.Destroy)
		{
			Instance_StateChanged(LoadSceneHelper.State.Destroy);
		}
		else
		{
			LoadSceneHelper.Instance.StateChanged += Instance_StateChanged;
		}
	}

	void OnDestroy()
	{
		if ( ClientHandler.Instance != null && m_instance != null )
			ClientHandler.Instance.Messaging.Inbox.OnNewMessage -= m_instance.Inbox_OnNewMessage;

		m_instance = null;
	}

	void Instance_StateChanged(LoadSceneHelper.State obj)
	{
		if (obj == LoadSceneHelper.State.Destroy)
		{
			LoadSceneHelper.Instance.StateChanged -= Instance_StateChanged;

			// Only proceeds when the main menu scene is loaded and no gameplay instance exists.
			if (!LoadSceneHelper.Instance.LoadedScenes.Contains("MenuMain"))
				return;

			if (CoreGameplay.Instance != null)
				return;

			UICheckMessageReward.Init();
		}
	}

	public static void Init(Action noMessagesLeftAction = null)
	{
		if ( CoreGameplay.Instance != null && !CoreGameplay.Instance.Logic.Events.GameFinished )
		{
			UIMainUINotifier.HidePanel();
		}

		// The panel above is hidden even when no instance exists, and without one nothing else
		// happens.
		if ( m_instance == null )
			return;

		m_instance.m_noMessagesLeftAction = noMessagesLeftAction;

		m_instance.Check();
		// Each Init adds one new-message subscription, and the handler removes one again when a
		// message arrives.
		ClientHandler.Instance.Messaging.Inbox.OnNewMessage += m_instance.Inbox_OnNewMessage;	
	}

	public static Boolean AreThereMessages()
	{
		var inbox = ClientHandler.Instance.Messaging.Inbox;
		var list = inbox.GetMessages(m_instance.m_messageFlags);
		return list != null && list.Count > 0;
	}

	void Inbox_OnNewMessage(ClientMessage message)
	{
		ClientHandler.Instance.Messaging.Inbox.OnNewMessage -= m_instance.Inbox_OnNewMessage;
		Check();
	}

	void Check()
	{
		if (CoreGameplay.Instance != null && !CoreGameplay.Instance.Logic.Events.GameFinished)
		{
			return;
		}

		var inbox = ClientHandler.Instance.Messaging.Inbox;
		var list = inbox.GetMessages(m_messageFlags);
		if (list != null && list.Count > 0)
		{
			var message = list[0];

			// A popup opens only for unhandled messages, but the first message is marked handled
			// either way.
			if ( !message.IsHandled )
			{
				var type = GetMessageType(message);
				UIRewardPopup.Open(type, message, Check);
			}
			message.NotifyMessageHandled();
		}
		else
		{
			// The callback runs at most once per Init and is cleared after use.
			if ( m_noMessagesLeftAction != null )
				m_noMessagesLeftAction();
			m_noMessagesLeftAction = null;
		}
	}

	private UIRewardPopup.EType GetMessageType(ClientMessage message)
	{
		if ( message is ChallengeRewardMessage )
		{
			return UIRewardPopup.EType.ChallengeDone;
		}
		
		if ( message is TournamentResultMessage )
		{
			return UIRewardPopup.EType.TournamentComplete;
		}
		
		// Any message that is neither a challenge reward nor a tournament result is shown as an ad
		// reward.
		return UIRewardPopup.EType.AdReward; 
	}
}
