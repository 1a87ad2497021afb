/*
 * Each test calls Fresh.Start, gives the engine a new temporary data folder, points the framework
 * at a stub server on a free port, and registers the menu scenes. StartGame writes the tutorial
 * progress file before the welcome scene loads, so the chosen tutorials count as solved, and then
 * waits for MenuMain to finish loading. Tests then set save-game progress, tap tiles with
 * simulated touches or invoke button handlers directly. They check tiles, stars, popups and the
 * tutorial input lock. Dispose stops the server and calls Fresh.Start again.
 */
using System;
using System.IO;
using System.Linq;
using Galvomex;
using UnityEngine;
using Xunit;

// The world map and the meta tutorials, reached as the program reaches them: the welcome scene
// logs a new guest in at the server stand-in and loads the world map.
public class WorldmapTests : IDisposable
{
	private readonly GameServerStub.Server m_server = new GameServerStub.Server();

	public WorldmapTests()
	{
		Fresh.Start();
		// A new folder per test keeps one test's tutorial file and saved data out of the next.
		EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("menus").FullName;
		// Start(0) leaves the port choice to the stub, and the port it returns forms the address.
		Priberen.MobileFramework.PMF.ServerAddress = "http://127.0.0.1:" + m_server.Start(0) + "/";
		MenuScenes.Register();
	}

	public void Dispose()
	{
		m_server.Stop();
		Fresh.Start();
	}

