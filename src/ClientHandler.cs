/*
 * A Unity component that owns the client-side service handlers and exposes them through a
 * singleton that is created on first use. The constructor builds the handlers around one
 * MessagingHandler, and registers components that must tick each frame with an update injector
 * that Update drives. Instance finds or creates a persistent game object, but only after PMF has
 * an active user and AllowedToInit is set. The component also holds the current savegame and
 * raises OnAreaUnlock when the unlocked-area count changes. It updates the savegame from
 * finish-game responses, syncs when the app regains focus, sends friend invites, and reloads the
 * main menu when the user ID changes.
 */
using Galvomex;
using Priberen.MobileFramework;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

public class ClientHandler : MonoBehaviour {
        public const string InviteHZFriend = "hz_invite_friend";
        /// <summary>
        /// Name of the game object Instance looks for, and creates when it is missing.
        /// </summary>
        const string GameObjectName = "WorldMapClient";

        /// <summary>
        /// Drives per-frame updates for components registered with it: DataSync here, plus the
        /// handlers it is passed to and the tracking client.
        /// </summary>
        UpdateInjectorHandler m_updateInjector = new UpdateInjectorHandler();
        /// <summary>
        /// Account IDs already invited or on invite cooldown; InviteHeroZeroFriend reports success
        /// for these without sending a request.
        /// </summary>
        public HashSet<string> InvitedPlayer = new HashSet<string>();
        FriendsClient m_friendsClient;

        ShopItemsClient m_shopclient = new ShopItemsClient();
        MainGameClient m_maingameClient = MainGameClient.Create();
        AvatarClientHandler m_avatarHandler = AvatarClientHandler.Create();
        ClientHandlerTest m_testHandler = new ClientHandlerTest();
        /// <summary>
        /// Static, so one connection object is shared; the FacebookConnection getter creates it on
        /// first access.
        /// </summary>
        static FacebookConnection m_facebookConnection;

        RsSaveGame m_currentSavegame = null;

        /// <summary>
        /// Messaging is created first because most handlers register with it; Connection is created
        /// before Requesting, which takes both.
        /// </summary>
        public ClientHandler()
        {
                Messaging = MessagingHandler.Create();
                Connection = HPConnectionHandler.Create(Messaging);
                Requesting = RequestHandler.Create(Messaging, Connection);
                Tournament = TournamentHandler.Create(Messaging);
                LevelUpClient = global::LevelUpClient.Create(Messaging);
                Challenge = ClientChallengeHandler.Create(Messaging);
                Currency = CurrencyHandler.Create(Messaging);
                DataSync = new ClientHandlerSync();
                m_updateInjector.Add(DataSync);
                User = UserClientHandler.Create();
                SidekickClient = global::SidekickClient.Create(Messaging);
                Sidekicks = SidekickClientHandler.Create(m_updateInjector);
                m_friendsClient = global::FriendsClient.Create(m_updateInjector);
        }

        /// <summary>
        /// Notified with the instance when Instance first creates it.
        /// </summary>
        public static ScriptExistenceHandler<ClientHandler> LazyInstance = new ScriptExistenceHandler<ClientHandler>();

        static bool m_allowedToInit = false;
        /// <summary>
        /// Set once the singleton has been created and never reset, so Instance returns null after
        /// the component is destroyed instead of building a new one.
        /// </summary>
        static bool m_created = false;
        /// <summary>
        /// Set by Start when a second ClientHandler component is found; Instance then logs an error
        /// on every access.
        /// </summary>
        static bool m_functionalError = false;
        static ClientHandler m_instance = null;

        public static bool AllowedToInit
        {
                get
                {
                        return m_allowedToInit;
                }

                set
                {
                        // Enabling after creation only logs an error; the new value is stored
                        // anyway.
                        if (value && m_created)
                        {
                                UnityEngine.Debug.Log("<color=red>ERROR:</color> The ClientHandler is now allowed to be created, but it was created before!");
                        }
                        m_allowedToInit = value;
                }
        }



        /// <summary>
        /// True only when initialization is allowed and the instance reports AvailableToUse;
        /// &amp;&amp; skips the Instance access when AllowedToInit is false.
        /// </summary>
        public static bool RecommendedToUse
        {
                get
                {
                        {
                                return AllowedToInit && Instance.AvailableToUse;
                        }
                }
        }



