using Priberen.MobileFramework;

/// <summary>
/// The player's answer to a message, sent as "respondMessage". Info carries an extra wish, e.g.
/// GiftMessage's "answer_gift" to send a gift back.
/// </summary>
[System.Serializable]
public class RequestMessageResponse : PMFNetRequestData
{
	public string MessageId;
	public MessagingHandler.MessageResponseType ResponseType;
	public string Info = string.Empty;
}
