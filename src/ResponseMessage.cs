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
	/// Reads a property (e.g. "Name") of the sender's account among the friends of the active user.
	/// </summary>
	public string GetSenderInfo(string key, string defaultValue)
	{
		if (From == 0 || PMF.Instance == null || PMF.Instance.ActiveUser == null)
		{
			return defaultValue;
		}

		foreach (string type in new string[] { "HeroZero", "Facebook" })
		{
			PMFConnection connection = PMF.Instance.ActiveUser.Connection.GetCached(type);
			if (connection == null)
			{
				continue;
			}
			foreach (PMFFriend friend in connection.GetFriends())
			{
				if (friend.UserId == From)
				{
					return friend.AccountData.GetProperty(key, defaultValue);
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
