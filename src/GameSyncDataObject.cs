/*
 * Holds one sync response as a flat set of public fields, one per section, which Json.NET fills
 * through the attributed parameterless constructor. Most sections start as empty instances, so a
 * newly built object has non-null sections to read. session, activeSidekick, itemOfferBalancing
 * and accountFriends start null. ToString prints a few of the values for logging.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Priberen.MobileFramework;

/// <summary>
/// Marked serializable so its public fields are serialized together; a new section has to be a
/// public field to take part.
/// </summary>
[Serializable]
public class GameSyncDataObject : DataObject, SyncObjectResponse
{
	public string session;

	public PMFResponseLoginData pmf_account_login = new PMFResponseLoginData();

	public ResponseCurrencyData currencies = new ResponseCurrencyData();

	public List<string> gotItemOffers = new List<string>();

	/// <summary>
	/// Plain counters. ToString prints the first of them under the label
	/// consecutiveOffersNotAccepted, not under its field name.
	/// </summary>
	public int consecutiveGamesWithoutItems;
    public int gamesWithoutItemOfferMade;

	public RsSaveGame loadGame = new RsSaveGame();

	public List<int> timesWonPerLevel = new List<int>();

	public string activeSidekick;

    public List<RsSidekickShopInfo.Sidekick> sidekicks = new List<RsSidekickShopInfo.Sidekick>();

	public List<ResponseMessage> messages = new List<ResponseMessage>();

	public PMFResponseTextData pmf_push_get_enabled = new PMFResponseTextData();

    public ResponseEventsInfo getEvents = new ResponseEventsInfo();

    public TradesReponse trades = new TradesReponse();

    public ItemOfferBalancing itemOfferBalancing;

    public ResponseHeroPuzzleUserData getUserInfo = new ResponseHeroPuzzleUserData();

    public PMFResponseTimeRange getTournamentTime = new PMFResponseTimeRange();

    public TournamentRewardsResponse tournamentRewards = new TournamentRewardsResponse();

    public PMFResponseShadowAccountArrayData pmf_get_accounts = new PMFResponseShadowAccountArrayData();
    
    public int lastSyncClientTime;

    public ResponseRelationDataList getRelationships = new ResponseRelationDataList();

    public AccountFriendsResponse[] accountFriends;

    public RsSidekickShopInfo getSidekickShopData = new RsSidekickShopInfo();

    public ResItemShopInfo getShopData = new ResItemShopInfo();

    public PMFResponseTimeData pmf_sync_time = new PMFResponseTimeData();

    public ResponseChallengeData getChallenge = new ResponseChallengeData();

    public ResponseServerList hz_get_servers = new ResponseServerList();

    public PMFNetResponseAdvertisement pmf_get_ad_data = new PMFNetResponseAdvertisement();

    public ResponseClientFiles getClientData = new ResponseClientFiles();

    /// <summary>
    /// Field initializers run before this empty body, so the defaults above are in place before
    /// Json.NET assigns the values it reads from the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonConstructor]
	public GameSyncDataObject ()
    {
	}

    public override string ToString()
    {
        const string NEWLINE = "\n";
        // Wrapped in a Unity rich-text color tag so it stands out in the console. It reads
        // pmf_account_login, currencies and currencies.PlayEnergyData, so it throws if any of
        // these is null.
        return "<color=magenta>{" + NEWLINE
            + "session: " + session + NEWLINE
            + "UserId: " + pmf_account_login.UserId + NEWLINE
            + "SoftCurrency: " + currencies.SoftCurrency + NEWLINE
            + "PlayEnergy: " + currencies.PlayEnergyData.PlayEnergy + NEWLINE

            + "gotItemOffers: " + gotItemOffers.Count + NEWLINE

            + "consecutiveOffersNotAccepted: " + consecutiveGamesWithoutItems + NEWLINE
            + "gamesWithoutItemOfferMade: " + gamesWithoutItemOfferMade + NEWLINE

            + "activeSidekick: " + activeSidekick
            + NEWLINE + "}</color>"
        ;
    }	
}
