/*
 * Collects game, login, purchase and social events and broadcasts them as named tracking events
 * through OnTrackedEvent. Create builds the client, hands it to the shared Instance handler and
 * adds both the client and its HPTrackingInterface to the update injector. Start then sends
 * AppStart and subscribes the private handlers to the game's clients and to PMF. Each handler
 * fills a Properties object, whose General part carries shared context and whose Special part
 * carries event fields keyed by TrackingConstants, and then calls SendTracking. In-app and virtual
 * purchases are also raised through their own events with raw values.
 */
using Galvomex;
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;
using UnityEngine;


public class TrackingClient : IUpdateInjection
{
	/// <summary>
	/// These delegates give listeners the raw purchase values rather than the string-keyed
	/// Properties.
	/// </summary>
	public delegate void VirtualPurchase(string item, string currency, int cost, int quantity);
	public delegate void InApPurchase(PMFInAppPurchases.SKUInfo info, int quantity, string receipt, string receiptSignature, string transactionIdentifier );

	/// <summary>
	/// The interface is created at field initialization, before the constructor body sets its
	/// back-reference to this client.
	/// </summary>
	private TrackingInterface m_trackingInterface = new HPTrackingInterface();

	/// <summary>
	/// The constructor is private, so clients are built only through Create, which also registers
	/// them with the injector.
	/// </summary>
	private TrackingClient() 
	{
		((HPTrackingInterface)m_trackingInterface).Client = this;
		Instance.Notify(this);
	}

	public event System.Action<string, Properties> OnTrackedEvent;
	public event VirtualPurchase OnVirtualPurchaseEvent;
	public event InApPurchase OnInAppPurchaseEvent;


	/// <summary>
	/// Gets the Singleton instance.
	/// </summary>
	public static ScriptExistenceHandler<TrackingClient> Instance = new ScriptExistenceHandler<TrackingClient>();

	/// <summary>
	/// TracksMissed becomes true once an event is sent with no subscriber, and nothing here resets
	/// it.
	/// </summary>
	public bool TracksMissed { get; private set; }

	/// <summary>
	/// The client is added to the injector before its tracking interface.
	/// </summary>
	public static TrackingClient Create(UpdateInjectorHandler injector)
	{
		var client = new TrackingClient();
		injector.Add(client);
		injector.Add(client.m_trackingInterface);
		return client;
	}

	/// <summary>
	/// Listeners run synchronously on the caller's thread. With no subscriber the event is dropped,
	/// and only TracksMissed records that.
	/// </summary>
	public void SendTracking(string evt, Properties properties)
	{
		if(OnTrackedEvent != null)
		{
			OnTrackedEvent(evt, properties);
		}
		else
		{
			// Set only when no listener was attached.
			TracksMissed = true;
		}
	}

	public void Update()
	{
	}

	/// <summary>
	/// This clears only the shared instance; the subscriptions made in Start stay in place.
	/// </summary>
	public void OnDestroy()
	{
		Instance.Clear();
	}

	/// <summary>
	/// Start needs ClientHandler, PMF and FacebookLoginHandler to be ready. A login or registration
	/// that already happened is reported immediately, otherwise the handler is subscribed for
	/// later, so a session that is already logged in still sends its Login event.
	/// </summary>
	public void Start()
	{
		appStartTrack();
		if(PMF.Instance.IsLoggedIn)
		{
			OnLoggedIn();
		}
		else
		{
			PMF.Instance.LoggedIn += OnLoggedIn;
		}

		if(PMF.Instance.IsNewlyRegistered)
		{
			OnRegistration();
		}
		else
		{
			PMF.Instance.OnRegistration += OnRegistration;
		}

		if(FacebookLoginHandler.Instance.LoggedIn)
		{
			// The enum member is sent by name, so the value is "Login" rather than 1.
			NotifyFBRequest(TrackingConstants.TrackingEvents.FBRequestTriggered.RequestTypeValues.Login.ToString());
		}

		ClientHandler.Instance.FriendsClient.OnHZConnection += OnHZConnection;
		ClientHandler.Instance.FriendsClient.OnFBConnection += OnFBConnection;
		ClientHandler.Instance.MainGameClient.OnGameStarted += OnGameStarted;
		ClientHandler.Instance.MainGameClient.OnGameEnded += OnGameEnded;
		HPTutorialFramework.Instance.OnSolved += OnSolved;
		ClientHandler.Instance.Store.OnStoreRequest += OnStoreRequest;
		PMF.Instance.LoggedOut += OnLogout;
		ClientHandler.Instance.OnAppClose += OnApplicationQuit;
		ClientHandler.Instance.OnAreaUnlock += OnAreaUnlock;
		ClientHandler.Instance.Messaging.OnMessageResponded += OnMessageResponded;
		ClientHandler.Instance.Currency.OnPurchase += OnPurchase;
		PMF.Instance.ActiveUser.Purchases.OnInAppPurchase += OnInAppPurchase;
	}

