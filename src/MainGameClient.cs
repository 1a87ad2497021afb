using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priberen.MobileFramework;

/// <summary>
/// Begins and finishes the levels with the server: PrepareMainGame (run before GameMain loads)
/// takes the item slots, the sidekicks and an item offer into the game and sends "beginGame";
/// SendDebriefData sends "finishGame" and raises OnGameEnded with the soft currency earned.
/// </summary>
public class MainGameClient
{
	public const string AcceptOfferRequest = "acceptOffer";
	const string MoreMovesItem = "MoreMoves";

	public class ItemInfo
	{
		public Items.Type Type;
		public Items.Quality Quality;
	}

	/// <summary>
	/// What the debrief shows of the game just finished.
	/// </summary>
	public class DebriefData
	{
		public int Level;
		public bool Won;
		public int Ducks;
		public int Score;
		public int OldScore;
		public bool NewHighscore;
		public int AmountOfSoftCurrency;
		public int BoughtMoves;
	}

	public event Action OnGameStarted;
	public event Action<int> OnGameEnded;

	List<ItemInfo> m_activeItems = new List<ItemInfo>();
	FinishGameRequestData m_lastGameData;
	Action<int> m_lastCallback;
	bool m_countsPurchases;
	int m_boughtMoves;

	public static MainGameClient Create()
	{
		return new MainGameClient();
	}

	public int LevelToLoad { get; set; }

	/// <summary>
	/// Set for a game that is played without telling the server.
	/// </summary>
	public bool DontUseServer { get; set; }

	public bool ItemOfferHandled { get; set; }

	public ResponseTrade LastItemOfferResponse { get; private set; }

	public RsSidekickShopInfo.Sidekick ActiveSidekick { get; private set; }

	public RsSidekickShopInfo.Sidekick ActiveFriendSidekick { get; private set; }

	public IEnumerable<ItemInfo> CurrentlyActiveItems
	{
		get { return m_activeItems; }
	}

	public DebriefData CurrentDebriefData { get; private set; }

