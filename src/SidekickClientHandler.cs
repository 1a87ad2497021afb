using System;
using System.Collections.Generic;
using System.Linq;
using Priberen.MobileFramework;
using UnityEngine;

/// <summary>
/// The sidekicks as the shop and the game show them: every shop sidekick with whether it is owned
/// and active, and the friends' sidekicks that can join a game. Hires, equips and wakes them up
/// through the server (queued while offline) and reports every change through OnChanged, also when
/// a friend's sidekick wakes up by itself.
/// </summary>
public class SidekickClientHandler : IUpdateInjection
{
	public const string BuySidekickRequest = "buySidekick";
	public const string ActivateSidekickRequest = "activateSidekick";
	public const string DeactivateSidekickRequest = "deactivateSidekick";
	public const string WakeUpFriendSidekickRequest = "wakeUpFriendSidekick";

	[Serializable]
	public class RarityData
	{
	}

	/// <summary>
	/// One sidekick; its state reads the shop data held at the moment.
	/// </summary>
	public class Sidekick
	{
		readonly RsSidekickShopInfo.Sidekick m_owned;
		readonly ShopSidekick m_shop;
		readonly UISidekickData.Sidekick m_display;

		public Sidekick(string id, RsSidekickShopInfo.Sidekick owned, ShopSidekick shop, bool active)
		{
			ID = id;
			m_owned = owned;
			m_shop = shop;
			Active = active;
			Type = Sidekicks.GetType(id);
			if (UISidekickData.Instance != null && UISidekickData.Instance.Sidekicks != null)
			{
				m_display = UISidekickData.Instance.Sidekicks.FirstOrDefault(d => d.GetServerType() == Type);
			}
		}

		public string ID { get; private set; }
		public Sidekicks.Type Type { get; private set; }
		public bool Active { get; private set; }
		public bool Owned { get { return m_owned != null; } }
		public int Level { get { return m_owned != null ? m_owned.Level : 0; } }
		public int Chance { get { return m_owned != null ? m_owned.Chance : (m_shop != null ? m_shop.Chance : 0); } }
		public string Name { get { return m_display != null ? m_display.Name : ID; } }
		public string SpriteName { get { return m_display != null ? m_display.Sprite : ID; } }
		public string BackgroundSpriteName { get { return m_display != null ? m_display.Background : string.Empty; } }

		public int BaseAttackValue
		{
			get
			{
				SidekickBalancingIO.SidekickData data;
				return Sidekicks.BalanceData.Data.Sidekicks.TryGetValue(ID, out data) ? data.BaseDamage : 0;
			}
		}

		/// <summary>
		/// A friend's sidekick sleeps after it joined a game, until the server time in Cooldown.
		/// </summary>
		public bool Sleeping
		{
			get { return m_owned != null && ClientHandler.Instance.DataSync.GetSecondsLeft(m_owned.Cooldown) > 0; }
		}

		/// <summary>
		/// How much of the sleep has passed, 0 to 1.
		/// </summary>
		public float CooldownProgress
		{
			get
			{
				int duration = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.CooldownTime;
				if (!Sleeping || duration <= 0)
				{
					return 1f;
				}
				return Mathf.Clamp01(1f - (float)ClientHandler.Instance.DataSync.GetSecondsLeft(m_owned.Cooldown) / duration);
			}
		}

		/// <summary>
		/// The sidekick sleeps until the given server time.
		/// </summary>
		public void StartCooldownAt(int timestamp)
		{
			m_owned.Cooldown = timestamp;
		}
	}

	public static SidekickClientHandler Instance { get; private set; }

	public event Action OnChanged;

	bool m_friendSleeping;

	public static SidekickClientHandler Create(UpdateInjectorHandler updateInjector)
	{
		Instance = new SidekickClientHandler();
		updateInjector.Add(Instance);
		return Instance;
	}

	RsSidekickShopInfo Shop
	{
		get { return ClientHandler.Instance.SidekickClient.CurrentSidekickShopData; }
	}