	public void NotifyFBRequest(string requestType)
	{
		var props = new TrackingClient.Properties();

		props.Special.Add(TrackingConstants.TrackingEvents.FBRequestTriggered.RequestType, requestType);

		SendTracking(TrackingConstants.TrackingEvents.FBRequestTriggered.ID, props);
	}

	private void OnLoggedIn()
	{
		// The login event records a snapshot of the hard and soft currency balances at the moment
		// of login.
		ResponseCurrencyData currency = ClientHandler.Instance.Currency.CurrentCurrency;
		var props = new TrackingClient.Properties();
		props.Special.Add(TrackingConstants.TrackingEvents.Login.AmountOfPremiumCurrency, currency.HardCurrency);
		props.Special.Add(TrackingConstants.TrackingEvents.Login.AmountOfSoftCurrency, currency.CurrentSoftCurrency);

		SendTracking(TrackingConstants.TrackingEvents.Login.ID, props);
	}

	private void OnRegistration()
	{
		var props = new TrackingClient.Properties();
		// If RefId or SubId is missing from the login data, string.Empty is passed as the
		// fallback.
		props.Special.Add(TrackingConstants.TrackingEvents.Registration.RefId, PMF.Instance.ActiveSession.LoginData.GetData(TrackingConstants.TrackingEvents.Registration.RefId, string.Empty));
		props.Special.Add(TrackingConstants.TrackingEvents.Registration.SubId, PMF.Instance.ActiveSession.LoginData.GetData(TrackingConstants.TrackingEvents.Registration.SubId, string.Empty));
		SendTracking(TrackingConstants.TrackingEvents.Registration.ID, props);
	}

	private void OnInAppPurchase(ResponseIAPInfo obj, string receipt, string receiptSignature, string transactionIdentifier)
	{
		if(OnInAppPurchaseEvent != null)
		{
			int quantity;
			// The quantity is parsed from the Amount text and falls back to 1 when that text is
			// not an integer. This parse happens only when something listens to
			// OnInAppPurchaseEvent.
			if(!int.TryParse(obj.Amount, out quantity))
			{
				quantity = 1;
			}
			OnInAppPurchaseEvent(obj.SKUInfo, quantity, receipt, receiptSignature, transactionIdentifier);
		}

		var props = new TrackingClient.Properties();

		// AmountOfPremiumEarned is added only for the item "SoftCurrency", using the raw Amount
		// text.
		if(obj.Item == "SoftCurrency")
		{
			props.Special.Add(TrackingConstants.TrackingEvents.Payment.AmountOfPremiumEarned, obj.Amount);
		}
		// The cost combines price text and currency code, for example "4.99 USD".
		props.Special.Add(TrackingConstants.TrackingEvents.Payment.Cost, obj.SKUInfo.Price + " " + obj.SKUInfo.PriceCurrencyCode);
		props.Special.Add(TrackingConstants.TrackingEvents.Payment.PackageID, obj.SKU);
		props.Special.Add(TrackingConstants.TrackingEvents.Payment.OfferID, obj.EventId);
		props.Special.Add(TrackingConstants.TrackingEvents.Payment.PromoPackage, obj.Banner);

		SendTracking(TrackingConstants.TrackingEvents.Payment.ID, props);
	}

	private void OnPurchase(CurrencyHandler.PurchaseInfo obj)
	{
		if(OnVirtualPurchaseEvent != null)
		{
			// Trades get a "TRADE_" prefix, so a traded item "Booster" becomes "TRADE_Booster".
			// The quantity is always 1.
			string item = (obj.IsTrade ? "TRADE_" : string.Empty) + obj.Item;
			string currency = obj.Currency;
			int cost = obj.Price;
			OnVirtualPurchaseEvent(item, currency, cost, 1);
		}

		var props = new TrackingClient.Properties();
		props.Special.Add(TrackingConstants.TrackingEvents.IngamePurchase.ItemBought, (obj.IsTrade ? "TRADE_" : string.Empty)+obj.Item);
		
		// Spending figures are added only for the currency "SoftCurrency": the price goes in as
		// premium spent and soft spent is set to 0. Other currencies send only ItemBought.
		if(obj.Currency.Equals("SoftCurrency"))
		{
			props.Special.Add(TrackingConstants.TrackingEvents.IngamePurchase.PremiumCurrencySpent, obj.Price);
			props.Special.Add(TrackingConstants.TrackingEvents.IngamePurchase.SoftCurrencySpent, 0);
		}

		SendTracking(TrackingConstants.TrackingEvents.IngamePurchase.ID, props);
	}

