using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// Late jobs of the meta game played from the start: the start's scenes and commands, the server stand-in in-process.
/// </summary>
public sealed class LateJobsTests : IDisposable
{
	readonly GameServerStub.Server server = new GameServerStub.Server();
	readonly string root = Path.Combine(Path.GetTempPath(), "latejobs-" + Guid.NewGuid().ToString("N"));
	string data;
	readonly StringWriter output = new StringWriter();
	int port;

	void Boot()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = data;
		if (port == 0)
			port = server.Start(0);
		PMF.ServerAddress = "http://127.0.0.1:" + port + "/";
		Program.Boot();
		HPTutorialFramework.IgnoreTutorials = true;
		Until(() => ClientHandler.Instance != null && ClientHandler.Instance.AvailableToUse && UnityEngine.Object.FindObjectOfType<WorldMapPreLoader>() == null);
	}

	string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
			Assert.True(Commands.Execute(line, output));
		return output.ToString();
	}

	void Until(Func<bool> done)
	{
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return done(); }, 5000));
	}

	/// <summary>A request sent past this client, as another device of the same account would.</summary>
	JObject Post(string action, object body)
	{
		using (var http = new System.Net.Http.HttpClient())
			return JObject.Parse(http.PostAsync(PMF.ServerAddress, new System.Net.Http.StringContent(JsonConvert.SerializeObject(new { Action = action, Session = PMF.Instance.ActiveSession.Token, Data = body }))).Result.Content.ReadAsStringAsync().Result);
	}

	[Fact]
	public void Job9_TheLockedLevelBehindTheFirstAreaGateOffersTheUnlockTrade()
	{
		data = root;
		Boot();
		// levels 1..20 won with one duck each (20 experience, the gate to level 21 asks 45)
		for (int level = 1; level <= 20; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		Boot();
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap);
		Assert.Equal(20, ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel);
		// level 20 scrolls the map to it (its info box opens: closed with the back key); level 21 sits above it
		Run("frames 30", "touch 1072 630", "frames 60", "key Escape", "frames 30");
		string shown = Run("touch 208 90", "frames 30", "show");
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.PopupAreaUnlock), shown);
		Run("click ButtonUnlock");
		Until(() => ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == 21);
		Run("frames 30");
		Assert.False(AdditiveUI.IsUIOpen(HP.Scenes.PopupAreaUnlock));
	}

	[Fact]
	public void Job7_AWonLevelMovesTheChallengesProgress()
	{
		// a new guest until the server's random challenge tracks the points a quick win makes
		int guest = 0;
		do
		{
			data = Path.Combine(root, (guest++).ToString());
			Boot();
		}
		while (guest < 40 && (string)Post("getChallenge", null)["Data"]["getChallenge"]["TrackedMetric"] != "PointsAchieved");
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap);
		Run("frames 5", "touch 208 90", "frames 30", "click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Run("frames 30", "key Return");
		JToken challenge = null;
		Until(() => (int)(challenge = Post("getChallenge", null)["Data"]["getChallenge"])["Progress"] > 0);
		Assert.Equal(Math.Min((int)challenge["Goal"], ScoreHandler.Instance.Score), (int)challenge["Progress"]);
		Run("frames 200", "click ButtonLeft");
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Equal((int)challenge["Progress"], ClientHandler.Instance.Challenge.CurrentChallenge.Progress);
	}

	public void Dispose()
	{
		server.Stop();
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