        /// <summary>
        /// Checks in a fixed order: log if a duplicate was seen, return the cached instance, return
        /// null after destruction, return null with an error when PMF or the active user is missing
        /// or init is not allowed, otherwise find or create the game object.
        /// </summary>
        public static ClientHandler Instance
        {
                get
                {
                        if (m_functionalError)
                        {
                                UnityEngine.Debug.LogError("<color=red>[CLIENT ERROR]:</color> There are more than two ClientHandler. This means in a scene is the GameObject 'WorldMapClient' saved!");
                        }

                        if (m_instance != null)
                        {
                                return m_instance;
                        }

                        if (m_created)
                        {
                                return null;
                        }

                        if (PMF.Instance == null
                            || PMF.Instance.ActiveUser == null
                            || !AllowedToInit)
                        {
                                UnityEngine.Debug.LogError("CLIENT - PMF: The Clienthandler was called to early!");
                                return null;
                        }

                        //Try to find the world map client object
                        GameObject wmManagerObj = GameObject.Find(GameObjectName);
                        //if the object doesn't exist, create a new one with this script attached
                        if (wmManagerObj == null)
                        {
                                // Adding the component runs the ClientHandler constructor and
                                // field initializers, which create all the handlers. CheatHandler
                                // is added alongside it.
                                wmManagerObj = new GameObject(GameObjectName, new System.Type[] { typeof(ClientHandler), typeof(CheatHandler) });
                        }

                        //Make sure that the object isn't destroyed on LoadLevel
                        DontDestroyOnLoad(wmManagerObj);

                        // Caches the singleton and marks it created before notifying LazyInstance,
                        // so listeners that read Instance get this object back.
                        m_instance = wmManagerObj.GetComponent<ClientHandler>();
                        m_created = true;

                        LazyInstance.Notify(m_instance);

                        return m_instance;
                }
        }

        public MessagingHandler Messaging
        {
                get;
                private set;
        }

        public HPConnectionHandler Connection
        {
                get;
                private set;
        }

        public RequestHandler Requesting
        {
                get;
                private set;
        }

        public TournamentHandler Tournament
        {
                get;
                private set;
        }

        public ClientChallengeHandler Challenge {
                get;
                private set;
        }

        public CurrencyHandler Currency
        {
                get;
                private set;
        }

        /// <summary>
        /// Reset to 0 in Awake; set by other code.
        /// </summary>
        public int LastMissingCurrencyAmount {
                get; set; }

        public UserClientHandler User
        {
                get;
                private set;
        }

        public ShopItemsClient ShopClient
        {
                get
                {
                        return m_shopclient;
                }
        }

        public MainGameClient MainGameClient
        {
                get
                {
                        return m_maingameClient;
                }
        }

        public SidekickClient SidekickClient
        {
                get;
                private set;
        }

        public SidekickClientHandler Sidekicks
        {
                get;
                private set;
        }

        public LevelUpClient LevelUpClient
        {
                get;
                private set;
        }

        public AvatarClientHandler AvatarHandler
        {
                get
                {
                        return m_avatarHandler;
                }
        }

        public FriendsClient FriendsClient {
                get {
                        return m_friendsClient;
                }
        }

        public TrackingClient Tracking
        {
                get;
                private set;
        }

        public ClientHandlerSync DataSync
        {
                get;
                private set;
        }

        /// <summary>
        /// Null until InitializeStore runs; Tracking is likewise null until InitTracking.
        /// </summary>
        public StoreClient Store
        {
                get;
                private set;
        }

        public void InitializeStore(ResponseEventsInfo events, TradesReponse trades, ItemOfferBalancing itemOfferBalancing) {
                Store = StoreClient.Create(events, trades, itemOfferBalancing);
        }

        /// <summary>
        /// The tracking client receives the update injector, so Update drives it once it exists.
        /// </summary>
        public void InitTracking()
        {
                Tracking = TrackingClient.Create(m_updateInjector);
        }

        /// <summary>
        /// Set by other code; RecommendedToUse reads it.
        /// </summary>
        public bool AvailableToUse
        {
                get;
                set;
        }

        public ResponseServerList Servers
        {
                get;
                private set;
        }

        /// <summary>
        /// Created on first access and kept in the static field.
        /// </summary>
        public static FacebookConnection FacebookConnection
        {
                get
                {
                        if (m_facebookConnection == null)
                        {
                                m_facebookConnection = new FacebookConnection();
                        }

                        return m_facebookConnection;
                }
        }

