/*
 * Sync reply bundling friends, messages, server time, shadow accounts, relationships and currency.
 */
using Priberen.MobileFramework;

public class SyncGameResponse : PMFNetResponseData
{
    public AccountFriendsResponse[] accountFriends;
    public ResponseMessageList getMessages = new ResponseMessageList();
    public PMFResponseTimeData pmf_sync_time = new PMFResponseTimeData();
    public PMFResponseShadowAccountArrayData pmf_get_accounts = new PMFResponseShadowAccountArrayData();
    public ResponseRelationDataList getRelationships = new ResponseRelationDataList();
    public ResponseCurrencyData getCurrency = new ResponseCurrencyData();
}
