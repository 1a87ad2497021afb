/*
 * Prepares the game before the world map scene loads. PrepareBeforeLoad registers prepareWorldMap
 * as the scene loader's pre-load step and keeps this component alive across the load.
 * prepareWorldMap runs its steps in order: fetch the ad id, create an account on first launch,
 * check client data, set up from cached data when offline, run the init request or offline sync,
 * load atlas bundles, log in, fill every client system from GameData, then destroy the component.
 * Callbacks set boolean fields that the coroutines poll once per frame. The static doLogin flag
 * lets a login done elsewhere skip the login step once.
 */
using System.Collections;
using Galvomex;
using Priberen.MobileFramework;
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldMapPreLoader : MonoBehaviour
{
    /// <summary>
    /// Cleared by the Facebook account login and set back to true after one run skips the login.
    /// </summary>
    public static bool doLogin = true;

	#region Methods

    public void PrepareBeforeLoad( )
    {
        GameBalancing.Assert();
        OfflineDataCache.Assert();
		LoadSceneHelper.Instance.PreLoadDelegate += prepareWorldMap;
		
		// Keeps the component and its coroutines alive through the scene change until
		// prepareWorldMap destroys it.
		DontDestroyOnLoad( this );
	}

	#endregion

	#region IEnumerators

	/// <summary>
	/// Filled only in online mode by DoInitRequest and read by prepareWorldMap and SetGameData.
	/// </summary>
	private PMFNetResponse<LoginGameResponse, PMFNetRequestData> initResponse;

	private bool isNewUser;
	private bool isClientDataReady;
	private bool hasObtainedAdId;
    private bool syncResponseGot;

    
	private IEnumerator prepareWorldMap()
	{
        yield return StartCoroutine(GetDeviceAdId());

        if ( PMF.Instance.IsFirstTimeLogin )
		{
			yield return StartCoroutine( DoFirstLogin( ) );
		}

        // Not awaited: InitFromGameData later waits on isClientDataReady.
        StartCoroutine( ReadClientData( ) );

        // Offline with a cached session before the client is initialized: game data is applied
        // from the cache before the sync, creating a framework session first if none exists.
        if ( !OnlineRequestSwitch.UseOnlineRequest &&!string.IsNullOrEmpty(GameData.Instance.Session) && !ClientHandler.AllowedToInit)
        {
            if (!PMF.Instance.HasSession)
            {
                PMF.Instance.ActiveSession = new PMFSession(GameData.Instance.Session, false);
            }
            yield return StartCoroutine( SetGameData( ) );
        }

		yield return StartCoroutine( DoInitRequest( ) );
        
		// On failure LoadAtlasBundles switches to the error scene and throws, so nothing below
		// runs.
		yield return StartCoroutine( LoadAtlasBundles( ) );

        // A failed online init request or an offline cache without session or user id stops
        // preparation early, so this component is not destroyed.
        if (OnlineRequestSwitch.UseOnlineRequest)
        {
            if (!initResponse.Success)
            {
                yield break;
            }
        }
        else if (string.IsNullOrEmpty(GameData.Instance.Session) || GameData.Instance.LoginData.UserId == 0)
        {
            // Releases the lock taken by the offline branch of DoInitRequest.
            SyncServer<GameSyncRequestResponse>.Unlock();
            yield break;
        }


        if (doLogin)
        {
            if (OnlineRequestSwitch.UseOnlineRequest)
            {
                // Online login uses the login data from the init response; offline uses the cached
                // LoginData with a session rebuilt from GameData if needed.
                PMF.Instance.NormalStartAction(initResponse.Data.pmf_account_login);
            }
            else
            {
                if (!PMF.Instance.HasSession)
                {
                    PMF.Instance.ActiveSession = new PMFSession(GameData.Instance.Session, false);
                }
                PMF.Instance.NormalStartAction(GameData.Instance.LoginData);
            }

            // Polls each frame until the framework reports either outcome.
            while (!PMF.Instance.IsLoggedIn && !PMF.Instance.IsLoginFailed)
            {
                yield return null;
            }

            if (PMF.Instance.IsLoginFailed)
            {
                yield break;
            }

            // The active user can appear after the logged-in flag, and InitFromGameData needs it.
            while (PMF.Instance.ActiveUser == null)
            {
                yield return null;
            }
        }
        else
        {
            doLogin = true;
        }

        yield return StartCoroutine(SetGameData());

        SyncServer<GameSyncRequestResponse>.Unlock();

        // The empty callback only triggers the avatar fetch.
        ClientHandler.Instance.AvatarHandler.GetMainAvatar((texture) => { });

        ClientHandler.Instance.Tournament.GetTimeLeftInTournament();

        ClientHandler.Instance.AvailableToUse = true;

        // With this tutorial unsolved, level 1 is prepared by stepping its enumerator by hand, one
        // step per frame.
        if ( !HPTutorialFramework.Instance.IsSolved( "Maingame_Gameplay_Tutorial1" ) )
        {
            ClientHandler.Instance.MainGameClient.LevelToLoad = 1;
            IEnumerator enumerator = ClientHandler.Instance.MainGameClient.PrepareMainGame();
            while ( enumerator.MoveNext() )
            {
                yield return null;
            }
        }

        PMF.Instance.MakeRelogPossibleAgain();

        PlayerPrefs.SetInt("UnlockedLevelID", -1);

        ClientErrorHandler.Instance.HandleSoft = true;
		// Removes only this component, not its GameObject.
		Destroy ( this );
	}

    /// <summary>
    /// The provider calls SetAdIdAsObtained when done; the loop has no timeout.
    /// </summary>
    private IEnumerator GetDeviceAdId()
    {
		new PMFAdIdProvider(SetAdIdAsObtained);

		while (!hasObtainedAdId)
		{
			yield return null;
		}
    }

    void SetAdIdAsObtained()
    {
		hasObtainedAdId = true;
    }

    private IEnumerator LoadAtlasBundles()
    {
		yield return StartCoroutine(AtlasBundleLoader.Instance.Load());
		if(!AtlasBundleLoader.Instance.Success)
		{
			Application.LoadLevel("MenuError");
			throw new System.Exception("Error loading atlas bundles.");
		}
	}

    /// <summary>
    /// Null login data makes the framework create an account; isNewUser is later passed to push
    /// notification setup.
    /// </summary>
    private IEnumerator DoFirstLogin()
    {
        isNewUser = true;
        PMF.Instance.NormalStartAction((PMFResponseLoginData)null);
        while ( PMF.Instance.IsCreatingAnAccount ) yield return null;
	}

    /// <summary>
    /// Online mode waits for the login request and keeps its response; offline mode starts a sync
    /// and waits for its callback.
    /// </summary>
    private IEnumerator DoInitRequest()
    {
        if (OnlineRequestSwitch.UseOnlineRequest)
        {
            LoginGameRequest loginRequest = new LoginGameRequest();

            while (!loginRequest.Done)
            {
                yield return null;
            }

            initResponse = loginRequest.Response;
        }
        else
        {
            // Reset so the wait below only ends on this sync's callback.
            syncResponseGot = false;

            if (!string.IsNullOrEmpty(GameData.Instance.Session))
            {
                if (!PMF.Instance.HasSession)
                {
                    PMF.Instance.ActiveSession = new PMFSession(GameData.Instance.Session, false);
                }
                OfflineDataObjectChanges.Instance.Init();
            }

            // NotifySync ends the wait whatever error code it receives.
            new GameDataSync(NotifySync);

            // Locked until prepareWorldMap finishes or stops early.
            SyncServer<GameSyncRequestResponse>.Lock();
            while (!syncResponseGot)
            {
                yield return null;
            }
        }
    }

    private void NotifySync(int error)
    {
        syncResponseGot = true;
    }

    /// <summary>
    /// Checks once whether client data exists; InitFromGameData waits on the result.
    /// </summary>
    private IEnumerator ReadClientData()
    {
        isClientDataReady = ClientHandlerInfo.Data != null;
		yield return null;
    }

    /// <summary>
    /// Online mode first copies the init response into GameBalancing and GameData; offline mode
    /// uses GameData as it is.
    /// </summary>
    private IEnumerator SetGameData()
    {
        if (OnlineRequestSwitch.UseOnlineRequest)
        {
            LoginGameResponse response = initResponse.Data;

            SyncBalancing(response);
            SyncGameData(response, initResponse.Session);
        }
            
        yield return StartCoroutine(InitFromGameData( GameData.Instance ));
    }

    /// <summary>
    /// Needs PMF.Instance.ActiveUser to be set. The store, currency, user, tournament, friends,
    /// sidekicks, shop and sync times are set before waiting for client data, and progress,
    /// challenge and servers after it.
    /// </summary>
    private IEnumerator InitFromGameData(GameData gameData)
    {
        PMF.Instance.ActiveUser.Purchases.Register( new string[]{ "test" } );
		PMF.Instance.ActiveUser.PushNotification.SetUp( gameData.PushNotificationsStatus, isNewUser );

        if (!ClientHandler.AllowedToInit)
        {
            ClientHandler.AllowedToInit = true;
        }

        ClientHandler ch = ClientHandler.Instance;

        ch.InitializeStore( gameData.StoreEvents, gameData.Trades, gameData.ItemOfferBalancing );
		ch.Currency.PushCurrencyData( gameData.Currencies );
        ch.User.Prepare( gameData.UserData );
        ch.Tournament.SetUp( gameData.TournamentTime, gameData.TournamentRewards );
        ch.FriendsClient.Clear( );
        ch.UpdateConnections( gameData.Accounts, gameData.Relationships, gameData.AccountFriends );
        ch.SidekickClient.UpdateSidekickDataFromGivenInfo( gameData.SidekicksData );
        ch.ShopClient.UpdateShopData( gameData.ShopData );
        ch.DataSync.UpdateSyncTimes( gameData.LastSyncClientTime, gameData.ServerSyncData );

		while (!isClientDataReady)
		{
			yield return null;
		}

        ch.UpdateGameProgress( gameData.SaveGameResponse );
        ch.Challenge.GetChallenge( gameData.Challenge, false );
        ch.SetServers( gameData.HZServers );

        Ads.Initialize( gameData.AdData );
        HeroPuzzleAdDisplay.ShowAdStartingGame( );
        ClientDataSyncHandler.Instance.UpdateClientFiles( gameData.ClientFilesData );
        // Tracking is created only on the first run.
        if ( ch.Tracking == null ) ch.InitTracking( );

        OfflineDataObjectChanges.Instance.Init();
    }

    /// <summary>
    /// Copies the balancing parts of the init response into GameBalancing.
    /// </summary>
    private void SyncBalancing( LoginGameResponse response )
    {
        GameBalancingDataObject gameBalancingData = new GameBalancingDataObject();
        gameBalancingData.levelBalancing = response.levelData.levelBalancing;
        gameBalancingData.challengeBalancing = response.balancing.challenge;
        gameBalancingData.experiencePerLevel = response.balancing.experiencePerLevel;
        gameBalancingData.tutorialSidekick = response.balancing.tutorialSidekick;

        GameBalancing.Instance.Synced(gameBalancingData);
    }

    /// <summary>
    /// Copies the init response and session into a GameSyncDataObject and hands it to
    /// GameData.Synced, which InitFromGameData then reads.
    /// </summary>
    private void SyncGameData( LoginGameResponse response, string session )
    {
        GameSyncDataObject gameData = new GameSyncDataObject();

        gameData.session = session;

        gameData.pmf_account_login = response.pmf_account_login;
            
        gameData.currencies = response.getCurrency;
            
        gameData.consecutiveGamesWithoutItems = response.itemOffersData.consecutiveGamesWithoutItems;
        gameData.gamesWithoutItemOfferMade = response.itemOffersData.gamesWithoutItemOfferMade;
        gameData.gotItemOffers = response.itemOffersData.gotItemOffers;

        gameData.loadGame = response.loadGame;

        gameData.timesWonPerLevel = response.levelData.timesWonPerLevel;

        gameData.getChallenge = response.getChallenge;

        gameData.activeSidekick = response.getSidekickShopData.ActiveSidekick;
        gameData.sidekicks = response.getSidekickShopData.Sidekicks.ToList();
            
        gameData.messages = response.getMessages.Messages.ToList();

        gameData.pmf_push_get_enabled = response.pmf_push_get_enabled;

        gameData.getEvents = response.getEvents;
        gameData.trades = response.trades;
        gameData.itemOfferBalancing = response.itemOffersData.balancing;
            
        gameData.getUserInfo = response.getUserInfo;
        gameData.getTournamentTime = response.getTournamentTime;
        gameData.tournamentRewards = response.tournamentRewards;
            
        gameData.pmf_get_accounts = response.pmf_get_accounts;
        gameData.getRelationships = response.getRelationships;
        gameData.accountFriends = response.accountFriends;

        gameData.getSidekickShopData = response.getSidekickShopData;
        gameData.getShopData = response.getShopData;

        gameData.lastSyncClientTime = response.LastSyncClientTime;
        gameData.pmf_sync_time = response.pmf_sync_time;

        gameData.hz_get_servers = response.hz_get_servers;

        gameData.pmf_get_ad_data = response.pmf_get_ad_data;

        gameData.getClientData = response.getClientData;

        GameData.Instance.Synced(gameData);
    }
	#endregion
}
