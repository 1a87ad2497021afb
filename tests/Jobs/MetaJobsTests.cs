using System;
using System.IO;
using System.Linq;
using System.Threading;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The meta game's jobs played from the start: the start's scenes and commands, the server stand-in in-process.
/// </summary>
public sealed class MetaJobsTests : IDisposable
{
	readonly GameServerStub.Server server = new GameServerStub.Server();
	readonly string data = Path.Combine(Path.GetTempPath(), "metajobs-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	int port;

	/// <summary>The program starts on this device (persistentDataPath) against the server.</summary>
	void Boot()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = data;
		if (port == 0)
			port = server.Start(0);
		PMF.ServerAddress = "http://127.0.0.1:" + port + "/";
		Program.Boot();
	}

	/// <summary>Typed commands, as the player gives them; returns what they printed.</summary>
	string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
			Assert.True(Commands.Execute(line, output));
		return output.ToString();
	}

	/// <summary>Frames go by (the player waits) until the server's answer is in.</summary>
	void Until(Func<bool> done)
	{
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return done(); }, 5000));
	}

	/// <summary>Logged in and ready, as WorldMapPreLoader leaves the client.</summary>
	bool Ready { get { return ClientHandler.Instance != null && ClientHandler.Instance.AvailableToUse && UnityEngine.Object.FindObjectOfType<WorldMapPreLoader>() == null; } }

	[Fact]
	public void NewGuestStartsInTheFirstLevelAndTheNextRunLogsIntoTheSameAccount()
	{
		Boot();
		Until(() => Ready && Application.loadedLevelName == "GameMain");
		string user = PMF.Instance.ActiveUser.UserId;
		Assert.Contains("scene: GameMain", Run("frames 2", "show"));
		Assert.Equal(1, ClientHandler.Instance.MainGameClient.LevelToLoad);

		Boot();
		Until(() => Ready);
		Assert.Equal(user, PMF.Instance.ActiveUser.UserId);
	}

	/// <summary>A player past the first level's tutorial, on the world map.</summary>
	void WorldMap()
	{
		Boot();
		HPTutorialFramework.IgnoreTutorials = true;
		Until(() => Ready && Application.loadedLevelName == HP.Scenes.WorldMap);
		EngineHost.RunFrames(5);
	}

	[Fact]
	public void Probe()
	{
		WorldMap();
		Console.WriteLine(string.Join(",", AdditiveUI.GetAllOpenUIs()) + " " + WorldmapScroller.Instance.CurrentlyScrolling + UIMainHandler.WorldmapInputBlocked + (TutorialUIHandler.Instance.Init && TutorialUIHandler.Instance.Script.InputLocked));
		Console.WriteLine(WorldmapCamera.Instance.transform.position + " " + WorldmapTileManager.GetLevelWithID(1).UnlockedState + " " + WorldmapCamera.Instance.GetComponent<Camera>().WorldToScreenPoint(WorldmapTileManager.GetLevelWithID(1).transform.position));
		Console.WriteLine(Run("touch 208 90", "show"));
		Console.WriteLine(Run("click ButtonPlay", "frames 30", "show"));
		Console.WriteLine(ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.CurrentEnergy);
	}

	public void Dispose()
	{
		server.Stop();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
