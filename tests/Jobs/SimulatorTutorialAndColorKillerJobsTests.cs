using System;
using System.IO;
using System.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

// The simulator, the tutorials of levels 3 and 5 and the ColorKiller as a player meets them: a new guest started as the program starts,
// played with the start's typed commands against the server stand-in.
public class SimulatorTutorialAndColorKillerJobsTests : StartedGame
{
	public SimulatorTutorialAndColorKillerJobsTests()
	{
		Boot();
		Run("frames 200");
	}

	// Level 1 won at once with the quick-win key, then played again from the world map, where its tutorial is over.
	private static void ReplayLevel1()
	{
		Run("key Return", "frames 300", "click ButtonLeft", "frames 200", "touch 208 90", "frames 60", "click ButtonPlay", "frames 200");
		Assert.Equal(1, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
	}

	[Fact]
	public void TheHealTapPattern_TheSimulatorsGamesEndAndItPrintsItsLog()
	{
		ReplayLevel1();
		Avatar avatar = CombatHandler.Instance.Avatar;
		Run("key I", "frames 5");
		int hp = avatar.HitPoints;
		Assert.True(hp < avatar.MaxHitPoints);
		// four single taps along the bottom row heal a quarter
		Run("tap 0 0", "tap 2 0", "tap 4 0", "tap 6 0", "frames 10");
		Assert.Equal(hp + avatar.MaxHitPoints / 4, avatar.HitPoints);

		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Run("key M");
			// a tooltip that introduces the first cleaner waits for a tap
			for (int i = 0; i < 3 && !log.ToString().Contains("Games: 2"); i++)
				if (EngineHost.RunUntil(() => log.ToString().Contains("Games: 2") || CoreGameplay.Instance.CustomTime.Logic.TimeScale == 0, 3000))
					Run("touch 100 100");
			Assert.True(log.ToString().Contains("Games: 2 Wins: "), log.ToString() + Run("show"));
			// its games keep the HUD, whose splash-time hook frees the input the last enemy's fall locked
			Assert.Single(UnityEngine.Object.FindObjectsOfType<UIActivateSplastime>());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Simulation started.", log.ToString());
		Assert.Equal(15f, Time.timeScale);
	}

	private static readonly string[] NextLevel = { "click ButtonRight", "frames 200", "click ButtonPlay", "frames 300" };

	[Fact]
	public void TheTutorialsOfLevels3And5_TheSidekickTheirChainsBringDownAttacks()
	{
		// Level 1 and 2 won at once with the quick-win key (their tutorials: the other jobs test).
		Run("key Return", "frames 300");
		Run(NextLevel);
		Run("key Return", "frames 300");
		Run(NextLevel);
		Assert.Contains("FevertimeStart_Tooltip", Run("show"));
		Assert.True(GameStateHandler.Instance.FeverTime.DontFinishFever);
		Run("key Return", "frames 300");
		Run(NextLevel);
		Run("key Return", "frames 300");
		Run(NextLevel);
		// Level 5: the sidekick's tooltip stays over three forced chains.
		Assert.Equal(5, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
		Block sidekick = GridFinder.AllBlocks().First(b => b.Behaviour is SidekickBehaviour);
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		int attacks = 0, hp = 0;
		SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += s => { attacks++; hp = enemy.HitPoints; };
		Assert.Contains("Sidekick_Tooltip", Run("tap 1 4 2 4 3 3 4 3", "frames 200", "tap 0 2 1 2 2 3 2 2 2 1", "frames 200", "show"));
		Assert.DoesNotContain("Sidekick_Tooltip", Run("tap 1 0 2 0 3 0 3 1 3 2", "frames 200", "show"));
		// Job 6: the chains brought the sidekick to the bottom row; its attack hit the enemy and the board is free again.
		Assert.Equal(1, attacks);
		Assert.False(sidekick);
		Assert.True(enemy.HitPoints < hp);
		Assert.False(SidekicksHandler.Instance.SidekickCurrentlyFighting);
		Assert.False(CoreGameplay.Instance.Logic.BlockSelection.Lock);
	}

	[Fact]
	public void AColorKillerBoughtInLevel5sInfoBoxTakesGreenOffTheBoard()
	{
		Run("key Return", "frames 300");
		Run(NextLevel);
		Run("key Return", "frames 300");
		Run(NextLevel);
		Run("key Return", "frames 300");
		Run(NextLevel);
		Run("key Return", "frames 300", "click ButtonRight", "frames 200");
		int coins = ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency;
		Assert.Contains("ItemTooltip: Color Killer (common)", Run("click ButtonBooster1", "frames 10", "show"));
		Run("click ButtonPlay", "frames 300");
		Assert.Equal(5, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
		Assert.True(ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency < coins);
		Assert.Equal(new[] { Items.Type.ColorKiller }, CoreGameplay.Instance.AvatarDataProvider.ActiveItems);
		// No green block on the board or falling in, while its munition lasts: each chain uses one.
		int used = 0;
		ItemsHandler.Instance.Events.OnColorKillerMunitionChange += (n, max) => used = n;
		Run("tap 1 4 2 4 3 3 4 3", "frames 200");
		Assert.Equal(1, used);
		Assert.DoesNotContain(GridFinder.AllBlocks(), b => b.Color != null && b.Color.Color == BlockColor.ColorTypes.Green);
		// Blocks falling in bring green reward bubbles, each taken off by a missile.
		int bubbles = 0;
		ItemsHandler.Instance.Events.ColorKillerMissleLaunchEvent += b => bubbles++;
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			// a bubble comes at random: the seed makes it come
			UnityEngine.Random.seed = 2;
			Run("tap 0 2 1 2 2 3 2 2 2 1", "frames 200");
			Assert.True(bubbles > 0);
			Assert.DoesNotContain(GridFinder.AllBlocks(), b => b.Color != null && b.Color.Color == BlockColor.ColorTypes.Green);
			// the chain that uses its last munition ends it: green spawns again
			Run("tap 1 0 2 0 3 0 3 1 3 2", "frames 200");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.Equal(((ColorKiller)ItemsHandler.Instance.GetActive(typeof(ColorKiller))).MaxMunition, used);
		Assert.Contains(CoreGameplay.Instance.Grid.AvailableBlockColors, c => c.Color == BlockColor.ColorTypes.Green);
	}
}
