using System.Collections.Generic;

/// <summary>
/// A message in the inbox. Accepting or dismissing answers it to the server and takes it out of the
/// inbox; NotifyMessageHandled only marks it as shown and takes it out.
/// </summary>
public class ClientMessage
{
	public ClientMessage(ResponseMessage message)
	{
		Message = message;
	}

	public ResponseMessage Message { get; private set; }

	public bool IsHandled { get; private set; }

	/// <summary>
	/// The attached amounts per item id, e.g. {"SoftCurrency": 50}.
	/// </summary>
	public IDictionary<string, int> Reward
	{
		get
		{
			Dictionary<string, int> reward = new Dictionary<string, int>();
			if (Message.Attachments != null)
			{
				foreach (ResponseMessage.ResponseAttachment attachment in Message.Attachments)
				{
					int amount;
					reward.TryGetValue(attachment.ItemId, out amount);
					reward[attachment.ItemId] = amount + attachment.Amount;
				}
			}
			return reward;
		}
	}

	public void Accept(string info)
	{
		MessagingHandler.Current.Respond(this, MessagingHandler.MessageResponseType.Accept, info);
	}

	public void Dismiss()
	{
		MessagingHandler.Current.Respond(this, MessagingHandler.MessageResponseType.Dismiss, string.Empty);
	}

	public void NotifyMessageHandled()
	{
		IsHandled = true;
		MessageInbox.Instance.RemoveMessage(this);
	}
}
