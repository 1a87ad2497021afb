using Priberen.MobileFramework;

/// <summary>
/// Answer of the account actions: the user's accounts, relations, friends and sidekick shop data
/// after the change.
/// </summary>
public class AccountResponse : PMFNetResponseData
{
	public PMFResponseShadowAccountArrayData pmf_get_accounts = new PMFResponseShadowAccountArrayData();
	public ResponseRelationDataList getRelationships = new ResponseRelationDataList();
	public AccountFriendsResponse[] accountFriends = new AccountFriendsResponse[0];
	public RsSidekickShopInfo getSidekickShopData = new RsSidekickShopInfo();
}

public class ConnectAccountResponse : AccountResponse
{
	public PMFResponseShadowAccountData pmf_connect_account = new PMFResponseShadowAccountData();
}

/// <summary>
/// A friend who plays the game, as the server lists it.
/// </summary>
[System.Serializable]
public class AccountFriendsResponse : PMFNetResponseData
{
	public long UserId;
	public string Name = string.Empty;
	public int HighestLevel;
	public int TournamentScore;
	public string ActiveSidekick;
}