        public RsSaveGame CurrentSavegame
        {
                get
                {
                        return m_currentSavegame;
                }
                // Keeps the previous reference before overwriting, so every assignment can compare
                // the old and new savegame for area unlocks.
                set
                {
                        var old = m_currentSavegame;
                        m_currentSavegame = value;
                        AreaUnlockCheck(old, value);
                }
        }

        public event Action OnAppClose;
        public event Action<int, bool> OnAreaUnlock;
        /// <summary>
        /// Raises OnAreaUnlock only when both savegames exist and the unlocked-area count differs,
        /// in either direction. unlockByBribing is true when the ducks needed at the previous
        /// highest level exceed the current experience. Example: 40 needed and 25 held gives true.
        /// </summary>
        void AreaUnlockCheck(RsSaveGame before, RsSaveGame after)
        {
                // If one of those loaded areas is not available
                if (before == null || after == null)
                        return;

                // If the number of unlocked areas has not changed
                if (before.NumberOfUnlockedAreas == after.NumberOfUnlockedAreas)
                        return;

                bool unlockByBribing = before.DucksToUnlock(before.HighestUnlockedLevel) > ClientHandler.Instance.Currency.CurrentCurrency.ExperienceData.CurrentExperience;

                if (OnAreaUnlock != null)
                {
                        OnAreaUnlock(after.NumberOfUnlockedAreas, unlockByBribing);
                }
        }

        //Update-Cycle functions and events
        void OnApplicationFocus(bool focusStatus)
        {
                // Syncing only on regaining focus, not on losing it.
                if (focusStatus)
                {
                        DataSync.Sync();
                }
        }


        /// <summary>
        /// Gives subscribers one notification on quit through OnAppClose.
        /// </summary>
        void OnApplicationQuit()
        {
                if (OnAppClose != null)
                {
                        OnAppClose();
                }
        }

        public void Sync()
        {
                DataSync.Sync();
        }

        /// <summary>
        /// A null list is ignored, which also covers OnSync data that is not a ResponseMessageList.
        /// </summary>
        public void UpdateMessages( ResponseMessageList messages )
        {
                if(messages != null) {
                        Messaging.UpdateMessages(messages);
                }
        }

        /// <summary>
        /// Friends are cleared first, then the user's accounts and relationships are updated, and
        /// friends are refilled last.
        /// </summary>
        public void UpdateConnections(PMFResponseShadowAccountArrayData accounts, ResponseRelationDataList relationships, AccountFriendsResponse[] accountFriends)
        {
                m_friendsClient.Clear();
                PMF.Instance.ActiveUser.UpdateAccounts(accounts);
                Connection.UpdateRelationships(relationships);
                m_friendsClient.UpdateFriends(accountFriends);
        }

        /// <summary>
        /// Sends nothing itself; it subscribes so later finish-game responses update the savegame.
        /// </summary>
        public void LoadSavegame()
        {
                // Removing first keeps a single subscription across repeated calls.
                FinishGameRequest.Instance.ResponseReceived -= UpdateProgressData;
                FinishGameRequest.Instance.ResponseReceived += UpdateProgressData;
        }

        /// <summary>
        /// Does nothing when online requests are off; on failure a default savegame is created only
        /// if none exists.
        /// </summary>
        void UpdateProgressData(bool wasSuccessful, FinishGameRequestResponse data) {
                if (OnlineRequestSwitch.UseOnlineRequest)
                {
                        if (wasSuccessful)
                                HandleSuccessfulLoadSavegameResponse(data.loadGame);
                        else
                                HandleErrorLoadSavegameResponse();
                }
        }

        /// <summary>
        /// The check runs before assignment because the setter replaces CurrentSavegame. Example:
        /// highest unlocked 4 and response highest 6 writes 6 to the "UnlockedLevelID" preference;
        /// with no savegame yet, nothing is written.
        /// </summary>
        void HandleSuccessfulLoadSavegameResponse(RsSaveGame response)
        {
                var shouldUpdateUnlockedLeveL = CurrentSavegame != null && CurrentSavegame.HighestUnlockedLevel < response.HighestLevel;
                CurrentSavegame = response;
                if(shouldUpdateUnlockedLeveL) {
                    PlayerPrefs.SetInt("UnlockedLevelID", response.HighestLevel);
                }
        }

