namespace HeroPuzzle.TutorialChallenge
{
	/// <summary>
	/// The tutorial of the daily challenge. Until it is solved (from level 8 on), no challenge
	/// progress is reported.
	/// </summary>
	public class TutorialChallengeHook
	{
		public string TutorialKey
		{
			get { return "Metagame_Challenge_Tutorial"; }
		}
	}
}