	private void OnMessageResponded(ResponseMessage message, bool accepted)
	{
		if(!accepted) 
			return; 
		
		// Declined messages are ignored. Each attachment produces one RewardEarned event, so three
		// attachments send three events and a message with none sends nothing.
		foreach(ResponseMessage.ResponseAttachment attachment in message.Attachments) 
		{ 
			var props = new TrackingClient.Properties(); 
			props.Special.Add(TrackingConstants.TrackingEvents.RewardEarned.EventType, message.Subject + "_" + message.Category);
			props.Special.Add(TrackingConstants.TrackingEvents.RewardEarned.Amount, attachment.Amount);
			props.Special.Add(TrackingConstants.TrackingEvents.RewardEarned.TypeOfReward, attachment.ItemId);

			SendTracking(TrackingConstants.TrackingEvents.RewardEarned.ID, props); 
		}
	}

	private void OnAreaUnlock(int area, bool bought)
	{
		var props = new TrackingClient.Properties();
		props.Special.Add(TrackingConstants.TrackingEvents.ZoneUnlock.ZoneID, area);
		// The bought flag selects between the two values in ZoneUnlock.UnlockTypeValue.
		if(bought)
		{
			props.Special.Add(TrackingConstants.TrackingEvents.ZoneUnlock.UnlockType, TrackingConstants.TrackingEvents.ZoneUnlock.UnlockTypeValue.Bought);
		}
		else 
		{ 
			props.Special.Add(TrackingConstants.TrackingEvents.ZoneUnlock.UnlockType, TrackingConstants.TrackingEvents.ZoneUnlock.UnlockTypeValue.UnlockedWithDucks);
		}

		SendTracking(TrackingConstants.TrackingEvents.ZoneUnlock.ID, props);
	}

	private void OnApplicationQuit()
	{
		var props = new TrackingClient.Properties();
		SendTracking(TrackingConstants.TrackingEvents.AppClose.ID, props);
	}

	private void OnLogout()
	{
		var props = new TrackingClient.Properties();
		props.Special.Add(TrackingConstants.TrackingEvents.Logout.AmountOfPremiumCurrency, ClientHandler.Instance.Currency.CurrentCurrency.HardCurrency);
		props.Special.Add(TrackingConstants.TrackingEvents.Logout.AmountOfSoftCurrency, ClientHandler.Instance.Currency.CurrentCurrency.CurrentSoftCurrency);

		SendTracking(TrackingConstants.TrackingEvents.Logout.ID, props);
	}

	private void OnStoreRequest(string obj)
	{
		var props = new TrackingClient.Properties();
		// The store request is prefixed, so a request "Gems" is sent as "STORE_Gems".
		props.Special.Add(TrackingConstants.TrackingEvents.ViewOffer.OfferScreenType, "STORE_" + obj);

		SendTracking(TrackingConstants.TrackingEvents.ViewOffer.ID, props);
	}

	private void OnSolved(string key)
	{
		var props = new TrackingClient.Properties();
		props.Special.Add(TrackingConstants.TrackingEvents.TutorialStepComplete.TutorialStepID, key);
		
		SendTracking(TrackingConstants.TrackingEvents.TutorialStepComplete.ID, props);
	}

	private void OnGameEnded(int obj)
	{
		var props = new TrackingClient.Properties();
		// All fields are read from CurrentDebriefData at the moment the game-ended event fires.
		props.Special.Add(TrackingConstants.TrackingEvents.LevelEnd.BoughtExtraMoves, ClientHandler.Instance.MainGameClient.CurrentDebriefData.BoughtMoves);
		props.Special.Add(TrackingConstants.TrackingEvents.LevelEnd.Ducks, ClientHandler.Instance.MainGameClient.CurrentDebriefData.Ducks);
		props.Special.Add(TrackingConstants.TrackingEvents.LevelEnd.LevelID, ClientHandler.Instance.MainGameClient.CurrentDebriefData.Level);
		props.Special.Add(TrackingConstants.TrackingEvents.LevelEnd.SoftCurrencyEarned, ClientHandler.Instance.MainGameClient.CurrentDebriefData.AmountOfSoftCurrency);
		props.Special.Add(TrackingConstants.TrackingEvents.LevelEnd.Success, ClientHandler.Instance.MainGameClient.CurrentDebriefData.Won);

		SendTracking(TrackingConstants.TrackingEvents.LevelEnd.ID, props);
	}

