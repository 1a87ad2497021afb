/// <summary>
/// The world map's first step after the gameplay tutorial: level 2 is tapped and starts at once.
/// </summary>
public static class WorldmapTutorialHook
{
	public const string Key = "Worldmap_Level2_Tutorial";

	public static void Solve()
	{
		HPTutorialFramework.Instance.Solve(Key);
	}
}
