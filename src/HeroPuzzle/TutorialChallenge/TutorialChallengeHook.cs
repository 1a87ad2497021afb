using Galvomex;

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
				StateManager.SetState(new FriendlistTutorialHook.ExplainState("MenuTutorial/Tutorial/Challenge_Tooltip"), this);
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
	}
}
