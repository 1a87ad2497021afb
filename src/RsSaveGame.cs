/*
 * Serializable save-game response holding per-level results, the highest level reached, the duck
 * requirement per area unlock and the logic to unlock the next area. UnlockNextArea either sends
 * an online request or, when online requests are switched off, checks and charges locally. Both
 * paths report the outcome through the callback. An unaffordable trade records the missing amount
 * and notifies the error handler.
 */
using Galvomex;
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RsSaveGame : PMFNetResponseData
{
	[Serializable]
	public class LevelData
	{
		public int LevelID = 1;
		public int Ducks;
		public int Score;
		/// <summary>
		/// A level counts as won once it holds at least one duck; the default of 0 ducks means not
		/// won.
		/// </summary>
		public bool IsWon {
			get{ return Ducks > 0;}
		}
	}

	public const int LevelsPerArea = 20;

	public RsSaveGame() { }

	public int HighestLevel = 1;

	/// <summary>
	/// In online mode the server's HighestLevel is used; otherwise the value comes from the local
	/// game data.
	/// </summary>
	public int HighestUnlockedLevel{ get{return OnlineRequestSwitch.UseOnlineRequest ? HighestLevel : GameData.Instance.HighestLevel;}}


	public LevelData[] Levels = { new LevelData() };

	public const string UnlockAreaReques = "unlockArea";

	public Dictionary<int, int> AreaUnlocks = new Dictionary<int, int>();
	/// <summary>
	/// A level without an entry in AreaUnlocks needs 0 ducks.
	/// </summary>
	public int DucksToUnlock(int level)
	{
		if (!AreaUnlocks.ContainsKey(level))
			return 0;
		return AreaUnlocks[level];
	}

	public ResponseTrade UnlockTrade = new ResponseTrade();
	public void UnlockNextArea( Action<bool> successCallback)
	{
		if(OnlineRequestSwitch.UseOnlineRequest)
		{
			var request = new PMFNetRequest<PMFNetRequestData, UnlockAreaResponse>(
				UnlockAreaReques,
				(response) =>
			{
				// The unaffordable notice is sent before the success check, and such a response
				// still ends with the callback receiving false.
				if(response.Error == (int)NetErrors.TradeUnaffordable)
				{
					NotifyUnaffordableTrade(UnlockTrade);
				}
				if(!response.Success)
				{
					successCallback.Invoke(false);
					return;
				}

				// On success the unlock is reported as a purchase, the returned progress and
				// messages are handed to ClientHandler, and only then is the callback given true.
				CurrencyHandler.PurchaseInfo info = new CurrencyHandler.PurchaseInfo(1, "UnlockArea", UnlockTrade.Price, UnlockTrade.Currency);

				ClientHandler.Instance.Currency.NotifyPurchase(info);
				ClientHandler.Instance.UpdateGameProgress(response.Data.loadGame);
				ClientHandler.Instance.UpdateMessages(response.Data.getMessages);
				successCallback.Invoke(true);
			});
			request.Send();
		}
		else
		{
			UnlockNextAreaOffline(successCallback);
		}

	}

	private void UnlockNextAreaOffline( Action<bool> successCallback)
	{
		int playerLevel = GameData.Instance.HighestLevel;
		LevelData currLevelData = GameData.Instance.GetLevelData(playerLevel);
		// The offline unlock proceeds only when the highest level has ducks and the next level's
		// requirement exceeds the current Experience. Otherwise the callback receives false and
		// nothing is charged.
		if(currLevelData.Ducks > 0 && GameBalancing.Instance.GetUnlockRequirement(playerLevel+1) > GameData.Instance.Experience)
		{
			bool affordable = ClientHandler.Instance.Currency.IsAffordable(UnlockTrade);
			if(affordable)
			{
				// The request is queued for a later sync before the purchase is reported.
				OfflineDataCache.Instance.AddRequest(UnlockAreaReques,null, false);
				new GameDataSync();

				CurrencyHandler.PurchaseInfo info = new CurrencyHandler.PurchaseInfo(1, "UnlockArea", UnlockTrade.Price, UnlockTrade.Currency);
				ClientHandler.Instance.Currency.NotifyPurchase(info);
				successCallback.Invoke(true);
				return;
			}
			NotifyUnaffordableTrade(UnlockTrade);
		}

		successCallback.Invoke(false);
	}

	private void NotifyUnaffordableTrade(ResponseTrade trade)
	{
		if(trade != null)
		{
			// The missing amount is price minus balance: a price of 50 with 30 held gives 20.
			ClientHandler.Instance.LastMissingCurrencyAmount = GetMissingCurrencyAmount(trade);
		}
		ClientErrorHandler.Instance.NotifyUnaffordableTrade(trade);
	}

	private int GetMissingCurrencyAmount(ResponseTrade trade)
	{
		int costs = trade.Price;
		int missingSC = ClientHandler.Instance.Currency.GetCurrencyAmount(trade.Currency);
		return costs - missingSC;
	}
	
	
	/// <summary>
	/// With 20 levels per area, a highest level of 1 to 20 gives 0, 21 gives 1 and 41 gives 2.
	/// </summary>
	public int	NumberOfUnlockedAreas { get { return (HighestUnlockedLevel-1) / LevelsPerArea; } }

}