	private void OnGameStarted()
	{
		var props = new TrackingClient.Properties();

		props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.ActiveBoosters, ClientHandler.Instance.MainGameClient.CurrentlyActiveItems);
		props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.CurrentHighestLevel, ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel);
		
		AvatarDataProvider avatarDataProvider = CoreGameplay.Instance.AvatarDataProvider;
		
		// An index of -1 means no sidekick and is reported as 0 attack. Any other index is looked
		// up in SidekickAttackStrength.
		if(avatarDataProvider.FriendSidekickIndex == -1)
		{
			props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.FriendSidekickAttack, 0);
		}
		else
		{
			props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.FriendSidekickAttack, avatarDataProvider.SidekickAttackStrength[avatarDataProvider.FriendSidekickIndex]);
		}

		if(avatarDataProvider.MySidekickIndex == -1)
		{
			props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.OwnSidekickAttack, 0);
		}
		else
		{
			props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.OwnSidekickAttack, avatarDataProvider.SidekickAttackStrength[avatarDataProvider.MySidekickIndex]);
		}

		props.Special.Add(TrackingConstants.TrackingEvents.LevelStart.LevelID, ClientHandler.Instance.MainGameClient.LevelToLoad);

		SendTracking(TrackingConstants.TrackingEvents.LevelStart.ID, props);

    }


	private void OnFBConnection()
	{
		var props = new TrackingClient.Properties();
		props.Special.Add(TrackingConstants.TrackingEvents.ConnectToFB.FBID, PMF.Instance.ActiveUser.Connection.GetCached("Facebook").ID);

		// ConnectToFB is sent only once the friend list arrives, and never if the list is null.
		// The props object is captured, so its General timestamp is the one taken before the
		// friend request.
		PMF.Instance.ActiveUser.GetFriends("Facebook", delegate(PMFFriend[] friends) {
			if(friends == null)
				return;

			props.Special.Add(TrackingConstants.TrackingEvents.ConnectToFB.AmountOfFriends, friends.Length);

			SendTracking(TrackingConstants.TrackingEvents.ConnectToFB.ID, props);
		});
	}


	private void OnHZConnection()
	{
		var props = new TrackingClient.Properties();
		// The HeroZero account ID and its ServerId property come from the cached connection, and
		// ServerId falls back to an empty string.
		props.Special.Add(TrackingConstants.TrackingEvents.ConnectToHZ.HZAccID, PMF.Instance.ActiveUser.Connection.GetCached("HeroZero").ID);
		props.Special.Add(TrackingConstants.TrackingEvents.ConnectToHZ.HZAccServer, PMF.Instance.ActiveUser.Connection.GetCached("HeroZero").AccountData.GetProperty("ServerId", string.Empty));

		SendTracking(TrackingConstants.TrackingEvents.ConnectToHZ.ID, props);
	}

	private void appStartTrack()
	{
		var props = new TrackingClient.Properties();

		SendTracking(TrackingConstants.TrackingEvents.AppStart.ID, props);
	}



	/// <summary>
	/// The constructor stamps General immediately. Country and Payer are added only when
	/// ClientHandler is available to use, while Platform, TS and UID are always added. This
	/// requires DataSync and the active user to exist. Special starts empty and is filled by each
	/// handler.
	/// </summary>
	public class Properties
	{
		public Properties()
		{
			General = new Dictionary<string, object>();
			Special = new Dictionary<string, object>();
			if (ClientHandler.Instance.AvailableToUse)
			{
				General.Add(TrackingConstants.TrackingEvents.General.Country, ClientHandler.Instance.User.UserData.Country);
				General.Add(TrackingConstants.TrackingEvents.General.Payer, ClientHandler.Instance.User.UserData.PayingUser);
			}
			General.Add(TrackingConstants.TrackingEvents.General.Platform, Application.platform.ToString());
			General.Add(TrackingConstants.TrackingEvents.General.TS, ClientHandler.Instance.DataSync.CurrentTime);
			General.Add(TrackingConstants.TrackingEvents.General.UID, PMF.Instance.ActiveUser.UserId);
		}

		public Dictionary<string, object> General { get; set; }
		public Dictionary<string, object> Special { get; set; }
	}
}
