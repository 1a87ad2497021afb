/*
 * Holds the game state last received from the server, stored locally under the key "GameData", and
 * exposes it merged with unsynced changes from OfflineDataObjectChanges. Most getters either add
 * the offline delta to the server value or use the offline value when it is set. SyncData packs
 * these merged values into a flat GameSyncData. Synced replaces the whole stored object with the
 * server response and saves it, and UpdateSession does the same for the session token alone.
 */
using UnityEngine;
using System;
using Priberen.MobileFramework;
using System.Collections.Generic;
using System.Linq;

public class GameData : Syncable {

    /// <summary>
    /// Server state as last received or loaded from disk; the constructor guarantees it is not
    /// null, and Synced only ever assigns a non-null value.
    /// </summary>
    private GameSyncDataObject data;

    private LocalDataObject localDataObject;

    public GameData()
    {
        // Loads any earlier save first. If nothing is stored, or the stored value is not a
        // GameSyncDataObject, an empty object is created and put in the local store without
        // calling Save.
        localDataObject = new LocalDataObject(SyncName);
        LoadFromLocalDataObject();
        if (data == null)
        {
            data = new GameSyncDataObject();
            localDataObject.SetValue(SyncName, data);
        }
    }

    private static GameData instance = null;

    public void ClearSession()
    {
        // Only clears the token in memory; unlike UpdateSession, this does not save.
        data.session = string.Empty;
    }

    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    #region Syncable implementation

    public string SyncName
    {
        get
        {
            return "GameData";
        }
    }

    public DataObject SyncData
    {
        get
        {
            // Every field is computed when this is read, so building it runs GetLevels and
            // GetAllTimesWonPerLevel, which do one offline lookup per level up to HighestLevel.
            return new GameSyncData() { 
                softCurrency = SoftCurrency, 
                playEnergy = CurrentPlayEnergy, 
                rechargeEnergyTimestamp = RechargeEnergyTimestamp, 
                experience = Experience,
                experienceLevel = ExperienceLevel,
                experienceNextLevel = ExperienceNextLevel,
                currentLevelExperience = CurrentLevelExperience,
                gotItemOffers = GotItemOffers, 
                consecutiveGamesWithoutItems = ConsecutiveGamesWithoutItems, 
                gamesWithoutItemOfferMade = GamesWithoutItemOfferMade,
                highestLevel = HighestLevel,
                levelData = GetLevels(),
                timesWonPerLevel = GetAllTimesWonPerLevel(),
                currentChallengeProgress = CurrentChallengeProgress,
                activeSidekick = ActiveSidekick,
                playerSidekicks = PlayerSidekicks,
                messages = GetMessages().Messages};
        }
    }

    public bool NeedsSyncing
    {
        get { return true; }
    }

    #endregion

    public string Session
    {
        get { return data.session; }
    }

    public PMFResponseLoginData LoginData
    {
        get { return data.pmf_account_login; }
    }

    #region Currencies

    public int SoftCurrency
    {
        get
        {
            int current = data.currencies.SoftCurrency;

            //add current ol offline balancing changes
            current += OfflineDataObjectChanges.Instance.SoftCurrencyChange;

            return current;
        }
    }

    public PlayEnergyInfo ServerPlayEnergyData
    {
        get
        {
            return data.currencies.PlayEnergyData;
        }
    }

    public int CurrentPlayEnergy
    {
        get
        {
            // Play energy and its recharge timer come only from the offline changes; the server
            // values are available through ServerPlayEnergyData.
            return OfflineDataObjectChanges.Instance.PlayEnergy;
        }
    }

    public int RechargeEnergyTimestamp
    {
        get
        {
            return OfflineDataObjectChanges.Instance.TimeUntilRecharge;
        }
    }