	public IEnumerable<Sidekick> List
	{
		get
		{
			RsSidekickShopInfo shop = Shop;
			List<Sidekick> list = new List<Sidekick>();
			foreach (ShopSidekick shopSidekick in shop.ShopSidekicks)
			{
				list.Add(Create(shop, shopSidekick.SidekickId, shopSidekick));
			}
			foreach (RsSidekickShopInfo.Sidekick owned in shop.PlayerSidekicks)
			{
				if (shop.GetShopSidekick(owned.SidekickId) == null)
				{
					list.Add(Create(shop, owned.SidekickId, null));
				}
			}
			return list;
		}
	}

	Sidekick Create(RsSidekickShopInfo shop, string id, ShopSidekick shopSidekick)
	{
		RsSidekickShopInfo.Sidekick owned = shop.PlayerSidekicks.FirstOrDefault(s => s.SidekickId == id);
		return new Sidekick(id, owned, shopSidekick, owned != null && shop.ActiveSidekickType == id);
	}

	public Sidekick CurrentActive
	{
		get { return List.FirstOrDefault(s => s.Active); }
	}

	/// <summary>
	/// The sidekick of the friend that lends one, or null.
	/// </summary>
	public Sidekick CurrentFriendActive
	{
		get { return Shop.ActiveFriend != 0 ? GetSidekickOfUser(Shop.ActiveFriend) : null; }
	}

	public Sidekick GetSidekick(string id)
	{
		return List.FirstOrDefault(s => s.ID == id);
	}

	public Sidekick GetSidekickOfUser(long userId)
	{
		RsSidekickShopInfo.Sidekick sidekick;
		if (!Shop.FriendSidekicks.TryGetValue(userId, out sidekick) || sidekick == null)
		{
			return null;
		}
		return new Sidekick(sidekick.SidekickId, sidekick, Shop.GetShopSidekick(sidekick.SidekickId), true);
	}

