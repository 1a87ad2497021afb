using System;
using System.Collections.Generic;
using Priberen.MobileFramework;

/// <summary>
/// Hands each incoming server message to the registered filters in order; the first filter that
/// returns true has claimed it. Unclaimed messages go to the inbox as plain ClientMessages.
/// Answers to messages are sent as "respondMessage" (queued while offline).
/// </summary>
public class MessagingHandler
{
	public const string RespondMessageRequest = "respondMessage";

	public enum MessageResponseType
	{
		Accept,
		Dismiss
	}

	public event Action<ResponseMessage, bool> OnMessageResponded;

	readonly List<Func<ResponseMessage, bool>> m_filters = new List<Func<ResponseMessage, bool>>();

	internal static MessagingHandler Current { get; private set; }

	MessagingHandler()
	{
		Inbox = MessageInbox.Create();
	}

	/// <summary>
	/// The new handler and its inbox answer the messages from now on.
	/// </summary>
	public static MessagingHandler Create()
	{
		Current = new MessagingHandler();
		return Current;
	}

	public MessageInbox Inbox { get; private set; }

	public void RegisterFilter(Func<ResponseMessage, bool> filter)
	{
		m_filters.Add(filter);
	}

	public void UpdateMessages(ResponseMessageList messages)
	{
		if (messages.Messages == null)
		{
			return;
		}

		foreach (ResponseMessage message in messages.Messages)
		{
			bool claimed = false;
			foreach (Func<ResponseMessage, bool> filter in m_filters)
			{
				if (filter(message))
				{
					claimed = true;
					break;
				}
			}

			if (!claimed)
			{
				Inbox.PushMessage(new ClientMessage(message));
			}
		}
	}

	/// <summary>
	/// The message leaves the inbox at once; OnMessageResponded follows once the server took the
	/// answer (offline: once it is queued).
	/// </summary>
	internal void Respond(ClientMessage message, MessageResponseType type, string info)
	{
		RequestMessageResponse data = new RequestMessageResponse();
		data.MessageId = message.Message.MessageId;
		data.ResponseType = type;
		data.Info = info;

		Inbox.RemoveMessage(message);

		if (OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<RequestMessageResponse, ResponseMessageList>(RespondMessageRequest, response =>
			{
				if (response.Success)
				{
					NotifyResponded(message, type);
					UpdateMessages(response.Data);
				}
			}, data);
			request.Send();
		}
		else
		{
			OfflineDataCache.Instance.AddRequest(RespondMessageRequest, data);
			new GameDataSync();
			NotifyResponded(message, type);
		}
	}

	void NotifyResponded(ClientMessage message, MessageResponseType type)
	{
		if (OnMessageResponded != null)
		{
			OnMessageResponded(message.Message, type == MessageResponseType.Accept);
		}
	}
}
