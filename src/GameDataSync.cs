/*
 * Starts one sync round with the game sync server, registering game balancing, the game data and
 * the offline request cache in that order. When the game data syncs, its callback pushes accounts,
 * currency, sidekicks and challenge data into the client handlers and posts SyncCompleted. With a
 * callback, the constructor reports 0 at once when no server is available.
 */
using Priberen.MobileFramework;
using System;

public class GameDataSync
{
    /**
     * This class is used to sync the following data:
     * 
     * * Account Info
     * * Challenge Data
     * * Currency
     * * Sidekick
     */

    Action<int> SyncedCallback;

    public GameDataSync()
    {
        if (GameSyncServer.IsAvailable)
        {
            var sync = new GameSyncServer();
            this.AddSyncObjects(sync);
            sync.Sync();
        }
    }

    public GameDataSync(Action<int> SyncedCallback)
    {
        if (GameSyncServer.IsAvailable)
        {
            var sync = new GameSyncServer();
            this.AddSyncObjects(sync);
            this.AddCallbacks(sync, SyncedCallback);
            sync.Sync();
        }
        else
        {
            SyncedCallback(0);
        }
    }

    void AddSyncObjects(GameSyncServer sync)
    {
        sync.Add(GameBalancing.Instance);
        // If ClientHandler or GameData is null, the whole refresh is skipped.
        sync.Add(GameData.Instance, false, () =>
        {
            var clientHandler = ClientHandler.Instance;
            var gameData = GameData.Instance;

            if (clientHandler != null && gameData != null)
            {
                clientHandler.FriendsClient.Clear();
                clientHandler.UpdateConnections(gameData.Accounts, gameData.Relationships, gameData.AccountFriends);

                clientHandler.Currency.PushCurrencyData(gameData.Currencies);

                clientHandler.SidekickClient.UpdateSidekickDataFromGivenInfo(gameData.SidekicksData);
                clientHandler.Challenge.GetChallenge(gameData.Challenge, true);

                OfflineDataObjectChanges.Instance.Refresh();

                NotificationCenter.Post(NotificationType.SyncCompleted);

                // Players whose highest level is above 7 get the tutorial challenge marked as
                // solved.
                if (gameData.HighestLevel > 7)
                {
                    HeroPuzzle.TutorialChallenge.TutorialChallengeHook tutorialChallengeHook = new HeroPuzzle.TutorialChallenge.TutorialChallengeHook();
                    HPTutorialFramework.Instance.Solve(tutorialChallengeHook.TutorialKey);
                }
            }
        });
        sync.Add(OfflineDataCache.Instance);
    }

    void AddCallbacks(GameSyncServer sync, Action<int> SyncedCallback)
    {
        if (SyncedCallback != null)
        {
            this.SyncedCallback = SyncedCallback;

            sync.SyncCompleted += dataSyncedSuccess;
            // Failure codes go straight to the caller's callback, while success goes through
            // dataSyncedSuccess, which always reports 0.
            sync.SyncFailed += SyncedCallback;
        }
    }

    void dataSyncedSuccess(GameSyncRequestResponse responseData)
    {
        this.SyncedCallback(0);
    }
}