	/// <summary>
	/// Hires a sidekick drawn from those that can be hired: free while a level-up reward is
	/// pending, else for the hire price. The callback gets the new sidekick, or null.
	/// </summary>
	public void BuySidekick(Action<Sidekick> callback)
	{
		RsSidekickShopInfo shop = Shop;
		string id = shop._getRandomQualifiedSidekick();
		if (id == null)
		{
			callback(null);
			return;
		}

		bool isFree = MessageInbox.Instance.GetMessages(MessageInbox.MessageType.LevelUp).Any(m => !m.IsHandled);
		BuySidekickRequestData data = new BuySidekickRequestData(id, isFree);

		if (OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<BuySidekickRequestData, BuySidekickResponse>(BuySidekickRequest, response =>
			{
				if (!response.Success)
				{
					NotifyIfUnaffordable(response.Error, shop.HireTrade);
					callback(null);
					return;
				}
				ClientHandler.Instance.SidekickClient.UpdateFromResponse(response.Data);
				callback(GetSidekick(response.Data.boughtSidekick.SidekickId));
			}, data);
			request.Send();
		}
		else
		{
			if (!isFree && !ClientHandler.Instance.Currency.IsAffordable(shop.HireTrade))
			{
				NotifyIfUnaffordable((int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT, shop.HireTrade);
				callback(null);
				return;
			}
			QueueOffline(BuySidekickRequest, data);
			callback(GetSidekick(id));
		}
	}

	/// <summary>
	/// Equips an owned sidekick for the next games.
	/// </summary>
	public void Activate(string id, Action<bool> callback = null)
	{
		Send(ActivateSidekickRequest, new PMFRequestTextData { Text = id }, callback);
	}

	public void Deactivate(Action<bool> callback = null)
	{
		Send(DeactivateSidekickRequest, null, callback);
	}

	/// <summary>
	/// Marks a sidekick won on the world map (the server granted it with the level) as owned.
	/// </summary>
	public void Unlock(string id)
	{
		RsSidekickShopInfo shop = Shop;
		if (!shop.IsOwned(id) && OnlineRequestSwitch.UseOnlineRequest)
		{
			RsSidekickShopInfo.Sidekick sidekick = new RsSidekickShopInfo.Sidekick();
			sidekick.SidekickId = id;
			sidekick.Level = 1;
			ShopSidekick shopSidekick = shop.GetShopSidekick(id);
			sidekick.Chance = shopSidekick != null ? shopSidekick.Chance : 0;
			shop.UnlockSidekick(sidekick);
		}
		ClientHandler.Instance.SidekickClient.RefreshData();
	}

	/// <summary>
	/// Pays the wake-up price so the sleeping friend's sidekick can join the next game.
	/// </summary>
	public void WakeUpCurrentFriendSidekick()
	{
		Sidekick friendSidekick = CurrentFriendActive;
		if (friendSidekick == null || !friendSidekick.Sleeping)
		{
			return;
		}

		ResponseTrade trade = Shop.WakeupTrade;
		if (OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<PMFNetRequestData, FriendSidekickResponse>(WakeUpFriendSidekickRequest, response =>
			{
				if (!response.Success)
				{
					NotifyIfUnaffordable(response.Error, trade);
					return;
				}
				ClientHandler.Instance.UpdateConnections(response.Data.pmf_get_accounts, response.Data.getRelationships, response.Data.accountFriends);
				ClientHandler.Instance.SidekickClient.UpdateFromResponse(response.Data);
			}, null);
			request.Send();
		}
		else if (ClientHandler.Instance.Currency.IsAffordable(trade))
		{
			QueueOffline(WakeUpFriendSidekickRequest, null);
		}
		else
		{
			NotifyIfUnaffordable((int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT, trade);
		}
	}

	void Send(string action, PMFNetRequestData data, Action<bool> callback)
	{
		if (OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<PMFNetRequestData, SidekickShopSyncResponse>(action, response =>
			{
				if (response.Success)
				{
					ClientHandler.Instance.SidekickClient.UpdateFromResponse(response.Data);
				}
				if (callback != null)
				{
					callback(response.Success);
				}
			}, data);
			request.Send();
		}
		else
		{
			QueueOffline(action, data);
			if (callback != null)
			{
				callback(true);
			}
		}
	}

	/// <summary>
	/// OfflineDataObjectChanges applies the queued request to the data held at once.
	/// </summary>
	void QueueOffline(string action, PMFNetRequestData data)
	{
		OfflineDataCache.Instance.AddRequest(action, data);
		new GameDataSync();
		ClientHandler.Instance.SidekickClient.RefreshData();
	}

	void NotifyIfUnaffordable(int error, ResponseTrade trade)
	{
		if (error != (int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT)
		{
			return;
		}
		ClientHandler.Instance.LastMissingCurrencyAmount = trade.Price - ClientHandler.Instance.Currency.GetCurrencyAmount(trade.Currency);
		ClientErrorHandler.Instance.NotifyUnaffordableTrade(trade);
	}

	void SidekickClient_OnNewSidekickUpdate(RsSidekickShopInfo data)
	{
		NotifyChanged();
	}

	void NotifyChanged()
	{
		if (OnChanged != null)
		{
			OnChanged();
		}
	}

	public void Start()
	{
		ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate += SidekickClient_OnNewSidekickUpdate;
	}

	/// <summary>
	/// Watches the friend's sidekick: when its sleep ends, listeners hear it.
	/// </summary>
	public void Update()
	{
		Sidekick friendSidekick = CurrentFriendActive;
		bool sleeping = friendSidekick != null && friendSidekick.Sleeping;
		if (sleeping != m_friendSleeping)
		{
			m_friendSleeping = sleeping;
			NotifyChanged();
		}
	}

	public void OnDestroy()
	{
		ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate -= SidekickClient_OnNewSidekickUpdate;
	}
}