    public ExperienceInfo ExperienceData
    {
        get
        {
            ExperienceInfo expInfo = new ExperienceInfo();
            ExperienceInfo localInfo = OfflineDataObjectChanges.Instance.ExprienceData;

            // Each server field is added to the matching local delta, including Level; for
            // example, server level 4 plus a local delta of 1 gives level 5.
            expInfo.Experience = ServerExperienceData.Experience + localInfo.Experience;
            expInfo.Level = ServerExperienceData.Level + localInfo.Level;
            expInfo.ExperienceNextLevel = ServerExperienceData.ExperienceNextLevel + localInfo.ExperienceNextLevel;
            expInfo.ExperienceCurrentLevel = ServerExperienceData.ExperienceCurrentLevel + localInfo.ExperienceCurrentLevel;

            return expInfo;
        }
    }

    public ExperienceInfo ServerExperienceData
    {
        get
        {
            return data.currencies.ExperienceData;
        }
    }

    public int Experience
    {
        get
        {
            return ServerExperienceData.Experience + OfflineDataObjectChanges.Instance.ExprienceData.Experience;
        }
    }

    public int ExperienceLevel
    {
        get
        {
            return ServerExperienceData.Level + OfflineDataObjectChanges.Instance.ExprienceData.Level;
        }
    }

    public int ExperienceNextLevel
    {
        get
        {
            return ServerExperienceData.ExperienceNextLevel + OfflineDataObjectChanges.Instance.ExprienceData.ExperienceNextLevel;
        }
    }

    public int CurrentLevelExperience
    {
        get
        {
            return ServerExperienceData.ExperienceCurrentLevel + OfflineDataObjectChanges.Instance.ExprienceData.ExperienceCurrentLevel;
        }
    }

    public ResponseCurrencyData Currencies
    {
        get
        {
            return data.currencies;
        }
    }

    #endregion

    public List<string> GotItemOffers
    {
        get
        {
            // Copies the server list before appending the offline entries, so the stored list is
            // left unchanged; entries present in both lists appear twice.
            List<string> tempresult = new List<string>(data.gotItemOffers);
            tempresult = tempresult.Concat(OfflineDataObjectChanges.Instance.GotItemOffers).ToList();
            return tempresult;
        }
    }

    public int ConsecutiveGamesWithoutItems
    {
        get
        {
            int cGWI = data.consecutiveGamesWithoutItems;
            cGWI += OfflineDataObjectChanges.Instance.ConsecutiveGamesWithoutItems;
            return cGWI;
        }
    }

    public int ServerConsecutiveGamesWithoutItems
    {
        get
        {
            return data.consecutiveGamesWithoutItems;
        }
    }

    public int GamesWithoutItemOfferMade
    {
        get
        {
            int gWIOM = data.gamesWithoutItemOfferMade;
            gWIOM += OfflineDataObjectChanges.Instance.GamesWithoutItemOfferMade;
            return gWIOM;
        }
    }

    public int HighestLevel
    {
        get
        {
            // An offline HighestLevel of zero means no local value, so the server's value is used;
            // any nonzero offline value wins, even if it is lower.
            if(OfflineDataObjectChanges.Instance.HighestLevel == 0)
            {
                return data.loadGame.HighestLevel;
            }
            return OfflineDataObjectChanges.Instance.HighestLevel;
        }
    }

    public RsSaveGame SaveGameResponse
    {
        get
        {
            return data.loadGame;
        }
    }

    public PMFResponseTextData PushNotificationsStatus
    {
        get
        {
            return data.pmf_push_get_enabled;
        }
    }

    public ResponseEventsInfo StoreEvents
    {
        get
        {
            return data.getEvents;
        }
    }

    public TradesReponse Trades
    {
        get
        {
            return data.trades;
        }
    }

    public ItemOfferBalancing ItemOfferBalancing
    {
        get
        {
            return data.itemOfferBalancing;
        }
    }

    public ResponseHeroPuzzleUserData UserData
    {
        get
        {
            return data.getUserInfo;
        }
    }

    public TournamentRewardsResponse TournamentRewards
    {
        get
        {
            return data.tournamentRewards;
        }
    }

