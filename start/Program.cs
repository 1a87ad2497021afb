// The start: plays the engine's part. It registers the scenes and prefabs the game loads by name,
// points the client at the server of its settings (or --server URL), loads the first scene, runs
// frames and reads a player's commands from standard input (see Commands) until quit or end of input.
// The device's storage (persistentDataPath) is the folder PersistentData beside the program, or --data DIR.
// --debug runs it as a debug build (the cheat buttons and HP labels), --offline-cache as the build that
// plays from its offline cache; a device with an expansion-file
// folder (Android/obb in its storage) is an Android one and starts with the OBB download step.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		EngineHost.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		for(int i = 0; i + 1 < args.Length; i++)
			if(args[i] == "--server")
				Priberen.MobileFramework.PMF.ServerAddress = args[i + 1];
			else if(args[i] == "--data")
				EngineHost.PersistentDataPath = args[i + 1];
		CheatHandler.ActiveDebug = Array.IndexOf(args, "--debug") >= 0;
		Scenes.OfflineCache = Array.IndexOf(args, "--offline-cache") >= 0;
		Boot();
		string line;
		while((line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
		{
		}
		return 0;
	}

	/// <summary>What the host does before the player's first command: the scenes, then the first one.</summary>
	public static void Boot()
	{
		Scenes.RegisterAll();
		Application.LoadLevel(Directory.Exists(GooglePlayDownloader.GetExpansionFilePath()) ? Scenes.Obb : Scenes.First);
		EngineHost.RunFrames(1);
	}
}
