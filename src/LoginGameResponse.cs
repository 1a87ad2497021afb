/*
 * Aggregate login response holding one field per server sub-result, such as account login, save
 * game, shops, messages, time sync, item offers and balancing. Every field except the
 * accountFriends array starts as an empty instance.
 */
using Priberen.MobileFramework;
using HeroPuzzle.LevelBalancing;

public class LoginGameResponse : PMFNetResponseData
{
	/// <summary>
	/// The only field the initializers leave null.
	/// </summary>
	public AccountFriendsResponse[]				accountFriends;
	public PMFResponseLoginData					pmf_account_login = new PMFResponseLoginData();
	public PMFResponseTextData					pmf_push_get_enabled = new PMFResponseTextData();
	public ResponseEventsInfo					getEvents = new ResponseEventsInfo();
	public ResponseHeroPuzzleUserData			getUserInfo = new ResponseHeroPuzzleUserData();
	public PMFResponseTimeRange					getTournamentTime = new PMFResponseTimeRange();
	public RsSidekickShopInfo					getSidekickShopData = new RsSidekickShopInfo();
	public ResItemShopInfo						getShopData = new ResItemShopInfo();
	public RsSaveGame							loadGame = new RsSaveGame();
	public ResponseChallengeData				getChallenge = new ResponseChallengeData();
	public ResponseServerList			 		hz_get_servers = new ResponseServerList();
	public ResponseMessageList					getMessages = new ResponseMessageList();
	public TournamentRewardsResponse			tournamentRewards = new TournamentRewardsResponse();
	public TradesReponse						trades = new TradesReponse();
	public ResponseCurrencyData					getCurrency = new ResponseCurrencyData();
	public PMFNetResponseAdvertisement			pmf_get_ad_data = new PMFNetResponseAdvertisement();
	public PMFResponseShadowAccountArrayData	pmf_get_accounts = new PMFResponseShadowAccountArrayData();
	public ResponseClientFiles					getClientData = new ResponseClientFiles();
	public PMFResponseTimeData 					pmf_sync_time = new PMFResponseTimeData();
	public ResponseRelationDataList				getRelationships = new ResponseRelationDataList();
	public ItemOffersResponse					itemOffersData = new ItemOffersResponse();
	public UserLevelData						levelData = new UserLevelData();
	public BalancingData						balancing = new BalancingData();

	/// <summary>
	/// LoginGameRequest assigns this on success with the client time captured when the request data
	/// was built.
	/// </summary>
	public int									LastSyncClientTime { get; set; }

	public LoginGameResponse()
	{
		
	}
}
