/*
 * Situational tutorial hook that walks the player through calling a friend's sidekick in three
 * states. It applies only when the friend list tutorial is solved, the player has reached level 8,
 * the main menu is loaded, no friend sidekick is active, and at least one other friend owns a
 * sidekick. ShowState locks input to the shop button until the shop opens. ActivateState waits for
 * the friends panel to be announced. WaitToClose polls every update until that panel is missing or
 * inactive, then solves and finishes the tutorial.
 */
using System.Linq;
using UnityEngine;

public class FriendSidekickTutorialHook : MetaTutorialBaseHook, MetaTutorialBaseHook.ISituational
{
	protected override void OnPrepare(params object[] args)
	{
		StateManager.SetState(new ShowState(), this);
	}

	protected override bool CanApply()
	{
		if (!HPTutorialFramework.Instance.IsSolved("Metagame_Friendlist_Tutorial")) return false;
		if (ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel < 8) return false;
		if (!Galvomex.LoadSceneHelper.Instance.LoadedScenes.Contains("MenuMain")) return false;
		if (ClientHandler.Instance.Sidekicks.CurrentFriendActive != null) return false;

		var friends = ClientHandler.Instance.FriendsClient.Friends;
		foreach (var friend in friends)
		{
			// Skips the player's own entry, so the player's sidekick does not count as a friend's.
			if (friend.Self) continue;
			if (friend.GetSidekick() != null)
			{
				return true;
			}
		}
		return false;
	}

	protected override string GetTutorialKey()
	{
		return "Metagame_FriendSidekick_Tutorial";
	}

	public override StartBehaviour GetStartBehaviour()
	{
		return StartBehaviour.OnSceneLoad;
	}

	public void OnReplace() { }
	public int GetPriority() { return 0; }

	private class ShowState : MetaTutorialStateManager.State
	{
		public override void Apply()
		{
			base.Apply();
			TutorialUIHandler.Instance.Get((script) =>
			{
				script.LockInput(script.GetUIElement(TutorialUIHandler.UIElement.SidekickShopButton));
				script.OnUIEvent += onUIEvent;
			});
			Basis.ShowTooltip("MenuTutorial/Tutorial/FriendSidekickOpen_Tooltip");
		}

		private void onUIEvent(TutorialUIHandler.UIEvent obj)
		{
			if (obj != TutorialUIHandler.UIEvent.SidekickShopOpen) return;
			
			Basis.UnshowTooltip();
			TutorialUIHandler.Instance.Get((script) =>
			{
				script.UnlockInput();
				script.OnUIEvent -= onUIEvent;
				// Input stays locked, now on the friend sidekick call element, across the switch
				// to ActivateState, which unlocks it once the friends panel appears.
				script.LockInput(script.GetUIElement(TutorialUIHandler.UIElement.FriendSidekickCall));
			});
			Handler.SetState(new ActivateState(), Basis);
		}
	}

	private class ActivateState : MetaTutorialStateManager.State
	{
		public override void Apply()
		{
			base.Apply();
			Basis.ShowTooltip("MenuTutorial/Tutorial/FriendSidekickHelp_Tooltip");
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies += onUIEvent;
		}

		private void onUIEvent(TutorialUIHandler.UIElement arg1, GameObject arg2)
		{
			if (arg1 != TutorialUIHandler.UIElement.FriendsPanel) return;

			Basis.UnshowTooltip();
			TutorialUIHandler.Instance.Get((script) =>
			{
				script.UnlockInput();
				script.OnNewUIElementNotifies -= onUIEvent;
				Basis.ShowTooltip("MenuTutorial/Tutorial/FriendSidekickActivate_Tooltip");
				Handler.SetState(new WaitToClose(), Basis);
			});
		}
	}

	private class WaitToClose : MetaTutorialStateManager.State
	{
		public override void Update()
		{
			base.Update();

			// A null result is treated the same as a closed panel.
			GameObject friendsPanel = TutorialUIHandler.Instance.Script.GetUIElement(TutorialUIHandler.UIElement.FriendsPanel, false);
			if (friendsPanel == null || !friendsPanel.activeInHierarchy)
			{
				// Leaving this state before solving keeps the finish steps from repeating in a
				// later Update.
				Handler.SetState(new MetaTutorialStateManager.State(), Basis);
				Basis.UnshowTooltip();
				Basis.Solve();
				Handler.Finished(Basis);
			}
		}

		public override void Abort()
		{
			// Aborting runs the same cleanup as closing the panel, so the tutorial is still marked
			// solved and finished.
			base.Abort();
			Basis.UnshowTooltip();
			Basis.Solve();
			Handler.Finished(Basis);
		}
	}
}
