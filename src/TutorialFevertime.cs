/*
 * Teaches fever time on level 3 the first time that level is the highest unlocked. Preparation
 * lowers the combo cap, and Init waits for play to begin before entering DrainWaterState. That
 * state holds the water and stops fever from finishing while tooltips guide the player. After the
 * first flush during fever that removes blocks, draining resumes and fever may end five seconds
 * later. When fever ends, the tooltip is removed and the combo cap is raised to 10000.
 */
using UnityEngine;

public class TutorialFevertime : TutorialBaseHook
{
	public const int IntroductionLevel = 3;

	private class DrainWaterState : State
	{
		private TutorialHighlightOnlyChain m_highlight;

		public override void Apply(TutorialBaseHook handler)
		{
			base.Apply(handler);
			// Both flags keep fever from running out before the player has made a flush.
			GameStateHandler.Instance.FeverTime.StopDrainingOfWater = true;
			GameStateHandler.Instance.FeverTime.DontFinishFever = true;
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FevertimeStart_Tooltip") as GameObject);
			});
			GameStateHandler.Instance.Events.FeverTimeStarted += onFeverTimeStarted;
			GameStateHandler.Instance.Events.FeverTimeEnded += onFeverTimeEnded;
		}

		private void onFeverTimeStarted()
		{
			// Unsubscribes at once, so the tooltip swap happens only for the first fever start.
			GameStateHandler.Instance.Events.FeverTimeStarted -= onFeverTimeStarted;
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.UnShow();
			});
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.Show(Resources.Load("GameMain/Tutorial/Tooltips/Fevertime_Tooltip") as GameObject);
			});
			// Flushes are watched only from fever start on, so earlier flushes don't advance the
			// tutorial.
			CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += onSelectionFlushEvent;
		}

		private void onSelectionFlushEvent(System.Collections.Generic.List<Block> selection)
		{
			// Only flushes that actually removed blocks count.
			if (CoreGameplay.Instance.Logic.BlockSelection.CurrentFlushInformation.BlocksFlushed)
			{
				CoreGameplay.Instance.Logic.Events.SelectionFlushEvent -= onSelectionFlushEvent;
				GameStateHandler.Instance.FeverTime.StopDrainingOfWater = false;
				// Draining resumes at once, but fever can finish only after the 5 second wait.
				base.Handler.CurrentState = new WaitState(5f, delegate
				{
					GameStateHandler.Instance.FeverTime.DontFinishFever = false;
				});
			}
		}

		private void onFeverTimeEnded()
		{
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				script.UnShow();
			});
			ComboBlockHandler.Instance.Get(delegate(ComboBlockHandler s)
			{
				// Lifts the lowered cap that Preparation set, once fever is over.
				s.MaxComboNumber = 10000;
			});
		}
	}

	public override void Preparation()
	{
		base.Preparation();
		ComboBlockHandler.Instance.Get(delegate(ComboBlockHandler s)
		{
			// Uses the second entry of SpawnAfterComboNumber as the cap during the tutorial.
			s.MaxComboNumber = CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber[1];
		});
	}

	public override void Init()
	{
		base.Init();
		CurrentState = new WaitToBeginState(delegate
		{
			CurrentState = new DrainWaterState();
		});
	}

	public override bool IsApplyable()
	{
		if (CoreGameplay.Instance.LevelDataProvider.LevelIndex == 3)
		{
			// Requiring the highest unlocked level to be 3 as well keeps a replay of level 3 from
			// starting the tutorial again.
			return ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == 3;
		}
		return false;
	}
}