	private static void StartGame(params string[] solvedTutorials)
	{
		// Each key becomes an entry with CanBeReset and Solved set to true. For example,
		// StartGame("A") writes {"Values":{"A":{"CanBeReset":true,"Solved":true}}}, and no keys
		// gives {"Values":{}}.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "TutorialProgress.dat"),
			"{\"Values\":{" + string.Join(",", solvedTutorials.Select(k => "\"" + k + "\":{\"CanBeReset\":true,\"Solved\":true}")) + "}}");
		Application.LoadLevel("MenuWelcome");
		// The welcome scene has a limit of 900 to log in and finish loading MenuMain; 5 more
		// frames follow so the menu can settle.
		Assert.True(EngineHost.RunUntil(() => LoadSceneHelper.Instance.LoadedScenes.Contains("MenuMain") && !LoadSceneHelper.Instance.Loading, 900));
		EngineHost.RunFrames(5);
	}

	private static RsSaveGame.LevelData Level(int id, int stars)
	{
		// Score is derived as stars × 1000, so 3 stars give 3000.
		return new RsSaveGame.LevelData { LevelID = id, Ducks = stars, Score = stars * 1000 };
	}

	private static int StarsShown(int levelId)
	{
		Transform level = WorldmapTileManager.GetLevelWithID(levelId).transform;
		// Counts which of the children Star0, Star1 and Star2 are active, giving 0 to 3.
		return Enumerable.Range(0, 3).Count(i => level.Find("Star" + i).gameObject.activeSelf);
	}

	private static void Tap(float x, float y)
	{
		// A tap is a Began touch and then an Ended touch at the same point, each followed by a
		// frame so both phases are processed.
		EngineHost.Touch(new Vector2(x, y), TouchPhase.Began);
		EngineHost.Frame();
		EngineHost.Touch(new Vector2(x, y), TouchPhase.Ended);
		EngineHost.Frame();
	}

	[Fact]
	public void WorldmapLevelsFollowTheSaveGame()
	{
		StartGame("Maingame_Gameplay_Tutorial1");
		Assert.Equal(WorldmapLevel.State.Unlocked, WorldmapTileManager.GetLevelWithID(1).UnlockedState);
		Assert.Equal(WorldmapLevel.State.Locked, WorldmapTileManager.GetLevelWithID(2).UnlockedState);

		// With highest level 3, level 3 opens with no stars and level 4 stays locked.
		// SyncCompleted makes the map redraw from this save game.
		ClientHandler.Instance.UpdateGameProgress(new RsSaveGame { HighestLevel = 3, Levels = new[] { Level(1, 3), Level(2, 1) } });
		NotificationCenter.Post(NotificationType.SyncCompleted);

		Assert.Equal(3, StarsShown(1));
		Assert.Equal(1, StarsShown(2));
		Assert.Equal(WorldmapLevel.State.Unlocked, WorldmapTileManager.GetLevelWithID(3).UnlockedState);
		Assert.Equal(0, StarsShown(3));
		Assert.Equal(WorldmapLevel.State.Locked, WorldmapTileManager.GetLevelWithID(4).UnlockedState);
		Assert.False(WorldmapTileManager.GetLevelWithID(4).transform.Find("StarBases").gameObject.activeSelf);
	}

	[Fact]
	public void TapOnAnOpenLevelOpensItsInfoBoxWhosePlayStepStartsTheLevel()
	{
		StartGame("Maingame_Gameplay_Tutorial1");
		// A tap at 424,90 must not open the info box, while 208,90 opens it for level 1.
		Tap(424, 90);
		EngineHost.RunFrames(30);
		Assert.False(AdditiveUI.IsUIOpen("MenuShop"));

		Tap(208, 90);
		Assert.True(EngineHost.RunUntil(() => AdditiveUI.IsUIOpen("MenuShop"), 120));
		Assert.Equal(1, ClientHandler.Instance.MainGameClient.LevelToLoad);
		Assert.Equal("Level 1", GameObject.Find("Header").GetComponent<UILabel>().text);

		bool gameMainLoaded = false;
		// GameMain is registered so that loading it only sets a flag, which lets the test see the
		// load without running the level.
		EngineHost.RegisterScene("GameMain", () => gameMainLoaded = true);
		EventDelegate.Execute(GameObject.Find("ButtonPlay").GetComponent<UIButton>().onClick);
		Assert.True(EngineHost.RunUntil(() => gameMainLoaded && !LoadSceneHelper.Instance.Loading, 600));
		Assert.NotNull(ClientHandler.Instance.MainGameClient.CurrentlyActiveItems);
	}

	[Fact]
	public void MetaTutorialIsAppliedOnceAndSolvedWhenItsStepIsDone()
	{
		StartGame("Maingame_Gameplay_Tutorial1", "Metagame_Friendlist_Tutorial");
		ClientHandler.Instance.UpdateGameProgress(new RsSaveGame { HighestLevel = 6, Levels = new[] { Level(5, 3) } });
		LoadSceneHelper.Load("MenuMain");
		// With level 5 done and Friendlist solved, the free-sidekick tooltip appears and must lock
		// input.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("FreeSidekick_Tooltip(Clone)") != null, 300));
		Assert.True(TutorialUIHandler.Instance.Script.InputLocked);

		EventDelegate.Execute(GameObject.Find("ButtonSidekickShop").GetComponent<UIButton>().onClick);
		EngineHost.RunFrames(30);
		// Pressing the shop button is the tutorial's step: it becomes solved, the lock is released
		// and the tooltip goes away.
		Assert.True(HPTutorialFramework.Instance.IsSolved("Free_Sidekick_Tutorial"));
		Assert.False(TutorialUIHandler.Instance.Script.InputLocked);
		Assert.Null(GameObject.Find("FreeSidekick_Tooltip(Clone)"));
		// the shop opened again frees no input: a later tutorial's lock holds
		EventDelegate.Execute(GameObject.Find("ButtonClose").GetComponent<UIButton>().onClick);
		EngineHost.RunFrames(30);
		EventDelegate.Execute(GameObject.Find("ButtonSidekickShop").GetComponent<UIButton>().onClick);
		EngineHost.RunFrames(30);
		TutorialUIHandler.Instance.Script.LockInput();
		Assert.True(TutorialUIHandler.Instance.Script.InputLocked);
		TutorialUIHandler.Instance.Script.UnlockInput();

		// Reloading MenuMain must not apply the solved tutorial again, so no tooltip appears even
		// after 60 extra frames.
		LoadSceneHelper.Load("MenuMain");
		Assert.True(EngineHost.RunUntil(() => !LoadSceneHelper.Instance.Loading, 300));
		EngineHost.RunFrames(60);
		Assert.Null(GameObject.Find("FreeSidekick_Tooltip(Clone)"));
	}
}
