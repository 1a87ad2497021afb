/// <summary>
/// Level 2 skips its info box and starts at once, the first time only.
/// </summary>
public static class TutorialLevel2GameStart
{
	private const int Level = 2;

	public static bool ShouldApply(int levelId)
	{
		return levelId == Level && !HPTutorialFramework.Instance.IsSolved(WorldmapTutorialHook.Key);
	}
}
