/*
 * A sidekick tutorial that starts on shop load when hiring is free and level 5 is both the level
 * to load and the highest unlocked. One ShowState advances through event callbacks. First it locks
 * input to the shop button, then on shop open to the buy button. After a sidekick is owned it
 * solves the tutorial and hides the level start button. Once a sidekick is active it shows that
 * button again and finishes. Each callback unsubscribes itself once its condition is met.
 */
using System;
using Galvomex;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MetaSidekickTutorialHook : MetaTutorialBaseHook
{
	public MetaSidekickTutorialHook()
	{
	}

	protected override void OnPrepare(params object[] args)
	{
		this.StateManager.SetState(new MetaSidekickTutorialHook.ShowState(), this);
	}

	protected override bool CanApply()
	{
		// All three conditions must hold: a price of 0 and level 5 to load, with a highest
		// unlocked level of 6, gives false.
		return ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.HireTrade.Price == 0 && ClientHandler.Instance.MainGameClient.LevelToLoad == 5 && ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == 5;
	}

	protected override string GetTutorialKey()
	{
		return "Metagame_Sidekick_Tutorial";
	}

	public override MetaTutorialBaseHook.StartBehaviour GetStartBehaviour()
	{
		return MetaTutorialBaseHook.StartBehaviour.OnShopLoad;
	}

	private class ShowState : MetaTutorialStateManager.State
	{
		public ShowState()
		{
		}

		public override void Apply()
		{
			base.Apply();
			this.Basis.ShowTooltip("MenuTutorial/Tutorial/SidekickOpen_Tooltip");
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.LockInput(new GameObject[]
				{
					script.GetUIElement(TutorialUIHandler.UIElement.SidekickShopButton, true)
				});
				// The handler is subscribed inside the Get callback, so it is hooked only once the
				// script is available.
				script.OnUIEvent += new Action<TutorialUIHandler.UIEvent>(this.onUIEvent);
			});
		}

		private void onUIEvent(TutorialUIHandler.UIEvent obj)
		{
			// Other UI events are ignored, and the handler stays subscribed.
			if (obj != TutorialUIHandler.UIEvent.SidekickShopOpen)
			{
				return;
			}
			this.Basis.UnshowTooltip();
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.UnlockInput();
				script.LockInput(new GameObject[]
				{
					script.GetUIElement(TutorialUIHandler.UIElement.SidekickBuyButton, true)
				});
				// The handler unsubscribes so that reopening the shop does not repeat this step.
				script.OnUIEvent -= new Action<TutorialUIHandler.UIEvent>(this.onUIEvent);
				this.Basis.ShowTooltip("MenuTutorial/Tutorial/SidekickBuy_Tooltip");
				ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate += new SidekickClient.SidekicksUpdate(this.onNewSidekickUpdate);
			});
		}

		private void onNewSidekickUpdate(RsSidekickShopInfo data)
		{
			bool flag = false;
			// Any single owned sidekick is enough, and with none the handler waits for the next
			// update.
			foreach (SidekickClientHandler.Sidekick sidekick in SidekickClientHandler.Instance.List)
			{
				if (sidekick.Owned)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				return;
			}
			// The tutorial is solved at purchase, while Handler.Finished is called later, in
			// onChanged.
			this.Basis.Solve();
			this.Basis.UnshowTooltip();
			ClientHandler.Instance.SidekickClient.OnNewSidekickUpdate -= new SidekickClient.SidekicksUpdate(this.onNewSidekickUpdate);
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.UnlockInput();
				// The start button stays hidden until a sidekick becomes active.
				script.GetUIElement(TutorialUIHandler.UIElement.LevelStartButton, true).SetActive(false);
			});
			SidekickClientHandler.Instance.OnChanged += new Action(this.onChanged);
		}

		private void onChanged()
		{
			// Changes are ignored while no sidekick is active.
			if (SidekickClientHandler.Instance.CurrentActive == null)
			{
				return;
			}
			GameObject uIElement = TutorialUIHandler.Instance.Script.GetUIElement(TutorialUIHandler.UIElement.LevelStartButton, true);
			uIElement.SetActive(true);
			TutorialUIHandler.Instance.Script.LockInput(new GameObject[]
			{
				uIElement
			});
			SidekickClientHandler.Instance.OnChanged -= new Action(this.onChanged);
			this.Basis.UnshowTooltip();
			this.Handler.Finished(this.Basis);
		}
	}
}
