/*
 * Holds the game's balancing data, kept in a local store and refreshed by sync. GameBalancing
 * takes part in syncing under the name GameBalancing. Its constructor loads the stored
 * GameBalancingDataObject, or stores an empty one if none is found. Synced keeps a response of the
 * right type and then saves the data locally.
 */
using Priberen.MobileFramework;
using System.Collections.Generic;

[System.Serializable]
public class BalancingData
{
    public int experiencePerLevel;
    public string tutorialSidekick;
    public ChallengeBalancing challenge = new ChallengeBalancing();
}

[System.Serializable]
public class ChallengeBalancing
{
    public Dictionary<string, int> Multiplier = new Dictionary<string, int>();
    public ChallengeReward ChallengeRewards = new ChallengeReward();
}

[System.Serializable]
public class GameBalancingDataObject : DataObject, SyncObjectResponse
{
    public HeroPuzzle.LevelBalancing.LevelBalancing levelBalancing;
    public ChallengeBalancing challengeBalancing;
    public int experiencePerLevel;
    public string tutorialSidekick;
}


public class GameBalancing : Syncable
{
    private LocalDataObject localDataObject;
    private GameBalancingDataObject data;

    public GameBalancing()
    {
        this.localDataObject = new LocalDataObject(this.SyncName);

        this.LoadFromLocalDataObject();

        if (this.data == null)
        {
            this.data = new GameBalancingDataObject();
            this.localDataObject.SetValue(this.SyncName, this.data);
        }
    }

    /// <summary>
    /// Stays null until Assert creates it, so Instance returns null and Data throws before Assert
    /// has run.
    /// </summary>
    static GameBalancing instance = null;

    public static GameBalancing Instance
    {
        get
        {
            return instance;
        }
    }

    public static void Assert()
    {
        if (instance == null)
        {
            instance = new GameBalancing();
        }
    }

    public static GameBalancingDataObject Data
    {
        get
        {
            return instance.data;
        }
    }

    public string SyncName
    {
        get
        {
            return "GameBalancing";
        }
    }

    public DataObject SyncData
    {
        get
        {
            return this.data;
        }
    }

    public bool NeedsSyncing
    {
        get
        {
            return true;
        }
    }

    private void LoadFromLocalDataObject()
    {
        this.data = this.localDataObject.GetValue(this.SyncName) as GameBalancingDataObject;
    }

    /// <summary>
    /// A response of another type leaves the current data in place, and the data is saved either
    /// way.
    /// </summary>
    public void Synced(SyncObjectResponse response)
    {
        var data = response as GameBalancingDataObject;
        if (data != null)
        {
            this.data = data;
        }

        this.localDataObject.SetValue(this.SyncName, this.data);
        this.localDataObject.Save();

    }

    /// <summary>
    /// Returns 0 for a level with no entry in Unlocks. levelBalancing must be set, and a freshly
    /// created empty data object leaves it unset.
    /// </summary>
    public int GetUnlockRequirement(int level)
    {
        if (data.levelBalancing.Unlocks.ContainsKey(level))
        {
            return data.levelBalancing.Unlocks[level];
        }
        return 0;
    }
}