    public PMFResponseTimeRange TournamentTime
    {
        get
        {
            return data.getTournamentTime;
        }
    }

    public PMFResponseShadowAccountArrayData Accounts
    {
        get
        {
            return data.pmf_get_accounts;
        }
    }

    public ResponseRelationDataList Relationships
    {
        get
        {
            return data.getRelationships;
        }
    }

    public AccountFriendsResponse[] AccountFriends
    {
        get
        {
            return data.accountFriends;
        }
    }

    public RsSidekickShopInfo SidekicksData
    {
        get
        {
            return data.getSidekickShopData;
        }
    }

    public ResItemShopInfo ShopData
    {
        get
        {
            return data.getShopData;
        }
    }

    public int LastSyncClientTime
    {
        get
        {
            return data.lastSyncClientTime;
        }
    }

    public PMFResponseTimeData ServerSyncData
    {
        get
        {
            return data.pmf_sync_time;
        }
    }

    public ResponseChallengeData Challenge
    {
        get
        {
            return data.getChallenge;
        }
    }

    public int CurrentChallengeProgress
    {
        get
        {
            // Without server challenge data, progress is 0 even when offline progress exists.
            if (data.getChallenge != null)
            {
                return data.getChallenge.Progress + OfflineDataObjectChanges.Instance.CurrentChallengeProgress;
            }
            return 0;
        }
    }

    public string ActiveSidekick
    {
        get
        {
            // The flag, not the value, decides the source, so the offline value is returned as it
            // is, even when empty.
            if (OfflineDataObjectChanges.Instance.HasChangedActiveSidekick)
            {
                return OfflineDataObjectChanges.Instance.ActiveSidekick;
            }
            else
            {
                return data.activeSidekick;
            }
        }
    }

    public RsSidekickShopInfo.Sidekick[] PlayerSidekicks
    {
        get
        {
            // Starts from the server sidekicks and appends each offline one whose SidekickId no
            // server entry has; for example, server {A,B} and offline {B,C} give {A,B,C}. Offline
            // entries are checked only against server entries, not against each other.
            List<RsSidekickShopInfo.Sidekick> currentSidekicks = new List<RsSidekickShopInfo.Sidekick>(data.sidekicks);
            for (int i = 0; i < OfflineDataObjectChanges.Instance.Sidekicks.Count; i++)
            {
                bool alreadyAdded = false;
                RsSidekickShopInfo.Sidekick currentSidekick = OfflineDataObjectChanges.Instance.Sidekicks[i];
                for (int j = 0; j < data.sidekicks.Count; j++)
                {
                    RsSidekickShopInfo.Sidekick currentServerSK = data.sidekicks[j];
                    if (currentSidekick.SidekickId == currentServerSK.SidekickId)
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    currentSidekicks.Add(currentSidekick);
                }
            }
            return currentSidekicks.ToArray();
        }
    }

    public List<ResponseMessage> ServerMessages
    {
        get
        {
            // Returns a new list, so callers can change it without touching the stored data.
            return new List<ResponseMessage>(data.messages);
        }
    }

    #region complexer data

    public ResponseServerList HZServers
    {
        get
        {
            return data.hz_get_servers;
        }
    }

    public PMFNetResponseAdvertisement AdData
    {
        get
        {
            return data.pmf_get_ad_data;
        }
    }

    public ResponseClientFiles ClientFilesData
    {
        get
        {
            return data.getClientData;
        }
    }

    /// <summary>
    /// Built only from offline messages; server messages are exposed separately by ServerMessages.
    /// </summary>
    public ResponseMessageList GetMessages()
    {
        return new ResponseMessageList()
        {
            Messages = OfflineDataObjectChanges.Instance.Messages.ToArray()
        };
    }