	/// <summary>
	/// Waits for the answer of "beginGame". The bought slots go into the game and are used up by it.
	/// </summary>
	public IEnumerator PrepareMainGame()
	{
		ClientHandler client = ClientHandler.Instance;
		if (!m_countsPurchases)
		{
			client.Currency.OnPurchase += Currency_OnPurchase;
			m_countsPurchases = true;
		}
		m_boughtMoves = 0;

		ShopClientData shop = client.ShopClient.CurrentShopData;
		List<ShopClientData.SlotData> slots = new List<ShopClientData.SlotData>();
		for (int i = 0; shop != null && i < shop.NumberOfSlots; i++)
		{
			if (shop.GetSlot(i) != null && shop.GetSlot(i).Active)
			{
				slots.Add(shop.GetSlot(i));
			}
		}
		m_activeItems = slots.Select(s => new ItemInfo { Type = s.ItemType, Quality = s.ItemQuality }).ToList();

		RsSidekickShopInfo sidekicks = client.SidekickClient.CurrentSidekickShopData;
		ActiveSidekick = sidekicks.PlayerSidekicks.FirstOrDefault(s => s.SidekickId == sidekicks.ActiveSidekickType);
		SidekickClientHandler.Sidekick friendSidekick = client.Sidekicks.CurrentFriendActive;
		ActiveFriendSidekick = friendSidekick != null && !friendSidekick.Sleeping ? sidekicks.FriendSidekicks[sidekicks.ActiveFriend] : null;

		// The offer is drawn before the request, which reports it.
		LastItemOfferResponse = client.Store != null ? client.Store.GetItemOfferTrade(LevelToLoad) : null;
		ItemOfferHandled = LastItemOfferResponse == null;

		bool answered = false;
		bool success = false;
		Action<bool, BeginGameRequestResponse> onResponse = (wasSuccessful, data) =>
		{
			answered = true;
			success = wasSuccessful;
		};
		BeginGameRequest.Instance.ResponseReceived += onResponse;
		BeginGameRequest.Instance.SetLevel(LevelToLoad);
		BeginGameRequest.Instance.SetSelectedSlots(slots.Select(s => s.Index).ToList());
		BeginGameRequest.Instance.Send();

		while (!answered)
		{
			yield return null;
		}
		BeginGameRequest.Instance.ResponseReceived -= onResponse;

		if (!success)
		{
			// A refused game is not loaded; too few coins for the chosen slots are told as every unaffordable trade.
			foreach (IGrouping<string, ShopClientData.SlotData> paid in slots.GroupBy(s => s.Currency))
			{
				int missing = paid.Sum(s => s.Price) - client.Currency.GetCurrencyAmount(paid.Key);
				if (BeginGameRequest.Instance.Error == (int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT && missing > 0)
				{
					client.LastMissingCurrencyAmount = missing;
					ClientErrorHandler.Instance.NotifyUnaffordableTrade(paid.First().ItemTrade);
					break;
				}
			}
			Galvomex.LoadSceneHelper.Instance.CancelLoad();
			yield break;
		}

		if (slots.Count > 0)
		{
			shop.DeactivateSlots();
		}
		if (ActiveFriendSidekick != null && OnlineRequestSwitch.UseOnlineRequest)
		{
			friendSidekick.StartCooldownAt(client.DataSync.CurrentTime + sidekicks.CooldownTime);
		}
		// once, also when an earlier begun game never loaded
		WorldMapDataLoader.OnPostLoad -= MainGame_OnPostLoad;
		WorldMapDataLoader.OnPostLoad += MainGame_OnPostLoad;
	}

	/// <summary>
	/// The game counts as started once GameMain has set up the avatar with the client's data.
	/// </summary>
	void MainGame_OnPostLoad()
	{
		WorldMapDataLoader.OnPostLoad -= MainGame_OnPostLoad;
		if (OnGameStarted != null)
		{
			OnGameStarted();
		}
	}

	void Currency_OnPurchase(CurrencyHandler.PurchaseInfo purchase)
	{
		if (purchase.Item == MoreMovesItem)
		{
			m_boughtMoves++;
		}
	}

	/// <summary>
	/// The callback and OnGameEnded get the soft currency the game earned; a failed send calls
	/// neither and can be repeated with TrySendDebriefDataAgain.
	/// </summary>
	public void SendDebriefData(MainGameDebriefData debrief, Action<int> softCurrencyEarned)
	{
		FinishGameRequestData data = new FinishGameRequestData();
		data.Level = debrief.Level;
		data.Ducks = debrief.DucksGained;
		data.Score = debrief.Score;
		data.Combos = debrief.Combos;

		int oldScore = GetStoredScore(debrief.Level);
		CurrentDebriefData = new DebriefData
		{
			Level = data.Level,
			Won = data.Won,
			Ducks = data.Ducks,
			Score = data.Score,
			OldScore = oldScore,
			NewHighscore = data.Won && data.Score > oldScore,
			BoughtMoves = m_boughtMoves
		};

		m_lastGameData = data;
		m_lastCallback = softCurrencyEarned;
		SendLastGame();
	}

	public void TrySendDebriefDataAgain()
	{
		if (m_lastGameData != null)
		{
			SendLastGame();
		}
	}

	void SendLastGame()
	{
		FinishGameRequestData data = m_lastGameData;
		// Offline the bonus is reckoned before the game is queued, as the server would.
		int offlineBonus = OnlineRequestSwitch.UseOnlineRequest ? 0 : data.GetBonus();

		Action<bool, FinishGameRequestResponse> onResponse = null;
		onResponse = (wasSuccessful, response) =>
		{
			FinishGameRequest.Instance.ResponseReceived -= onResponse;
			if (!wasSuccessful)
			{
				return;
			}

			int earned = offlineBonus;
			if (response != null)
			{
				int.TryParse(response.endGame.Text, out earned);
			}
			m_lastGameData = null;
			CurrentDebriefData.AmountOfSoftCurrency = earned;
			if (m_lastCallback != null)
			{
				m_lastCallback(earned);
			}
			if (OnGameEnded != null)
			{
				OnGameEnded(earned);
			}
		};
		FinishGameRequest.Instance.ResponseReceived += onResponse;
		FinishGameRequest.Instance.SetGameData(data);
		FinishGameRequest.Instance.Send();
	}

	int GetStoredScore(int level)
	{
		if (!OnlineRequestSwitch.UseOnlineRequest)
		{
			return GameData.Instance.GetLevelData(level).Score;
		}
		RsSaveGame savegame = ClientHandler.Instance.CurrentSavegame;
		RsSaveGame.LevelData levelData = savegame != null ? savegame.Levels.FirstOrDefault(l => l.LevelID == level) : null;
		return levelData != null ? levelData.Score : 0;
	}

	/// <summary>
	/// Buys the item offer made for this game; the callback tells whether it was bought.
	/// </summary>
	public void AcceptOffer(ResponseTrade offer, Action<bool> callback)
	{
		PMFRequestTextData data = new PMFRequestTextData();
		data.Text = offer.TradeId;

		if (OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<PMFRequestTextData, TradeRequestResponse>(AcceptOfferRequest, response =>
			{
				if (response.Success)
				{
					ClientHandler.Instance.Currency.NotifyPurchase(new CurrencyHandler.PurchaseInfo(offer.Amount, offer.Item, offer.Price, offer.Currency));
					ClientHandler.Instance.UpdateMessages(response.Data.getMessages);
				}
				else if (response.Error == (int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT)
				{
					ClientHandler.Instance.LastMissingCurrencyAmount = offer.Price - ClientHandler.Instance.Currency.GetCurrencyAmount(offer.Currency);
					ClientErrorHandler.Instance.NotifyUnaffordableTrade(offer);
				}
				callback(response.Success);
			}, data);
			request.Send();
		}
		else
		{
			OfflineDataCache.Instance.AddRequest(AcceptOfferRequest, data);
			new GameDataSync();
			ClientHandler.Instance.Currency.NotifyPurchase(new CurrencyHandler.PurchaseInfo(offer.Amount, offer.Item, offer.Price, offer.Currency));
			callback(true);
		}
	}
}
