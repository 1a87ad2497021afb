/*
 * Sidekick shop sync reply that also carries friend accounts, shadow account data and relationship
 * lists for the friends view.
 */
using Priberen.MobileFramework;

public class FriendSidekickResponse : SidekickShopSyncResponse
{
    public AccountFriendsResponse[] accountFriends;
    public PMFResponseShadowAccountArrayData pmf_get_accounts = new PMFResponseShadowAccountArrayData();
    public ResponseRelationDataList getRelationships = new ResponseRelationDataList();
}
