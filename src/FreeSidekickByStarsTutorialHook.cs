/*
 * Tutorial hook that points the player at the sidekick shop button once the highest unlocked level
 * is exactly 6 and the main menu scene is loaded. Preparing installs a single state that shows a
 * tooltip and locks input to that button. Opening the shop removes the tooltip, unsubscribes,
 * unlocks input, and marks the tutorial solved and finished.
 */
using UnityEngine;

public class FreeSidekickByStarsTutorialHook : MetaTutorialBaseHook
{
	public string TutorialKey { get { return GetTutorialKey(); } }

	const int LevelToTrigger = 6;
	
	protected override void OnPrepare(params object[] args)
	{
		StateManager.SetState(new ShowState(), this);
	}

	protected override bool CanApply()
	{
		// Uses equality rather than a lower bound, so the hook can trigger only while level 6 is
		// the highest unlocked level.
		return ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == LevelToTrigger &&
			Galvomex.LoadSceneHelper.Instance.LoadedScenes.Contains("MenuMain");
	}

	protected override string GetTutorialKey()
	{
		return "Free_Sidekick_Tutorial";
	}

	public override StartBehaviour GetStartBehaviour()
	{
		return StartBehaviour.OnSceneLoad;
	}

	private class ShowState : MetaTutorialStateManager.State
	{
		public override void Apply()
		{
			base.Apply();
			Basis.ShowTooltip("MenuTutorial/Tutorial/FreeSidekick_Tooltip");
			TutorialUIHandler.Instance.Get((script) =>
			{
				script.LockInput(script.GetUIElement(TutorialUIHandler.UIElement.SidekickShopButton));
				script.OnUIEvent += onUIEvent;
			});
		}

		private void onUIEvent(TutorialUIHandler.UIEvent obj)
		{
			if (obj != TutorialUIHandler.UIEvent.SidekickShopOpen) return;
			
			Basis.UnshowTooltip();
			TutorialUIHandler.Instance.Get((script) =>
			{
				script.OnUIEvent -= onUIEvent;
				script.UnlockInput();
			});
			Basis.Solve();
			Handler.Finished(Basis);
		}
	}
}