        /// <summary>
        /// Keeps an existing savegame on failure. The default is assigned through the setter, but
        /// with no old savegame, so no unlock event fires.
        /// </summary>
        void HandleErrorLoadSavegameResponse()
        {
                if (m_currentSavegame == null)
                {
                        CurrentSavegame = new RsSaveGame();
                }
        }

        /// <summary>
        /// Applies a savegame from another response through the same path as a successful load.
        /// </summary>
        public void UpdateGameProgress(RsSaveGame response)
        {
                HandleSuccessfulLoadSavegameResponse(response);
        }

        public void SetServers(ResponseServerList response)
        {
                Servers = response;
        }

        /// <summary>
        /// Accounts of any other type report false through the callback without sending a request.
        /// </summary>
        public void InviteHeroZeroFriend(PMFFriend friend, Action<bool> successCallback = null) {
                if(!friend.AccountType.Equals("HeroZero")) {
                        if(successCallback != null) {
                                successCallback(false);
                        }
                        return;
                }
                InviteHeroZeroFriend(friend.AccountID, successCallback);
        }

        /// <summary>
        /// Already-invited IDs report true at once. A cooldown error with a callback records the ID
        /// and reports true. Every other response records the ID whether or not it succeeded and
        /// reports response.Success.
        /// </summary>
        public void InviteHeroZeroFriend(string accountID, Action<bool> successCallback = null)
        {
                if(InvitedPlayer.Contains(accountID)) {
                        if(successCallback != null) {
                                successCallback(true);
                        }
                        return;
                }

                PMFRequestTextData data = new PMFRequestTextData();
                data.Text = accountID;
                PMFNetRequest<PMFRequestTextData, PMFNoResponseData> request = new PMFNetRequest<PMFRequestTextData, PMFNoResponseData>(InviteHZFriend, response =>
                {
                        if(!response.Success && response.Error == (int)ErrorCode.ACTION_COOLDOWN && successCallback != null) {
                                InvitedPlayer.Add(accountID);
                                successCallback(true);
                                return;
                        }
                        else {
                                InvitedPlayer.Add(accountID);
                        }
                        if(successCallback != null) {
                                successCallback(response.Success);
                        }
                }, data);
                request.Send();
        }

        /// <summary>
        /// Runs when the component is added, before Start.
        /// </summary>
        void Awake()
        {
                LastMissingCurrencyAmount = 0;
        }

        /// <summary>
        /// Detects a duplicate component, starts the update injector and test handler, and
        /// subscribes to user-ID changes and PMF sync data.
        /// </summary>
        void Start()
        {
                // Instance returns the component created first, so any other ClientHandler fails
                // this check and sets m_functionalError.
                if (Instance != this)
                {
                        UnityEngine.Debug.LogError("<color=red>[CLIENT ERROR]:</color> There are more than two ClientHandler. This means in a scene is the GameObject 'WorldMapClient'");
                        m_functionalError = true;
                }

                m_updateInjector.Start();
                m_testHandler.Start();

                PMF.Instance.OnUserIdChange += () =>
                {
                        if(!LoadSceneHelper.Instance.LoadedScenes.Contains("MenuWelcome")) {
                                // Unless the welcome menu is loaded, a user change creates a
                                // temporary object with WorldMapPreLoader, prepares it, then loads
                                // MenuMain.
                                GameObject loadingObject = new GameObject("Relog", new Type[] { typeof(WorldMapPreLoader) });

                                var preLoader = loadingObject.GetComponent<WorldMapPreLoader>();

                                preLoader.PrepareBeforeLoad();

                                LoadSceneHelper.Load("MenuMain", false, false, true, false);
                        }
                };

                PMF.Instance.OnSync += syncData => {
                    UpdateMessages(syncData as ResponseMessageList);
                };
        }

        /// <summary>
        /// Updates the avatar handler, the test handler and the injected components, in that order,
        /// each frame.
        /// </summary>
        public void Update()
        {
                AvatarHandler.Update();
                m_testHandler.Update();
                m_updateInjector.Update();
        }

        /// <summary>
        /// Only the singleton clears the cached reference; m_created stays true, so Instance does
        /// not recreate it.
        /// </summary>
        void OnDestroy()
        {
                if (m_instance == this)
                {
                        m_instance = null;
                }
        }
}
