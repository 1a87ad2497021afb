using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The program as a player starts it, for the jobs' tests: a device (persistentDataPath) of its own, the server
/// stand-in in-process, the start's scenes and typed commands.
/// </summary>
public abstract class StartedGame : IDisposable
{
	protected readonly GameServerStub.Server server = new GameServerStub.Server();
	protected readonly string root = Directory.CreateTempSubdirectory("device").FullName;
	/// <summary>The device's storage: the root folder, or another under it for another device.</summary>
	protected string data;
	protected int port;

	protected StartedGame()
	{
		data = root;
		// the same random draws (boards, offers, hires) each run, so a test takes the same path every time
		UnityEngine.Random.seed = 1;
	}

	/// <summary>The program starts on this device against the server (called again, it is the next run); debug as with --debug.</summary>
	protected void Boot(bool debug = false)
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = data;
		CheatHandler.ActiveDebug = debug;
		if (port == 0)
			port = server.Start(0);
		PMF.ServerAddress = "http://127.0.0.1:" + port + "/";
		Program.Boot();
	}

	/// <summary>Typed commands, as the player gives them; returns what they printed.</summary>
	protected static string Run(params string[] lines)
	{
		var output = new StringWriter();
		foreach (string line in lines)
			Assert.True(Commands.Execute(line, output));
		return output.ToString();
	}

	/// <summary>Frames go by (the player waits) until the server's answer is in.</summary>
	protected static void Until(Func<bool> done)
	{
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return done(); }, 5000));
	}

	/// <summary>A request sent past this client in its session, as another device of the same account would.</summary>
	protected static JObject Post(string action, object body)
	{
		using (var http = new HttpClient())
			return JObject.Parse(http.PostAsync(PMF.ServerAddress, new StringContent(JsonConvert.SerializeObject(new { Action = action, Session = PMF.Instance.ActiveSession.Token, Data = body }))).Result.Content.ReadAsStringAsync().Result);
	}

	/// <summary>Logged in and ready, as WorldMapPreLoader leaves the client.</summary>
	protected static bool Ready { get { return ClientHandler.Instance != null && ClientHandler.Instance.AvailableToUse && UnityEngine.Object.FindObjectOfType<WorldMapPreLoader>() == null; } }

	/// <summary>A player past the first level's tutorial, on the world map.</summary>
	protected void WorldMap()
	{
		Boot();
		HPTutorialFramework.IgnoreTutorials = true;
		Until(() => Ready && Application.loadedLevelName == HP.Scenes.WorldMap);
		EngineHost.RunFrames(5);
	}

	/// <summary>A new player wins level 1 through its tutorial, has won the next ones on another device and starts again.</summary>
	protected void ReachLevel(int highest)
	{
		Boot();
		Until(() => Ready && Application.loadedLevelName == "GameMain");
		Run("frames 30", "key Return");
		Until(() => AdditiveUI.IsUIOpen("GameDebrief"));
		for (int level = 2; level < highest; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		Boot();
		Until(() => Ready && Application.loadedLevelName == HP.Scenes.WorldMap);
	}

	public virtual void Dispose()
	{
		server.Stop();
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
