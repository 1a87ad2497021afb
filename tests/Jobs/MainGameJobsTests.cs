using System;
using System.IO;
using System.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

// The main game's jobs as a player does them: a new guest started as the program starts, played
// with the start's typed commands against the server stand-in.
public class MainGameJobsTests : IDisposable
{
	private readonly GameServerStub.Server m_server = new GameServerStub.Server();

	public MainGameJobsTests()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("jobs").FullName;
		PMF.ServerAddress = "http://127.0.0.1:" + m_server.Start(0) + "/";
		Program.Boot();
		// A new guest goes straight into level 1, whose tutorial is unsolved.
		Run("frames 200");
	}

	public void Dispose()
	{
		m_server.Stop();
	}

	private static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
			Commands.Execute(line, output);
		return output.ToString();
	}

	private const string FirstChain = "tap 1 2 2 2 3 1";

	// Level 1's tutorial as shown: its two forced chains, the tooltip of the new combo block,
	// the combo block's tap, then two taps that close the last tooltips.
	private static readonly string[] TutorialLevel1 =
	{
		FirstChain, "frames 200", "tap 1 1 2 1 3 1 4 2 5 2 6 3", "frames 120", "touch 100 100", "frames 30",
		"tap 6 3", "frames 150", "touch 100 100", "frames 80", "touch 100 100", "frames 100"
	};

	private static MainGameClient Game { get { return ClientHandler.Instance.MainGameClient; } }

	[Fact]
	public void Job2_ChainOfNeighboursFlushesRefillsAndHitsTheEnemyWhoStrikesBack()
	{
		Grid grid = CoreGameplay.Instance.Grid;
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		Avatar avatar = CombatHandler.Instance.Avatar;
		Block first = grid.GetBlock(1, 2);
		Assert.Contains("FirstBubble_Tooltip", Run("show"));

		Run("tap 1 2 3 1 2 2", "frames 30");
		Assert.Same(first, grid.GetBlock(1, 2));
		Assert.Equal(0, ScoreHandler.Instance.Score);

		Run(FirstChain, "frames 200");
		Assert.False(first);
		Assert.All(GridFinder.AllGridContainer(), c => Assert.NotNull(c.Block));
		Assert.True(enemy.HitPoints < enemy.MaxHitPoints);
		Assert.True(ScoreHandler.Instance.Score >= CoreGameplay.Instance.LevelDataProvider.ScoreGoal[0]);
		Assert.Equal(avatar.MaxHitPoints - (int)enemy.AttackStrength, avatar.HitPoints);
		Assert.Contains("FirstLongerChain_Tooltip", Run("show"));
	}

	[Fact]
	public void Job9_LossAndWinSendTheResult_TheDebriefReplaysOrLeadsToTheNextLevel()
	{
		// Lost: a cheat hit leaves one hit point, the extra moves are declined, the enemy's next hit kills.
		int coins = ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency;
		Assert.Contains("Header: Level 1 lost", Run("key I", FirstChain, "frames 200", "click ButtonCancel", "frames 300", "show"));
		MainGameClient.DebriefData result = Game.CurrentDebriefData;
		Assert.False(result.Won);
		Assert.Equal(coins + result.AmountOfSoftCurrency, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
		Run("click ButtonRight", "frames 200");
		Assert.Equal(0, ScoreHandler.Instance.Score);
		Assert.Equal(CombatHandler.Instance.Avatar.MaxHitPoints, CombatHandler.Instance.Avatar.HitPoints);

		coins = ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency;
		string debrief = Run(TutorialLevel1.Concat(new[] { "show" }).ToArray());
		Assert.Contains("Header: Level 1 won!", debrief);
		result = Game.CurrentDebriefData;
		Assert.True(result.Won);
		Assert.Equal(3, result.Ducks);
		Assert.True(result.AmountOfSoftCurrency > 0);
		Assert.Contains("Score: " + result.Score.ToString("N0"), debrief);
		Assert.Equal(coins + result.AmountOfSoftCurrency, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
		Assert.Equal(2, ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel);

		Run("click ButtonRight", "frames 200");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.True(AdditiveUI.IsUIOpen("MenuShop"));
		Assert.Equal(2, Game.LevelToLoad);
	}
}
