/*
 * Rebuilds the player's offline state from the requests held in an OfflineDataCache and keeps it
 * in one LocalChangesObject, mostly as differences from the server values in GameData. Refresh
 * resets that object and then replays each kind of cached request in a fixed order, with
 * GetRequests filtering each pass by action name. Earlier passes leave timestamps in the shared
 * object that later passes read: the last refill, game starts, wins, received energy and sidekick
 * changes. RefreshEnergy runs last and merges those timestamps to simulate spending and recharging
 * play energy. The public getters expose the result, and Init must run before Refresh does
 * anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Priberen.MobileFramework;

public class OfflineDataObjectChanges
{

	/// <summary>
	/// Singleton reference set by the constructor; it stays null until one instance is built, and a
	/// second construction throws.
	/// </summary>
	static OfflineDataObjectChanges instance = null;
	public static OfflineDataObjectChanges Instance { get { return instance; } }

	OfflineDataCache offlineDataCache;

	bool isInitialized = false;
	public bool IsInitialized { get { return isInitialized; } }

	bool isRefreshing = false;
	/// <summary>
	/// Holds the replayed changes. Most numbers here are deltas to add to the server values, so
	/// zero means no offline change.
	/// </summary>
	LocalChangesObject data;

	/// <summary>
	/// Server energy snapshot and the working energy count used while replaying; energy is copied
	/// into data.playEnergy at the end of RefreshEnergy.
	/// </summary>
	PlayEnergyInfo serverEnergy;
	int energy;
	/// <summary>
	/// Highest level seen so far; UpdateProgression only ever raises it.
	/// </summary>
	int maxLevelUnlocked = 1;

	public OfflineDataObjectChanges (OfflineDataCache offlineDataCache)
	{
		if (instance != null) {
			throw new Exception ("OfflineDataObjectChanges can not be instantiated twice!");
		}
		instance = this;
		data = new LocalChangesObject ();
		this.offlineDataCache = offlineDataCache;
	}

  public int SoftCurrencyChange
  {
      get {
          return data.softCurrency;
      }
  }

  public int PlayEnergy
  {
      get {
          return data.playEnergy;
      }
  }

	/// <summary>
	/// A timestamp rather than a duration: the moment the next energy point arrives, or -1 when no
	/// recharge is running.
	/// </summary>
	public int TimeUntilRecharge
	{
		get {
			return data.timeUntilRecharge;
		}
	}

	public ExperienceInfo ExprienceData 
	{
		get {
			return data.exprienceData;
		}
	}

	public List<string> GotItemOffers
	{
		get {
			return data.gotItemOffers;
		}
	}

	public int ConsecutiveGamesWithoutItems
	{
		get {
			return data.consecutiveGamesWithoutItems;
		}
	}

	public int GamesWithoutItemOfferMade
	{
		get {
			return data.gamesWithoutItemOfferMade;
		}
	}

	public int HighestLevel
	{
		get {
			return data.highestLevel;
		}
	}

	public int CurrentChallengeProgress
	{
		get { 
			return data.currentChallengeProgress;
		}
	}

	public string ActiveSidekick
	{
		get {
			return data.activeSidekick;
		}
	}

	/// <summary>
	/// True once an activate or deactivate request with a positive timestamp has been replayed
	/// since the last reset.
	/// </summary>
	public bool HasChangedActiveSidekick
	{
		get {
			return data.lastActiveSidekickChangeTimestamp > 0;
		}
	}

	public List<RsSidekickShopInfo.Sidekick> Sidekicks
	{
		get {
			return data.sidekicks;
		}
	}

	public List<ResponseMessage> Messages
	{
		get { 
			return data.messages;
		}
	}

	/// <summary>
	/// Levels are 1-based, so level 1 reads index 0; zero, negative or too-large levels return 0
	/// instead of throwing.
	/// </summary>
	public int GetTimesWonPerLevel(int level) {
		if (level <= 0 || level > data.timesWonPerLevel.Length) {
			return 0;
		}
		return data.timesWonPerLevel[level-1];
	}

	/// <summary>
	/// Returns null for levels with no replayed finishGame result.
	/// </summary>
	public RsSaveGame.LevelData GetLevelData(int level) {
		if (data.levels.ContainsKey (level)) {
			return data.levels [level];
		} else {
			return null;
		}
	}

    /// <summary>
    /// The highest level is read before the flag is set, so the first Refresh compares progression
    /// against it.
    /// </summary>
    public void Init()
    {
        maxLevelUnlocked = GameData.Instance.HighestLevel;

        isInitialized = true;
        Refresh();
    }

	public void Refresh()
	{
		// A call before Init, or one made while a refresh is still running, returns without doing
		// anything.
		if (!isInitialized || isRefreshing)
			return;

		isRefreshing = true;

		// Every pass adds onto the reset values, so without this each cached request would be
		// counted again on every refresh.
		data.ResetValues();

		serverEnergy = GameData.Instance.ServerPlayEnergyData;
		// The working energy starts from the server count; the buy-energy pass may overwrite it
		// with a full refill.
		energy = serverEnergy.PlayEnergy;

		// Order matters. The refill pass sets lastRefillTimestamp, which the game and message
		// passes use to drop events before the refill. Begin game sets the timestamps read by the
		// offer and wake-up passes, and RefreshEnergy consumes the lists the others fill.
		RefreshBuyPlayEnergyRequests();
		RefreshBeginGameRequests();
		RefreshAcceptOfferRequests();
		RefreshTradeRequests();
		RefreshFinishGameRequests();
		RefreshUnlockAreaRequests();
		RefreshBuySidekickRequests();
		RefreshActivateSidekickRequests();
		RefreshDeactivateSidekickRequests();
		RefreshWakeUpSidekickRequests();
		RefreshRespondMessageRequests();
		RefreshEnergy();

		// After the offline values are rebuilt, pushes GameData's messages to ClientHandler and
		// raises a currency change event so listeners read the new values.
		ClientHandler.Instance.UpdateMessages (GameData.Instance.GetMessages ());

		ClientHandler.Instance.Currency.ThrowCurrencyChangeEvent();

		isRefreshing = false;
	}

	void RefreshBuyPlayEnergyRequests()
	{
		// Every cached refill costs the refill price, but only the last one's timestamp is kept.
		// For example, three refills at price 10 subtract 30 and leave energy at MaxRecharge.
		List<CacheDataObject> trades = GetRequests("buyPlayEnergy");
		int tradeCount = trades.Count;
		if (tradeCount <= 0) {
			return;
		}

		int tradePrice = ClientHandler.Instance.Store.EnergyRefillTrade.Price;
		data.softCurrency -= tradeCount * tradePrice;
		energy = serverEnergy.MaxRecharge;

		CacheDataObject lastTrade = trades[tradeCount - 1];

		data.lastRefillTimestamp = lastTrade.timestamp;
		// -1 marks that no recharge timer is running after a refill.
		data.timeUntilRecharge = -1;
	}

	void RefreshBeginGameRequests()
	{
		List<CacheDataObject> beginGameRequests = GetRequests("beginGame");

		// Server counters are read once; setting a delta to their negative makes server plus delta
		// equal zero.
		int serverGamesWithoutItems = GameData.Instance.ServerConsecutiveGamesWithoutItems;
		int serverGamesWithoutItemOfferMade = GameData.Instance.GamesWithoutItemOfferMade;

		foreach (CacheDataObject request in beginGameRequests) {
			BeginGameRequestData gameData = request.requestData as BeginGameRequestData;

			if (gameData.SelectedSlots.Count > 0) {
				// For example, with 4 server games without items this stores -4, so the combined
				// count becomes 0; a later game without items then adds 1.
				data.consecutiveGamesWithoutItems = -serverGamesWithoutItems;

				foreach (int slotID in gameData.SelectedSlots) {
					ShopClientData.SlotData slot = ClientHandler.Instance.ShopClient.CurrentShopData.GetSlot(slotID);
					data.softCurrency -= slot.ItemTrade.Price;
				}
			} else {
				data.consecutiveGamesWithoutItems++;
				// This timestamp is written in the no-items branch, and the accept-offer pass
				// compares against it.
				data.lastGameStartedWithItemsTimestamp = request.timestamp;
			}

			if (!string.IsNullOrEmpty(gameData.GotFreeItemOffer)) {
				data.gotItemOffers.Add(gameData.GotFreeItemOffer);
			}
			if (string.IsNullOrEmpty(gameData.LastItemOfferMade)) {
				data.gamesWithoutItemOfferMade++;
			} else {
				data.gamesWithoutItemOfferMade = -serverGamesWithoutItemOfferMade;
			}

			// Starts before the last refill are ignored, since the refill already set energy to
			// full.
			if (request.timestamp > data.lastRefillTimestamp) {
				data.beginGameTimestamp.Add (request.timestamp);
			}
		}

		// The last entry is taken as the latest start; the wake-up pass compares against it.
		if (beginGameRequests.Count > 0) {
			data.lastGameStartedTimestamp = beginGameRequests [beginGameRequests.Count - 1].timestamp;
		}
	}

	void RefreshAcceptOfferRequests()
	{
		List<CacheDataObject> requests = GetRequests("acceptOffer");
		foreach (CacheDataObject request in requests) {
			PMFRequestTextData requestData = request.requestData as PMFRequestTextData;

			ResponseTrade trade = ClientHandler.Instance.Store.GetItemOfferTrade (requestData.Text);
			if (trade.Price > 0) {
				data.softCurrency -= trade.Price;
			}

			int serverGamesWithoutItems = GameData.Instance.ServerConsecutiveGamesWithoutItems;
			// An offer accepted after the stored timestamp resets the games-without-items delta to
			// the negative server count, but only when the delta is still above that value.
			if (request.timestamp > data.lastGameStartedWithItemsTimestamp && data.consecutiveGamesWithoutItems > -serverGamesWithoutItems) {
				data.consecutiveGamesWithoutItems = -serverGamesWithoutItems;
			}
		}
	}

	void RefreshTradeRequests()
	{
		List<CacheDataObject> requests = GetRequests("trade");

		foreach (CacheDataObject request in requests) {
			PMFRequestTextData requestData = request.requestData as PMFRequestTextData;

			// Each trade is charged its price when positive. A trade for SoftCurrency also credits
			// its amount, so both steps can apply to one trade.
			ResponseTrade trade = ClientHandler.Instance.Store.GetTrade (requestData.Text);
			if (trade.Price > 0) {
				data.softCurrency -= trade.Price;
			}

			if (trade.Item == "SoftCurrency") {
				data.softCurrency += trade.Amount;
			}
		}
	}

	void RefreshFinishGameRequests()
	{
		List<CacheDataObject> requests = GetRequests("finishGame");
		foreach (CacheDataObject request in requests) {
			FinishGameRequestData requestData = request.requestData as FinishGameRequestData;

			// Only wins count toward energy, sidekick unlocks and the per-level win counter.
			// Progression, bonus and challenge metrics apply to every finished game.
			if (requestData.Won) {
				if (request.timestamp > data.lastRefillTimestamp) {
					data.wonGameTimestamp.Add (request.timestamp);
				}

				GrantRewardForLevel (requestData.Level);

				// Level is 1-based here, as in GetTimesWonPerLevel.
				data.timesWonPerLevel [requestData.Level - 1]++;
			}
			
			UpdateProgression(requestData);

            data.softCurrency += requestData.GetBonus();

			ReportChallengeProgress(requestData.Metrics);
		}
	}

	void RefreshUnlockAreaRequests()
	{
		List<CacheDataObject> requests = GetRequests("unlockArea");
		// Each cached unlock subtracts the unlock price. The level check reads GameData on each
		// iteration, so every iteration reaches the same result.
		for (int remainingCount = requests.Count; remainingCount > 0; remainingCount--) {
			data.softCurrency -= ClientHandler.Instance.CurrentSavegame.UnlockTrade.Price;

			int currentLevel = GameData.Instance.HighestLevel;
			RsSaveGame.LevelData currentLevelData = GameData.Instance.GetLevelData(currentLevel);
			// Sets highestLevel to the next level when the server's current highest level has
			// ducks and the next level's unlock requirement exceeds the stored experience.
			if ((currentLevelData.Ducks > 0) && (GameBalancing.Instance.GetUnlockRequirement(currentLevel + 1) > GameData.Instance.Experience)) {
				data.highestLevel = currentLevel + 1;
			}
		}
	}

	void RefreshBuySidekickRequests()
	{
		// Shop data is read once and used for the hire price, the sidekick lookup and the
		// ownership check.
		RsSidekickShopInfo sidekickShopData = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData;

		List<CacheDataObject> buySidekickRequests = GetRequests ("buySidekick");
		foreach (CacheDataObject request in buySidekickRequests) {
			BuySidekickRequestData requestData = request.requestData as BuySidekickRequestData;

			// A free hire consumes the first level-up message found, while a paid hire subtracts
			// the hire price.
			if (requestData.isFree) {
				ResponseMessage msg = data.GetMessageFromCategory ("levelup");
				if (msg != null) {
					DismissMessage (msg);
				}
			} else {
				data.softCurrency -= sidekickShopData.HireTrade.Price;
			}

			ShopSidekick shopSidekick = sidekickShopData.GetShopSidekick (requestData.boughtSidekick);
			// Sidekicks that the shop already marks as owned are not added again.
			if (shopSidekick != null && !sidekickShopData.IsOwned(shopSidekick.SidekickId)) {
				UnlockSidekick (shopSidekick);
			}
		}
	}

	void RefreshActivateSidekickRequests()
	{
		List<CacheDataObject> activateSidekickRequests = GetRequests("activateSidekick");
		foreach (CacheDataObject request in activateSidekickRequests) {
			PMFRequestTextData requestData = request.requestData as PMFRequestTextData;

			// The activate and deactivate passes share one timestamp, so across both lists the
			// newest request decides the active sidekick.
			if (request.timestamp > data.lastActiveSidekickChangeTimestamp) {
				data.activeSidekick = requestData.Text;
				data.lastActiveSidekickChangeTimestamp = request.timestamp;
			}
		}
	}

	void RefreshDeactivateSidekickRequests()
	{
		List<CacheDataObject> deactivateSidekickRequests = GetRequests("deactivateSidekick");
		foreach (CacheDataObject request in deactivateSidekickRequests) {
			// This pass runs after the activate pass, so a deactivate only wins when it is newer
			// than the last stored change, and it stores null.
			if (request.timestamp > data.lastActiveSidekickChangeTimestamp) {
				data.activeSidekick = null;
				data.lastActiveSidekickChangeTimestamp = request.timestamp;
			}
		}
	}

	void RefreshWakeUpSidekickRequests()
	{
		ResponseTrade wakeupTrade = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.WakeupTrade;
		List<CacheDataObject> wakeupSidekickRequests = GetRequests("wakeUpFriendSidekick");
		foreach (CacheDataObject request in wakeupSidekickRequests) {
			// Every wake-up costs the wake-up price, but only wake-ups after the last cached game
			// start restart the friend's sidekick cooldown.
			data.softCurrency -= wakeupTrade.Price;

			if (request.timestamp > data.lastGameStartedTimestamp) {
				_wakeUpFriendSidekick (request.timestamp);
			}
		}
	}

	void RefreshRespondMessageRequests()
	{
		List<CacheDataObject> respondMessageRequests = GetRequests("respondMessage");
		foreach (CacheDataObject request in respondMessageRequests) {
			RequestMessageResponse requestData = request.requestData as RequestMessageResponse;

			// Answers only apply to messages in the rebuilt list that are addressed to the active
			// user.
			HandleResponseMessage (requestData, request.timestamp);
		}
	}

	/// <summary>
	/// Scans the whole cache on every call and keeps cache order; an action with no requests yields
	/// a new, empty list.
	/// </summary>
	List<CacheDataObject> GetRequests(string action)
	{
		List<CacheDataObject> requests = offlineDataCache.GetRequests();
		List<CacheDataObject> filteredRequests = new List<CacheDataObject>();

		foreach (CacheDataObject request in requests) {
			if (request.action == action) {
				filteredRequests.Add(request);
			}
		}

		return filteredRequests;
  }

  /// <summary>
  /// Updates the level's best result, then tries to advance the highest level, and writes
  /// maxLevelUnlocked to PlayerPrefs under "UnlockedLevelID" only when it rises.
  /// </summary>
  public void UpdateProgression(FinishGameRequestData finishGameData)
  {
			UpdateLevelDataImprovements(finishGameData);

			int highestLevel = RefreshHighestLevel ();
			if (maxLevelUnlocked < highestLevel) {
				maxLevelUnlocked = highestLevel;
				PlayerPrefs.SetInt ("UnlockedLevelID", maxLevelUnlocked);
			}
  }

	void UpdateLevelDataImprovements(FinishGameRequestData requestData)
	{
		RsSaveGame.LevelData levelData = GameData.Instance.GetLevelData (requestData.Level);

		// Ducks are capped at 3, and the experience gained equals the duck improvement. For
		// example, a stored 1 and a reported 5 become 3 and grant 2 experience. The request's
		// Ducks field is overwritten with the capped value.
		if (requestData.Ducks > levelData.Ducks) {
			requestData.Ducks = Mathf.Min(requestData.Ducks, 3);
			int gainedExperience = requestData.Ducks - levelData.Ducks;
			gainExperience (gainedExperience);
			levelData.Ducks = requestData.Ducks;
		}
		// Score keeps the best value, independent of ducks.
		if (requestData.Score > levelData.Score) {
			levelData.Score = requestData.Score;
		}

		// Stores the merged record so GetLevelData returns it.
		data.levels [requestData.Level] = levelData;
	}

	/// <summary>
	/// Adds xp to the experience record from GameData and recomputes the level. It queues one
	/// level-up message for each level passed, then stores the result as a difference from the
	/// server record.
	/// </summary>
	public void gainExperience(int xp){
		ExperienceInfo expData = GameData.Instance.ExperienceData;

		int experienceAmount = expData.Experience + xp;
		expData.Experience = experienceAmount;
		
		// calculate new experience level data
		ExperienceInfo newExperienceData = getDataFromExperience (expData.Experience);

		// For example, going from level 2 to level 4 queues messages for levels 3 and 4; no level
		// change queues none.
		for (int newLevel = expData.Level + 1; newLevel <= newExperienceData.Level; newLevel++) {
			_sendLevelUpReward (newLevel);
		}

		expData = newExperienceData;
		_saveExperienceData (expData);
	}

	ExperienceInfo getDataFromExperience(int experience){	
		ExperienceInfo expData = new ExperienceInfo();	
		expData.Experience = experience;

		int experienceForLevelup = GameBalancing.Data.experiencePerLevel;
		// Both operands are ints, so the division already rounds down. With 100 per level, 250
		// experience gives level 3, ExperienceNextLevel 300 and ExperienceCurrentLevel 200.
		int level = 1 + (int) Mathf.Floor (expData.Experience / experienceForLevelup);	
		int experienceNextLevel = level * experienceForLevelup;
		int experienceCurrentLevel = experienceNextLevel - experienceForLevelup;

		expData.Level = level;	
		expData.ExperienceNextLevel = experienceNextLevel;	
		expData.ExperienceCurrentLevel = experienceCurrentLevel;
		
		return expData;	
	}

	void _sendLevelUpReward(int level){
		
		ResponseMessage msg = new ResponseMessage();
		// The "o_levelup" prefix plus the level forms an offline message id. From is 0, and the
		// recipient is the active user, whose id must parse as an int.
		msg.MessageId = "o_levelup" + level; // Offline-ID
		msg.From = 0;
		msg.To = int.Parse(PMF.Instance.ActiveUser.UserId);

		msg.Category = "levelup";
		msg.AttachmentType = ResponseMessage.ResponseAttachment.AttachmentType.ForRecipent;
		msg.Message = level.ToString();

		data.messages.Add (msg);
	}	


	/// <summary>
	/// Every field is stored as local minus server, so adding the server record back gives the
	/// local values.
	/// </summary>
	void _saveExperienceData(ExperienceInfo xpData){
		
		ExperienceInfo serverXpData = GameData.Instance.ServerExperienceData;
		data.exprienceData.Experience = xpData.Experience - serverXpData.Experience;
		data.exprienceData.Level = xpData.Level - serverXpData.Level;
		data.exprienceData.ExperienceNextLevel = xpData.ExperienceNextLevel - serverXpData.ExperienceNextLevel;
		data.exprienceData.ExperienceCurrentLevel = xpData.ExperienceCurrentLevel - serverXpData.ExperienceCurrentLevel;	
	}

	/// <summary>
	/// Returns the cap if the player is already there. Returns the current level when it has no
	/// ducks or when the next level's positive requirement exceeds experience. Otherwise it returns
	/// the next level and records it.
	/// </summary>
	int RefreshHighestLevel()
	{
		int currentHighestLevel = GameData.Instance.HighestLevel;
		int nextLevel = currentHighestLevel + 1;
		int maxLevel = GameBalancing.Data.levelBalancing.MaxLevel;
		if (currentHighestLevel >= maxLevel) {
			return maxLevel;
		}
		RsSaveGame.LevelData currentLevelData = GameData.Instance.GetLevelData (currentHighestLevel);
		if (currentLevelData.Ducks <= 0) {
			return currentHighestLevel;
		}
		int unlockRequirement = GameBalancing.Instance.GetUnlockRequirement (nextLevel);
		if (unlockRequirement > 0 && unlockRequirement > GameData.Instance.Experience) {
			return currentHighestLevel;
		}
		UpdateHighestLevel(nextLevel);
		return nextLevel;
	}

	void UpdateHighestLevel(int level)
	{
		// The stored level is clamped to ClientHandlerInfo's maximum, while the bonus message uses
		// the level as passed.
		data.highestLevel = Mathf.Min (level, ClientHandlerInfo.Data.MaxLevel);
		PushLevelBonusMessage(level);
	}

	void PushLevelBonusMessage(int level)
	{
		// Only levels listed in SpecialBonus get a message, and it carries that bonus's soft
		// currency as one attachment.
		if (!GameBalancing.Data.levelBalancing.SpecialBonus.ContainsKey (level)) {
			return;
		}
		int softCurrency = GameBalancing.Data.levelBalancing.SpecialBonus [level].SoftCurrency;

		ResponseMessage msg = new ResponseMessage ();
		msg.MessageId = "o_level_finished_bonus" + level; // Offline-ID
		msg.Category = "level_finished_bonus";
		msg.Subject = level.ToString();
		msg.AttachmentType = ResponseMessage.ResponseAttachment.AttachmentType.ForRecipent;
		msg.To = int.Parse(PMF.Instance.ActiveUser.UserId);

		ResponseMessage.ResponseAttachment attachment = new ResponseMessage.ResponseAttachment ();
		attachment.ItemId = "SoftCurrency"; // Constant-String
		attachment.Amount = softCurrency;
		attachment.Type = ResponseMessage.ResponseAttachment.AttachmentType.Specified;
		msg.Attachments = new ResponseMessage.ResponseAttachment[] { attachment };
		data.messages.Add (msg);
	}

	public void ReportChallengeProgress (Dictionary<string, int> metrics)
	{
		Challenge currentChallenge = ClientHandler.Instance.Challenge.CurrentChallenge;

		// Nothing is merged once the challenge is complete or while a challenge_complete message
		// is waiting in the inbox.
		if (currentChallenge.Progress >= currentChallenge.Goal) {
			return;
		}

		List<ClientMessage> challenges = MessageInbox.Instance.GetMessages (
			null, "challenge_complete");

		if (challenges.Count > 0) {
			return;
		}

		// A reward message is only built when the metric was found and the goal is now reached; a
		// reward of 0 builds none.
		bool mergedSuccessfully = MergeAndCheckProgress (metrics, currentChallenge);

		if (mergedSuccessfully && currentChallenge.Progress >= currentChallenge.Goal) {
			int reward = GetChallengeReward (currentChallenge.ChallengeId);

			if (reward != 0) {
				ResponseMessage msg = new ResponseMessage ();
				msg.MessageId = "o_challenge" + currentChallenge.ChallengeId + '_' + reward; // Offline-ID
				msg.Category = "challenge_complete";
				msg.AttachmentType = ResponseMessage.ResponseAttachment.AttachmentType.ForRecipent;
				msg.To = int.Parse(PMF.Instance.ActiveUser.UserId);
				msg.From = 0;

				ResponseMessage.ResponseAttachment attachment = new ResponseMessage.ResponseAttachment ();
				attachment.ItemId = "SoftCurrency"; // Constant-String
				attachment.Amount = reward;
				attachment.Type = ResponseMessage.ResponseAttachment.AttachmentType.Specified;
				msg.Attachments = new ResponseMessage.ResponseAttachment[] { attachment };
				data.messages.Add (msg);
			}
		}
	}

	bool MergeAndCheckProgress(Dictionary<string, int> progressMetrics, Challenge challenge)
	{
		if (progressMetrics.ContainsKey (challenge.MetricID)) {
			int progress = progressMetrics[challenge.MetricID];
			/* max progress = goal, do not count more than the */
			/* goal to the state                                */
			data.currentChallengeProgress = Mathf.Min (challenge.Goal, challenge.Progress + progress) - GameData.Instance.Challenge.Progress;
			return true;
		}

		return false;
	}

	public int GetChallengeReward (string challengeId)
	{
		// The second '_'-separated part is the difficulty key. An id without '_' yields 0, and an
		// unknown difficulty multiplies by 1.
		string[] channelElements = challengeId.Split('_');
		if (channelElements.Length < 2) {
			return 0;
		}
		string channelDifficulty = channelElements[1];

		int multiplier = GetMultiplier(channelDifficulty);
		return GameBalancing.Data.challengeBalancing.ChallengeRewards.SoftCurrency * multiplier;
	}

	int GetMultiplier (string difficulty)
	{
		if (GameBalancing.Data.challengeBalancing.Multiplier.ContainsKey (difficulty)) {
			return GameBalancing.Data.challengeBalancing.Multiplier [difficulty];
		} else {
			return 1;
		}
	}

	/// <summary>
	/// Unlocks the first shop sidekick whose unlock level equals this level, unless it is already
	/// owned.
	/// </summary>
	public void GrantRewardForLevel (int level)
	{
		ShopSidekick unlockable = GetSidekickUnlockableAtLevel (level);
		if (unlockable != null && 
			!ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.IsOwned(unlockable.SidekickId)) {
			UnlockSidekick(unlockable);
		}
	}

	ShopSidekick GetSidekickUnlockableAtLevel(int level)
	{
		// Returns the first match in shop order, or null.
		foreach (ShopSidekick shopSidekick in ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.ShopSidekicks) {
			if (shopSidekick.UnlockLevel == level) {
				return shopSidekick;
			}
		}
		return null;
	}

	/// <summary>
	/// New entries start at level 1 with no cooldown and take the shop's chance.
	/// </summary>
	void UnlockSidekick(ShopSidekick sidekick)
	{
		RsSidekickShopInfo.Sidekick sidekickEntry = new RsSidekickShopInfo.Sidekick ();
		sidekickEntry.Cooldown = 0;
		sidekickEntry.Level = 1;
		sidekickEntry.Chance = sidekick.Chance;
		sidekickEntry.SidekickId = sidekick.SidekickId;

		data.sidekicks.Add (sidekickEntry);
	}

	void _wakeUpFriendSidekick(int wakeUpTime){
		// Restarts the cooldown of the active friend's sidekick from the wake-up time; a friend
		// with no sidekick is skipped.
		long friendId = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.ActiveFriend;
		SidekickClientHandler.Sidekick sidekickOfFriend = 
        ClientHandler.Instance.Sidekicks.GetSidekickOfUser (friendId);

		if(sidekickOfFriend != null){
			sidekickOfFriend.StartCooldownAt (wakeUpTime);
		}
	}

	void HandleResponseMessage(RequestMessageResponse requestData, int responseTimestamp)
	{
		ResponseMessage msg = data.GetMessageFromId (requestData.MessageId);
		if (msg != null && msg.To.ToString() == PMF.Instance.ActiveUser.UserId) {
			ProcessResponseRequest (requestData, msg, responseTimestamp);
		}
	}

	void ProcessResponseRequest(RequestMessageResponse response, ResponseMessage msg, int responseTimestamp)
	{
		// Response types other than accept and dismiss leave the message untouched.
		switch (response.ResponseType) {
		case MessagingHandler.MessageResponseType.Accept:
			AcceptMessage (msg, responseTimestamp);
			break;
		case MessagingHandler.MessageResponseType.Dismiss:
			DismissMessage (msg);
			break;
		}
	}

	/// <summary>
	/// Attachments are applied before the message is removed from the list.
	/// </summary>
	public void AcceptMessage(ResponseMessage msg, int responseTimestamp)
	{
		ProcessMessage (msg, responseTimestamp);
		DismissMessage (msg);
	}

	public void DismissMessage(ResponseMessage message)
	{
		data.messages.Remove (message);
	}

	void ProcessMessage (ResponseMessage msg, int responseTimestamp)
	{
		foreach (ResponseMessage.ResponseAttachment attachment in msg.Attachments)
		{
			ProcessAttachment (attachment.ItemId, attachment.Amount, msg, responseTimestamp);
		}
	}

	void ProcessAttachment(string itemID, int amount, ResponseMessage msg, int responseTimestamp)
	{
		// The message's attachment type decides whose id must match the active user: the recipient
		// for ForRecipent, the sender for ForSender. Any other type grants nothing.
		ResponseMessage.ResponseAttachment.AttachmentType type = msg.AttachmentType;
		int id = (type == ResponseMessage.ResponseAttachment.AttachmentType.ForRecipent) ? msg.From : msg.To;

		switch (type) {
		case ResponseMessage.ResponseAttachment.AttachmentType.ForRecipent:
			id = msg.To;
			break;
		case ResponseMessage.ResponseAttachment.AttachmentType.ForSender:
			id = msg.From;
			break;
		default:
			return;
		}

		if (id.ToString() == PMF.Instance.ActiveUser.UserId) {
			// Only SoftCurrency and PlayEnergy are applied, and other items are ignored. Energy is
			// only queued for RefreshEnergy when it was received after the last refill.
			switch (itemID)
			{
			case "SoftCurrency":
				data.softCurrency += amount;
				break;
			case "PlayEnergy":
				if (responseTimestamp > data.lastRefillTimestamp) {
					data.energyReceivedTimestamp.Add (responseTimestamp);
					data.energyReceivedAmount.Add (amount);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Starts from the server's recharge timestamp and replays game starts, wins and received
	/// energy in time order, recharging between events. It then recharges up to the current time
	/// and stores the resulting count.
	/// </summary>
	void RefreshEnergy()
	{
		data.timeUntilRecharge = serverEnergy.RechargeTimestamp;

		int beginGamePointer = 0;
		int wonGamePointer = 0;
		int energyReceivedPointer = 0;

		// int.MaxValue marks an exhausted list, so the loop ends once all three heads are
		// MaxValue.
		int beginGameTS = beginGamePointer < data.beginGameTimestamp.Count ? data.beginGameTimestamp [beginGamePointer] : int.MaxValue;
		int wonGameTS = wonGamePointer < data.wonGameTimestamp.Count ? data.wonGameTimestamp [wonGamePointer] : int.MaxValue;
		int energyReceivedTS = energyReceivedPointer < data.energyReceivedTimestamp.Count ? data.energyReceivedTimestamp [energyReceivedPointer] : int.MaxValue;
		
		while (beginGameTS != int.MaxValue || wonGameTS != int.MaxValue || energyReceivedTS != int.MaxValue) //avoid loop if all 3 values are INTMAX
		{
			// Each step handles the smallest head. On equal timestamps a game start goes first,
			// then a win, then received energy.
			if (beginGameTS <= wonGameTS && beginGameTS <= energyReceivedTS) { //this is the 'begingame' case
				HandleBeginTS(beginGameTS);
				beginGamePointer++;
				beginGameTS = beginGamePointer < data.beginGameTimestamp.Count ? data.beginGameTimestamp [beginGamePointer] : int.MaxValue;
			} else if (wonGameTS < beginGameTS && wonGameTS <= energyReceivedTS) { // wongame
				HandleWonGameTS();
				wonGamePointer++;
				wonGameTS = wonGamePointer < data.wonGameTimestamp.Count ? data.wonGameTimestamp [wonGamePointer] : int.MaxValue;
			} else if (energyReceivedTS < beginGameTS && energyReceivedTS < wonGameTS) { // energyreceived
				HandleEnergyReceivedTS(data.energyReceivedAmount[energyReceivedPointer]);
				energyReceivedPointer++;
				energyReceivedTS = energyReceivedPointer < data.energyReceivedTimestamp.Count ? data.energyReceivedTimestamp [energyReceivedPointer] : int.MaxValue;
			}
		} 

		int currentTime = ClientHandler.Instance.DataSync.CurrentTime;
		// Recharges up to now after the last event, so points earned since then are counted.
		RechargeEnergyUntil (currentTime);

		data.playEnergy = energy;

		// The timestamp lists are emptied for the next refresh.
		data.ClearEnergyLists();
	}

	/// <summary>
	/// Recharges up to the start first so points earned before it count, then spends one. A timer
	/// starts only if none is running and energy is below MaxRecharge.
	/// </summary>
	void HandleBeginTS(int beginTS)
	{
		RechargeEnergyUntil (beginTS);
		energy--;
		if (!IsInRecharge && energy < serverEnergy.MaxRecharge) {
			data.timeUntilRecharge = beginTS + serverEnergy.RechargeTimeSeconds;
		}
	}

	/// <summary>
	/// Recharge stops at MaxRecharge and clears the timer; otherwise the timer moves forward one
	/// period per point gained. With a 600-second period, a timer at 1600 and a time of 2300,
	/// EnergyRechargedUntil gives 2, and the timer moves to 2800 when the cap is not reached.
	/// </summary>
	void RechargeEnergyUntil(int timestamp)
	{
		if (IsInRecharge) {
			int energyRecharged = EnergyRechargedUntil (timestamp);
			if (energyRecharged > 0) {
				if (energy + energyRecharged >= serverEnergy.MaxRecharge) {
					energy = serverEnergy.MaxRecharge;
					data.timeUntilRecharge = -1;
				} else {
					energy += energyRecharged;
					data.timeUntilRecharge += serverEnergy.RechargeTimeSeconds * energyRecharged;
				}
			}
		}
	}

	void HandleWonGameTS()
	{
		// Wins and received energy are checked against MaxEnergy, not MaxRecharge.
		if (energy < serverEnergy.MaxEnergy) {
			energy++;
		}
	}

	void HandleEnergyReceivedTS(int amount)
	{
		if (energy < serverEnergy.MaxEnergy) {
			energy += Mathf.Min (amount, serverEnergy.MaxEnergy);
		}
	}

	/// <summary>
	/// -1 is the no-timer marker set by refills and by full recharges.
	/// </summary>
	bool IsInRecharge { get { return data.timeUntilRecharge != -1; } }

	/// <summary>
	/// The current period began one recharge time before the timer, so each whole period since then
	/// counts as one point. TimeUntilRecharge reads data.timeUntilRecharge.
	/// </summary>
	int EnergyRechargedUntil(int timestamp)
	{
		// calculate energy recharged till timestamp
		int startRecharge = TimeUntilRecharge - serverEnergy.RechargeTimeSeconds;
		int timeInStartRecharge = timestamp - startRecharge;
		int energyRecharged = timeInStartRecharge / serverEnergy.RechargeTimeSeconds;

		return energyRecharged;
	}
}
