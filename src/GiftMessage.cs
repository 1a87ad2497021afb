/*
 * Gift message with two accept actions: a plain accept passes an empty string, and the other
 * passes the send-back marker string.
 */
using Priberen.MobileFramework;
using UnityEngine;

public class GiftMessage : ClientMessage
{
	public string SendOneBackInfo = "answer_gift";

	public GiftMessage(ResponseMessage message) : base(message) {}
	
	public void AcceptGift()
	{
		Accept(string.Empty);
	}

	public void AcceptAndSendOneBack()
	{
		Accept(SendOneBackInfo);
	}
}
