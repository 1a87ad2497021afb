using System;
using System.Collections.Generic;

/// <summary>
/// The player's pending messages, each once: a message id that was pushed before is not taken
/// again, so a server list that repeats its messages adds only the new ones.
/// </summary>
public class MessageInbox
{
	[Flags]
	public enum MessageType
	{
		Gift = 1,
		Request = 2,
		LevelUp = 4,
		Challenge = 8,
		Tournament = 16,
		Other = 32
	}

	public static MessageInbox Instance { get; private set; }

	public event Action<ClientMessage> OnNewMessage;
	public event Action<ClientMessage> OnInvalidMessage;

	readonly List<ClientMessage> m_messages = new List<ClientMessage>();
	readonly HashSet<string> m_knownIds = new HashSet<string>();

	/// <summary>
	/// The new inbox becomes Instance.
	/// </summary>
	public static MessageInbox Create()
	{
		Instance = new MessageInbox();
		return Instance;
	}

	public void PushMessage(ClientMessage message)
	{
		string id = message.Message.MessageId;
		if (!string.IsNullOrEmpty(id) && !m_knownIds.Add(id))
		{
			return;
		}

		m_messages.Add(message);
		if (OnNewMessage != null)
		{
			OnNewMessage(message);
		}
	}

	/// <summary>
	/// Takes an answered or handled message out; its id stays known.
	/// </summary>
	public void RemoveMessage(ClientMessage message)
	{
		if (m_messages.Remove(message) && OnInvalidMessage != null)
		{
			OnInvalidMessage(message);
		}
	}

	public List<T> GetMessages<T>() where T : ClientMessage
	{
		List<T> result = new List<T>();
		foreach (ClientMessage message in m_messages)
		{
			if (message is T)
			{
				result.Add((T)message);
			}
		}
		return result;
	}

	public List<ClientMessage> GetMessages(MessageType flags)
	{
		return m_messages.FindAll(message => (GetMessageType(message) & flags) != 0);
	}

	/// <summary>
	/// A null subject or category matches any.
	/// </summary>
	public List<ClientMessage> GetMessages(string subject, string category)
	{
		return m_messages.FindAll(message => (subject == null || message.Message.Subject == subject)
			&& (category == null || message.Message.Category == category));
	}

	public List<ClientMessage> GetAllMessages()
	{
		return new List<ClientMessage>(m_messages);
	}

	static MessageType GetMessageType(ClientMessage message)
	{
		if (message is GiftMessage) return MessageType.Gift;
		if (message is RequestMessage) return MessageType.Request;
		if (message is LevelUpMessage) return MessageType.LevelUp;
		if (message is ChallengeRewardMessage) return MessageType.Challenge;
		if (message is TournamentResultMessage) return MessageType.Tournament;
		return MessageType.Other;
	}
}