    public RsSaveGame.LevelData[] GetLevels()
    {
        List<RsSaveGame.LevelData> levels = new List<RsSaveGame.LevelData>();
        // i is fixed at HighestLevel while x counts from 1 up to it, so a highest level of 0 gives
        // an empty array.
        for (int i = this.HighestLevel, x = 1; x <= i; x++)
        {
            levels.Add(GetLevelData(x));
        }
        return levels.ToArray();
    }

    public RsSaveGame.LevelData GetLevelData(int level)
    {
        RsSaveGame.LevelData theLevelResult = new RsSaveGame.LevelData();
        RsSaveGame.LevelData localLevelResult = OfflineDataObjectChanges.Instance.GetLevelData(level);
        theLevelResult.LevelID = level;

        // Offline level data replaces the server's ducks and score outright; the two are not
        // merged.
        if (localLevelResult != null)
        {
            theLevelResult.Ducks = localLevelResult.Ducks;
            theLevelResult.Score = localLevelResult.Score;
        }
        else
        {
            RsSaveGame.LevelData serverLevelData = GetServerLevelData(level);
            theLevelResult.Ducks = serverLevelData.Ducks;
            theLevelResult.Score = serverLevelData.Score;
        }

        return theLevelResult;
    }

    private RsSaveGame.LevelData GetServerLevelData(int level)
    {
        foreach (RsSaveGame.LevelData levelData in data.loadGame.Levels)
        {
            if (levelData.LevelID == level)
            {
                return levelData;
            }
        }
        // A level the server has no entry for comes back with zero ducks and zero score.
        RsSaveGame.LevelData fake = new RsSaveGame.LevelData();
        fake.LevelID = level;
        fake.Ducks = 0;
        fake.Score = 0;
        return fake;
    }

    #endregion

    #region Update data

    public void Synced(SyncObjectResponse response)
    {        
        GameSyncDataObject responseData = response as GameSyncDataObject;
        if (responseData != null)
        {
            // A response of another type leaves the current data in place, but the data is still
            // saved.
            this.data = responseData;
        }
        // Try to save the data permanently
        SaveData();
    }

    private void SaveData()
    {
        // Try to save the data permanently
        localDataObject.SetValue(SyncName, data);
        localDataObject.Save();
    }

    private void LoadFromLocalDataObject()
    {
        data = localDataObject.GetValue(SyncName) as GameSyncDataObject;
    }

    public int TimesWonPerLevel(int level)
    {
        int currentServerCount = 0;
        // Level 1 maps to index 0. Levels outside 1..Count contribute 0 from the server, but the
        // offline count is still added; for example, level 3 with server list [2,0,5] and an
        // offline count of 1 gives 6.
        if (level > 0 && level <= data.timesWonPerLevel.Count)
        {
            currentServerCount = data.timesWonPerLevel[level - 1];
        }
        return currentServerCount + OfflineDataObjectChanges.Instance.GetTimesWonPerLevel(level);
    }

    public int[] GetAllTimesWonPerLevel()
    {
        // The array length follows HighestLevel, so result[0] holds level 1.
        int levelCount = HighestLevel;
        int[] result = new int[levelCount];

        for (int i = 1; i <= levelCount; i++)
        {
            result[i - 1] = TimesWonPerLevel(i);
        }

        return result;
    }

    #endregion

    public void UpdateSession(string token)
    {
        data.session = token;
        SaveData();
    }
}

public class GameSyncData : DataObject
{
    public int softCurrency;

    public int playEnergy;

    public int rechargeEnergyTimestamp;

    public int experience;

    public int experienceLevel;

    public int experienceNextLevel;

    public int currentLevelExperience;

    public List<string> gotItemOffers;

    public int consecutiveGamesWithoutItems;

    public int gamesWithoutItemOfferMade;

    public int highestLevel;

    public RsSaveGame.LevelData[] levelData;

    public int[] timesWonPerLevel;

    public int currentChallengeProgress;

    public string activeSidekick;

    public RsSidekickShopInfo.Sidekick[] playerSidekicks;

    public ResponseMessage[] messages;
}
