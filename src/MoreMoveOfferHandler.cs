/*
 * Offers the player extra moves for currency when an enemy attack would kill the avatar.
 * ConsumeOffer, reached from the enemy's attack, switches to WaitForTabReleaseState, which freezes
 * logic time, locks input and selection and blocks enemy death. After the tap is released,
 * OfferTradeState shows a purchase popup once no menu popup or shop is open. Buying sets a global
 * stun of extra moves, while declining or a failed trade restarts the enemy attack after a delay.
 * FinishOfferHandlerState then restores time, input and selection, and the handler registers with
 * the update injector on construction.
 */
using System;
using UnityEngine;

public class MoreMoveOfferHandler : IUpdateInjection
{
	private const string PopupKey = "moreMove_offer";
	private bool m_consumed; 
	
	public bool Used
	{
		get; private set;
	}
	
	private ResponseTrade Trade
	{
		get; set;
	}
	
	/// <summary>
	/// Once m_consumed is set, no further offer is made. No offer is made while the avatar can
	/// dodge or the enemy's normal damage is below its HP; e.g. 20 HP against 25 damage triggers
	/// it.
	/// </summary>
	public bool ConsumeOffer()
	{
		if(m_consumed)
		{
			return false;
		}
		
		///not in game repeater/simulator
		if(GameRepeaterSimulator.Instance != null)
		{
			m_consumed = true;
			return false;
		}
		
		Avatar avatar = CombatHandler.Instance.Avatar;
		if(avatar.CanStillDodge())
		{
			return false;
		}
		///Need to do more damage then his health.
		if(avatar.GetNormalEnemyDamage(CombatHandler.Instance.Enemies.Current) < avatar.HitPoints )
		{
			return false;
		}
		
		m_stateHandler.CurrentState = new WaitForTabReleaseState();
		return true;
	}
	
	public void ShowPopup(Action<bool> result)
	{
		// Only the exact string HardCurrency selects the hard-currency tag; any other currency
		// uses the soft one.
		string priceFlag = Trade.Currency == "HardCurrency" ? ":hc:" : ":sc:";
		priceFlag += LocText.Instance.GetFormattedNumber(Trade.Price);
		
		UIPopup.OpenGeneric(
			UIPopup.PopupType.Decision,
			"popup/nomoremoves/header",
			LocText.Text("popup/nomoremoves/text", new string[]{CoreGameplay.Instance.ItemBalancing.MoreMoveNumberOfExtraMoves.ToString()}),
			LocText.Text("popup/nomoremoves/button", new string[]{priceFlag}), "Icon_Melon_Burst", null, 
			result);
	}
	
	public bool IsConsumed()
	{
		return m_consumed;
	}
	
	private readonly SimpleStateHandler<MoreMoveOfferHandler> m_stateHandler = 
		new SimpleStateHandler<MoreMoveOfferHandler>();
	
	public MoreMoveOfferHandler	()
	{
		CoreGameplay.Instance.InjectorHandler.Add(this);
		m_stateHandler.Info = this;
	}
	
	public void Start()
	{
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
	}

	/// <summary>
	/// Any completed selection lifts the enemy-death block set while the offer was open.
	/// </summary>
	private void SelectionFlushEvent (System.Collections.Generic.List<Block> selection)
	{
		CombatHandler.Instance.PreventEnemyDeath = false;
	}
	
	public void Update()
	{
		m_stateHandler.Update();
	}
	
	public void OnDestroy()
	{
		
	}
	
	public class WaitForTabReleaseState: SimpleStateHandler<MoreMoveOfferHandler>.State
	{
		public override void Apply()
		{
			base.Apply ();
			
			CombatHandler.Instance.PreventEnemyDeath = true;
			CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0f;
			CoreGameplay.Instance.Input.LockInput = true;
			CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

			// Without a held real tap, the offer state is entered at once.
			if(CoreGameplay.Instance.Input.IsRealTab)
				CoreGameplay.Instance.Input.OnTabReleased += onTabRelease;
			else
				onTabRelease();
		}
		
		private void onTabRelease()
		{
			// Unsubscribes first, so the handler runs once per tap release.
			CoreGameplay.Instance.Input.OnTabReleased -= onTabRelease;
			Handler.CurrentState = new OfferTradeState();
		}
	}
	
	public class OfferTradeState: SimpleStateHandler<MoreMoveOfferHandler>.State
	{
		bool m_started;
		public override void Update()
		{
			base.Update();
			
			if(m_started)
				return;
			
			// Rechecks each frame until neither UI is open, then starts the trade once per state
			// instance.
			if(AdditiveUI.IsUIOpen("MenuPopup") || AdditiveUI.IsUIOpen("MenuRealmoneyShop"))
				return;
			
			m_started = true; 
			makeTrade(ClientHandler.Instance.Store.MoreMovesTrade);
		}
		
		private void makeTrade( ResponseTrade trade )
		{
			// With no trade, the offer ends without a popup and m_consumed stays false, so a later
			// attack can offer again.
			if(trade == null)
			{
				Handler.CurrentState = new FinishOfferHandlerState();
				return;
			}
			Info.Trade = trade;
			Info.ShowPopup(popupResult);
		}
		
		private void popupResult( bool yes )
		{
			// Set before branching, so ConsumeOffer returns false from now on whatever the answer.
			Info.m_consumed = true;
			
			if(yes)
			{
				if(ClientHandler.Instance.Store.CanUserAfford(Info.Trade))
				{
					ClientHandler.Instance.Currency.Trade(
						"MoreMoves",
						(response) => 
					{
						if(ResponseTrade.WasSuccess(response))
						{
							// Each stun charge cancels one of the enemy's next attacks in
							// Enemy.StartAttack.
							CombatHandler.Instance.GlobalStunned = CoreGameplay.Instance.ItemBalancing.MoreMoveNumberOfExtraMoves;
							Info.Used = true;
							CombatHandler.Instance.UnlockInput();
						}
						else
						{
							CombatHandler.Instance.Enemies.Current.StartAttack(CoreGameplay.Instance.ItemBalancing.MoreMoveExtraTimeAfterPopup);
						}
						
						Handler.CurrentState = new FinishOfferHandlerState();
						}, "MoreMoves");
				}
				else
				{
					OpenMissingCurrencyShop(Info.Trade);
					// A fresh state waits for the shop to close and then shows the popup again.
					Handler.CurrentState = new OfferTradeState();
				}
			}
			else
			{
				CombatHandler.Instance.Enemies.Current.StartAttack(CoreGameplay.Instance.ItemBalancing.MoreMoveExtraTimeAfterPopup);
				Handler.CurrentState = new FinishOfferHandlerState();
			}
		}
		
		private void OpenMissingCurrencyShop(ResponseTrade trade)
		{
			ClientHandler.Instance.LastMissingCurrencyAmount = GetMissingCurrencyAmount(trade);
			UIRealmoneyShop.OpenForMissingCurrency();
		}

		private int GetMissingCurrencyAmount(ResponseTrade trade)
		{
			int price = trade.Price;
			int userHas = ClientHandler.Instance.Currency.GetCurrencyAmount(trade.Currency);

			// E.g. a price of 50 with 30 owned gives 20.
			return price - userHas;
		}
	}
	
	public class FinishOfferHandlerState: SimpleStateHandler<MoreMoveOfferHandler>.State
	{
		public override void Apply()
		{
			base.Apply();
			CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1f;
			CoreGameplay.Instance.Input.LockInput = false;
			CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
		}
	}
}
