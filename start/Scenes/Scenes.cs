// Every scene and prefab the game loads by name, registered with the engine stand-in.
public static class Scenes
{
	/// <summary>The scene the game starts with.</summary>
	public const string First = "MenuWelcome";
	/// <summary>The scene an Android device starts with: the OBB download, then First.</summary>
	public const string Obb = "AndroidObb";
	/// <summary>The build that plays from its offline cache and syncs it (OnlineRequestSwitch off), --offline-cache.</summary>
	public static bool OfflineCache;

	public static void RegisterAll()
	{
		MenuScenes.Register();
		GameMainScenes.Register();
	}
}
