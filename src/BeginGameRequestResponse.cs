/*
 * Answer to "beginGame"; BeginGameRequest.Send passes a selector for getMessages.
 */
using Priberen.MobileFramework;

public class BeginGameRequestResponse : PMFNetResponseData
{
	public NetResponseCooldown ad_is_cooling = new NetResponseCooldown();
	public ResponseMessageList getMessages = new ResponseMessageList();
}
