/*
 * Purchase verification reply carrying the verified offer, currency balance and messages.
 */
using Priberen.MobileFramework;

public class VerifyPurchaseResponse : PMFNetResponseData
{
    public ResponseIAPInfo pmf_verify_purchase = new ResponseIAPInfo();
    public ResponseCurrencyData getCurrency = new ResponseCurrencyData();
    public ResponseMessageList getMessages = new ResponseMessageList();
}
