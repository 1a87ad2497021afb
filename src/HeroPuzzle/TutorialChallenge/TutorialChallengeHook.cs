using Galvomex;
using UnityEngine;

namespace HeroPuzzle.TutorialChallenge
{
	/// <summary>
	/// The tutorial of the daily challenge: from level 8 on, a tooltip on the world map explains the
	/// challenge; closing it solves the tutorial. Until it is solved, no challenge progress is
	/// reported.
	/// </summary>
	public class TutorialChallengeHook : MetaTutorialBaseHook, MetaTutorialBaseHook.ISituational
	{
		public string TutorialKey
		{
			get { return "Metagame_Challenge_Tutorial"; }
		}

		protected override void OnPrepare(params object[] args)
		{
			TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
			{
				StateManager.SetState(new ExplainState(), this);
			});
		}

		protected override bool CanApply()
		{
			return ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel >= 8 && LoadSceneHelper.Instance.LoadedScenes.Contains(HP.Scenes.WorldMap);
		}

		protected override string GetTutorialKey()
		{
			return TutorialKey;
		}

		public override StartBehaviour GetStartBehaviour()
		{
			return StartBehaviour.OnSceneLoad;
		}

		public void OnReplace()
		{
		}

		public int GetPriority()
		{
			return 0;
		}

		private class ExplainState : MetaTutorialStateManager.State
		{
			/// <summary>
			/// Starts at 1 so that the first mouse release closes the tooltip. A press in the same
			/// frame as Apply adds one, so the release of that press does not close it.
			/// </summary>
			private int m_clicks = 1;

			public override void Apply()
			{
				base.Apply();
				this.Basis.ShowTooltip("MenuTutorial/Tutorial/Challenge_Tooltip");
				// An empty array blocks all input; the tooltip is closed by any click.
				TutorialUIHandler.Instance.Script.LockInput(new GameObject[0]);
				if (Input.GetMouseButtonDown(0))
				{
					this.m_clicks++;
				}
			}

			public override void Update()
			{
				base.Update();
				if (Input.GetMouseButtonUp(0))
				{
					this.m_clicks--;
					if (this.m_clicks > 0)
					{
						return;
					}
					TutorialUIHandler.Instance.Script.UnlockInput();
					this.Basis.UnshowTooltip();
					this.Handler.SetState(new MetaTutorialStateManager.State(), this.Basis);
					this.Basis.Solve();
					this.Handler.Finished(this.Basis);
				}
			}

			public override void Abort()
			{
				base.Abort();
				TutorialUIHandler.Instance.Script.UnlockInput();
				this.Basis.UnshowTooltip();
			}
		}
	}
}
