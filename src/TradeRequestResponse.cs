/*
 * Body of a trade reply: the trade record, plus the messages that CurrencyHandler forwards to
 * ClientHandler.UpdateMessages.
 */
using Priberen.MobileFramework;

public class TradeRequestResponse : PMFNetResponseData
{
    public ResponseTrade trade = new ResponseTrade();
    public ResponseMessageList getMessages = new ResponseMessageList();
}
