/*
 * Sends gift and gift-request actions for a friend through PMFNetRequest and routes incoming gift
 * and gift_request messages into the MessageInbox. Instances come only from Create, and the
 * constructor registers the two filters with the MessagingHandler. Each send checks and clears a
 * per-friend flag on the HPConnectionHandler relation before the request goes out, so a second
 * call for the same friend returns early.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Priberen.MobileFramework;

public class RequestHandler
{
	public const string MakeRequestRequest = "requestGift";
	public const string SendGiftRequest = "sendGift";

	private const string CategoryForGift = "gift";
	private const string CategoryForRequest = "gift_request";

	private MessagingHandler m_messagingHandler;
	private HPConnectionHandler m_connectionHandler;

	private RequestHandler(MessagingHandler messagingHandler, HPConnectionHandler connectionHandler)
	{
		m_messagingHandler = messagingHandler;
		m_connectionHandler = connectionHandler;

		// Each filter claims a message by returning true after pushing a wrapped copy to the
		// inbox, and returns false for other categories.
		m_messagingHandler.RegisterFilter(GiftFilter);
		m_messagingHandler.RegisterFilter(RequestFilter);
	}

	public List<GiftMessage> PendingGifts { get { return MessageInbox.Instance.GetMessages<GiftMessage>(); } }
	public List<RequestMessage> PendingRequests { get { return MessageInbox.Instance.GetMessages<RequestMessage>(); } }

	public static RequestHandler Create(MessagingHandler messagingHandler, HPConnectionHandler connectionHandler)
	{
		return new RequestHandler(messagingHandler, connectionHandler);
	}

	bool GiftFilter(ResponseMessage message)
	{
		if (!message.Category.Equals(CategoryForGift)) {
			return false;
		}

		MessageInbox.Instance.PushMessage(new GiftMessage(message));

		return true;
	}

	bool RequestFilter(ResponseMessage message)
	{
		if (!message.Category.Equals(CategoryForRequest)) {
			return false;
		}

		MessageInbox.Instance.PushMessage(new RequestMessage(message));

		return true;
	}

	/// <summary>
	/// Returns without sending or calling back when the friend can't receive a request.
	/// </summary>
	public void MakeRequest(PMFFriend friend, Action<bool> successCallback = null)
	{
		if (!CanReceiveRequest(friend)) {
			return;
		}

		// The flag is cleared before sending, so repeat calls while the answer is pending return
		// early.
		m_connectionHandler.GetRelation(friend).CanReceiveRequest = false;

		PMFRequestTextData requestData = new PMFRequestTextData();
		requestData.Text = friend.UserId.ToString();

		var request = new PMFNetRequest<PMFRequestTextData, ResponseMessageList>(MakeRequestRequest, (PMFNetResponse<ResponseMessageList, PMFRequestTextData> response)=>{
			if(response.Success){
				ClientHandler.Instance.UpdateMessages(response.Data);				
			}else if(response.Error == (int)ErrorCode.ACTION_COOLDOWN){
				string headerText = "popup/gifts/actioncooldown/header";
				string messageText = "popup/gifts/actioncooldown/text";
				string confirmText = "popup/gifts/actioncooldown/button";
				string icon = "Icon_Error_Default";

				string friendName = string.Empty;
				if(friend != null) {
					friendName = friend.AccountData.GetProperty("Name", string.Empty);
				}
				Debug.Log("Action is cooling down for " + friendName);

				UIPopup.OpenGeneric(
					UIPopup.PopupType.Confirmation,
					headerText,
					messageText,
					confirmText,
					icon,
					null,
					null);
			}
			
			// The callback receives the response's success flag for every answer.
			if( successCallback != null )
				successCallback( response.Success );


		}, requestData);
		request.Send();
	}

	public void SendGift(PMFFriend friend, Action<bool> successCallback = null)
	{
		if (!CanReceiveGift(friend)) {
			return;
		}

		m_connectionHandler.GetRelation(friend).CanReceiveGift = false;

		PMFRequestTextData requestData = new PMFRequestTextData();
		requestData.Text = friend.UserId.ToString();

		var request = new PMFNetRequest<PMFRequestTextData, ResponseMessageList>(SendGiftRequest, (PMFNetResponse<ResponseMessageList, PMFRequestTextData> response)=>{
			// After a successful send or a cooldown answer, the flag stays false; after another
			// failure, the friend can receive a gift again.
			m_connectionHandler.GetRelation(friend).CanReceiveGift = !response.Success && response.Error != (int)ErrorCode.ACTION_COOLDOWN;
			if(response.Success){
				ClientHandler.Instance.UpdateMessages(response.Data);
			}else if(response.Error == (int)ErrorCode.ACTION_COOLDOWN){
				string headerText = "popup/gifts/actioncooldown/header";
				string messageText = "popup/gifts/actioncooldown/text";
				string confirmText = "popup/gifts/actioncooldown/button";
				string icon = "Icon_Error_Default";

				string friendName = string.Empty;
				if(friend != null) {
					friendName = friend.AccountData.GetProperty("Name", string.Empty);
				}
				Debug.Log("Action is cooling down for " + friendName);

				UIPopup.OpenGeneric(
					UIPopup.PopupType.Confirmation,
					headerText,
					messageText,
					confirmText,
					icon,
					null,
					null);
			}

			if( successCallback != null )
				successCallback( response.Success );
			
		}, requestData);
		request.Send();
	}

	public bool CanReceiveRequest(PMFFriend friend)
	{
		ResponseRelationData relationData = m_connectionHandler.GetRelation(friend);
		return relationData == null ? false : relationData.CanReceiveRequest; 
	}

	/// <summary>
	/// A friend with no relation data can receive neither gifts nor requests.
	/// </summary>
	public bool CanReceiveGift(PMFFriend friend)
	{
		ResponseRelationData relationData = m_connectionHandler.GetRelation(friend);
		return relationData == null ? false : relationData.CanReceiveGift; 
	}
}
