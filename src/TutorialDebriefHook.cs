/*
 * Shows the debrief tooltip on the first level. Once the grid is ready and the UI handler delivers
 * its script, the hook waits for the world-map debrief button to be announced. After the button
 * has been active for a few updates, it shows the tooltip, limits input to that button and moves
 * to a final state that does nothing.
 */
using UnityEngine;

public class TutorialDebriefHook : TutorialBaseHook
{
	private class WaitForDebriefState : State
	{
		private GameObject m_worldmapButton;

		/// <summary>
		/// Counts updates in which the button is active; starting at 5, the tooltip appears on the
		/// fifth such update, whether or not those updates are consecutive.
		/// </summary>
		private int m_loopWaiting = 5;

		public override void Apply(TutorialBaseHook handler)
		{
			base.Apply(handler);
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies += OnNewUIElementNotifies;
		}

		private void OnNewUIElementNotifies(TutorialUIHandler.UIElement element, GameObject gameObject)
		{
			if (element == TutorialUIHandler.UIElement.WorldMapDebriefButton)
			{
				// Unsubscribes on the first match, so later notifications don't replace the stored
				// button.
				TutorialUIHandler.Instance.Script.OnNewUIElementNotifies -= OnNewUIElementNotifies;
				m_worldmapButton = gameObject;
			}
		}

		public override void Update(TutorialBaseHook handler)
		{
			base.Update(handler);
			// Unity's null comparison also treats a destroyed button as missing.
			if (!(m_worldmapButton == null) && m_worldmapButton.activeInHierarchy)
			{
				m_loopWaiting--;
				if (m_loopWaiting <= 0)
				{
					GameObject original = Resources.Load("GameMain/Tutorial/Tooltips/Debrief_Tooltip") as GameObject;
					TutorialUIHandler.Instance.Script.Show(original);
					TutorialUIHandler.Instance.Script.LockInput(new GameObject[1]
					{
						m_worldmapButton
					});
					// Leaving this state stops its Update, so the tooltip and the input lock
					// happen once.
					Handler.CurrentState = new DebriefState();
				}
			}
		}
	}

	private class DebriefState : State
	{
		private TutorialHighlightOnlyChain m_highlight;

		public override void Apply(TutorialBaseHook handler)
		{
			base.Apply(handler);
		}
	}

	public override void Preparation()
	{
		base.Preparation();
	}

	public override void Init()
	{
		base.Init();
		TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
		{
			// The waiting state is installed only once the UI handler's script is available.
			CurrentState = new WaitForDebriefState();
		});
	}

	public override bool IsApplyable()
	{
		// Depends only on the level index, not on the player's progress.
		return CoreGameplay.Instance.LevelDataProvider.LevelIndex == 1;
	}
}
