using Priberen.MobileFramework;

/// <summary>
/// A server message as the server lists it. Message holds the payload (JSON or text); ContentType
/// "none" means there is none. The attachments go to the recipient or the sender as AttachmentType
/// says.
/// </summary>
[System.Serializable]
public class ResponseMessage : PMFNetResponseData
{
	[System.Serializable]
	public class ResponseAttachment
	{
		public enum AttachmentType
		{
			ForRecipent,
			ForSender,
			Specified
		}

		public string ItemId = string.Empty;
		public int Amount;
		public AttachmentType Type;
	}

	public string MessageId = string.Empty;
	public int From;
	public int To;
	public string Category = string.Empty;
	public string Subject = string.Empty;
	public string ContentType = "none";
	public string Message = string.Empty;
	public ResponseAttachment.AttachmentType AttachmentType;
	public ResponseAttachment[] Attachments = new ResponseAttachment[0];

	/// <summary>
	/// The sender's name among the player's friends; other properties are not known.
	/// </summary>
	public string GetSenderInfo(string key, string defaultValue)
	{
		if (key == "Name" && ClientHandler.Instance != null)
		{
			foreach (ClientFriend friend in ClientHandler.Instance.FriendsClient.Friends)
			{
				if (friend.UserId == From)
				{
					return friend.Name;
				}
			}
		}
		return defaultValue;
	}
}

[System.Serializable]
public class ResponseMessageList : PMFNetResponseData
{
	public ResponseMessage[] Messages = new ResponseMessage[0];
}
