/// <summary>
/// One access point to the main game's event groups; null while no main game runs.
/// </summary>
public static class MainGameFacade
{
	public static class Events
	{
		public static CombatEvents Combat { get { return CombatHandler.Instance == null ? null : CombatHandler.Instance.Events; } }
		public static ScoreEvents Score { get { return ScoreHandler.Instance == null ? null : ScoreHandler.Instance.Events; } }
	}
}
