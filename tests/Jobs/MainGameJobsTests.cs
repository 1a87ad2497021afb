using System;
using System.IO;
using System.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

// The main game's jobs as a player does them: a new guest started as the program starts, played
// with the start's typed commands against the server stand-in.
public class MainGameJobsTests : StartedGame
{
	public MainGameJobsTests()
	{
		Boot();
		// A new guest goes straight into level 1, whose tutorial is unsolved.
		Run("frames 200");
	}

	private const string FirstChain = "tap 1 2 2 2 3 1";

	// Level 1's tutorial as shown: its two forced chains, the tooltip of the new combo block,
	// the combo block's tap, then two taps that close the last tooltips; the enemy outlives it
	// and falls to the quick-win key.
	private static readonly string[] TutorialLevel1Chains = { FirstChain, "frames 200", "tap 1 1 2 1 3 1 4 2 5 2 6 3", "frames 120", "touch 100 100", "frames 30" };
	private static readonly string[] TutorialLevel1Cleaner = { "tap 6 3", "frames 150", "touch 100 100", "frames 80", "touch 100 100", "frames 100" };
	private static readonly string[] QuickWin = { "key Return", "frames 300" };
	private static readonly string[] TutorialLevel1 = TutorialLevel1Chains.Concat(TutorialLevel1Cleaner).Concat(QuickWin).ToArray();

	private static MainGameClient Game { get { return ClientHandler.Instance.MainGameClient; } }

	[Fact]
	public void ChainOfNeighboursFlushesRefillsAndHitsTheEnemyWhoStrikesBack()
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
	public void LossAndWinSendTheResult_TheDebriefReplaysOrLeadsToTheNextLevel()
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
		// the coins fly to the balance, which counts up to the new one; the world map shows it too
		string balance = "SoftCurrency: " + (coins + result.AmountOfSoftCurrency).ToString("N0");
		Assert.Contains(balance, debrief);
		Assert.Equal(2, ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel);

		Assert.Contains(balance, Run("click ButtonRight", "frames 200", "show"));
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.True(AdditiveUI.IsUIOpen("MenuShop"));
		Assert.Equal(2, Game.LevelToLoad);

		// Level 3 lost: after a cheat hit, chains until the enemy's next hit would kill bring the offer; it is declined.
		Run("click ButtonPlay", "frames 200");
		Run(QuickWin);
		Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200", "key I");
		ChainOf(3);
		ChainOf(3);
		Assert.Contains("Title: Out of moves", Run("show"));
		Assert.Contains("Header: Level 3 lost", Run("click ButtonCancel", "frames 300", "show"));
		Assert.False(Game.CurrentDebriefData.Won);
	}

	private static int Energy { get { return ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.PlayEnergy; } }

	// Level 1 won, back on the world map, its info box opened by a tap on it, and played.
	private static void PlayLevel1FromTheWorldMap()
	{
		Run(TutorialLevel1);
		Run("click ButtonLeft", "frames 200");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.Contains("Header: Level 1", Run("touch 208 90", "frames 60", "show"));
		Run("click ButtonPlay", "frames 200");
	}

	[Fact]
	public void AnOpenLevelStartsFromItsInfoBoxOnTheWorldMap()
	{
		Run(TutorialLevel1);
		Run("click ButtonLeft", "frames 200", "touch 208 90", "frames 60");
		Assert.True(AdditiveUI.IsUIOpen("MenuShop"));
		int energy = Energy;
		Run("click ButtonPlay", "frames 200");
		Assert.Equal(energy - 1, Energy);
		Assert.Equal("GameMain", Application.loadedLevelName);
		Assert.Equal(1, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
		Assert.Equal(500, CombatHandler.Instance.Enemies.Current.MaxHitPoints); // level 1's enemy
		Assert.Contains("EnemyCount: 1/1", Run("show"));
	}

	[Fact]
	public void PauseResumeRestartAndLeaveForTheWorldMap()
	{
		PlayLevel1FromTheWorldMap();
		CoreGameplay game = CoreGameplay.Instance;
		Run("key Escape", "frames 10");
		Assert.True(AdditiveUI.IsUIOpen("GamePause"));
		Assert.Equal(0f, game.CustomTime.Logic.TimeScale);
		Assert.True(game.Input.LockInput);
		Run("key Escape", "frames 10");
		Assert.False(AdditiveUI.IsUIOpen("GamePause"));
		Assert.Equal(1f, game.CustomTime.Logic.TimeScale);
		Run("click ButtonPause", "frames 10", "click ButtonBack", "frames 10");
		Assert.False(game.Input.LockInput);

		// Restart goes through the level's info box.
		Run("click ButtonPause", "frames 10", "click ButtonRestart", "frames 30");
		Assert.True(AdditiveUI.IsUIOpen("MenuShop"));
		Run("click ButtonPlay", "frames 200");
		Assert.NotSame(game, CoreGameplay.Instance);
		Assert.False(CoreGameplay.Instance.Input.LockInput);

		Run("click ButtonPause", "frames 10", "click ButtonWorldmap", "frames 10", "click ButtonConfirm", "frames 200");
		Assert.Equal("MenuMain", Application.loadedLevelName);
	}

	private static Block BlockWith<T>()
	{
		return GridFinder.AllGridContainer().Select(c => c.Block).FirstOrDefault(b => b != null && b.Behaviour is T);
	}

	// A same-coloured chain along the bottom row and up the right side, as long as given.
	private static void ChainOf(int length)
	{
		int[] path = { 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0, 6, 1, 5, 1, 4, 1 };
		for (int i = 0; i < length * 2; i += 2)
			ColoredBlockBehaviour.ApplyColor(path[i], path[i + 1], "Red");
		Run("tap " + string.Join(" ", path.Take(length * 2)), "frames 100");
	}

	[Fact]
	public void LongChainsSpawnComboBlocksThatOneTapSetsOff()
	{
		// The tutorial's chain of six spawns a cleaner; its tap clears the blocks around it.
		Run(TutorialLevel1Chains);
		Block cleaner = BlockWith<Cleaner>();
		Assert.NotNull(cleaner);
		int cleared = 0;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += (b, source, i, n) => cleared++;
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		int hp = enemy.HitPoints;
		Run("tap " + cleaner.BlockPositioner.BoardX + " " + cleaner.BlockPositioner.BoardY, "frames 150");
		Assert.False(cleaner);
		Assert.True(cleared >= 6);
		Assert.True(enemy.HitPoints < hp);

		// Chains of eight and ten, played on level 1 again, spawn darts and a deathstar.
		Run(TutorialLevel1Cleaner.Skip(2).Concat(QuickWin).ToArray());
		Run("click ButtonLeft", "frames 200", "touch 208 90", "frames 60", "click ButtonPlay", "frames 200");
		CombatHandler.Instance.Enemies.Current.HitPoints = 10000;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += (b, source, i, n) => cleared++;
		foreach (int length in new[] { 8, 10 })
		{
			ChainOf(length);
			Block combo = length == 8 ? BlockWith<Darts>() : BlockWith<Deathstar>();
			Assert.NotNull(combo);
			int score = ScoreHandler.Instance.Score;
			cleared = 0;
			Run("tap " + combo.BlockPositioner.BoardX + " " + combo.BlockPositioner.BoardY, "frames 100");
			Assert.False(combo);
			Assert.True(ScoreHandler.Instance.Score > score);
			// the deathstar's shark takes its whole column
			Assert.Equal(length == 8 ? 1 : CoreGameplay.Instance.LevelDataProvider.Rows, cleared);
		}
	}

	// Level 1 won through its tutorial, level 2 at once with the quick-win key, level 3 started.
	private static void PlayLevel3()
	{
		Run(TutorialLevel1);
		Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200", "key Return", "frames 300");
		Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200");
		Assert.Equal(3, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
	}

	[Fact]
	public void CombosBringFeverTime_SplashTimeFollowsTheLastEnemy()
	{
		PlayLevel3();
		FeverTime fever = GameStateHandler.Instance.FeverTime;
		for (int combo = 0; combo < 7; combo++)
		{
			Assert.False(fever.Fever);
			ChainOf(3);
		}
		Assert.True(fever.Fever);
		Assert.Contains("Fevertime_Tooltip", Run("show"));
		// In fever each flushed block takes its neighbours along.
		int flushed = 0;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += (b, source, i, n) => flushed++;
		ChainOf(3);
		Assert.True(flushed > 3);

		int hp = 0, score = 0;
		GameStateHandler.Instance.Events.SplashTimeStarted += () => { hp = CombatHandler.Instance.Avatar.HitPoints; score = ScoreHandler.Instance.Score; };
		for (int enemies = 0; enemies < 2 && !GameStateHandler.Instance.SplashTime.Running; enemies++)
		{
			CombatHandler.Instance.Enemies.Current.HitPoints = 1;
			ChainOf(3);
		}
		Assert.True(GameStateHandler.Instance.SplashTime.Running);
		Assert.True(EngineHost.RunUntil(() => CoreGameplay.Instance.Logic.Events.GameFinished, 1000));
		Assert.True(hp > 0 && GameStateHandler.Instance.SplashTime.HPReached >= hp);
		Assert.True(ScoreHandler.Instance.Score > score);
		Assert.True(Game.CurrentDebriefData.Won);
	}

	[Fact]
	public void AFeverBegunWhileTheInputIsLockedLastsItsTimeAfterTheLock()
	{
		PlayLevel3();
		for (int combo = 0; combo < 6; combo++)
			ChainOf(3);
		// another lock (a strike, an offer) is taken in the chain that brings the fever and held over its start
		BlockSelection selection = CoreGameplay.Instance.Logic.BlockSelection;
		GameStateHandler.Instance.FeverTime.DontFinishFever = false;
		bool locked = false;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += (b, source, i, n) => { if (!locked) selection.Lock = locked = true; };
		float started = 0, ended = 0;
		GameStateHandler.Instance.Events.FeverTimeStarted += () => started = CoreGameplay.Instance.CustomTime.Logic.Time;
		GameStateHandler.Instance.Events.FeverTimeEnded += () => ended = CoreGameplay.Instance.CustomTime.Logic.Time;
		ChainOf(3);
		Assert.True(started > 0);
		selection.Lock = false;
		float unlocked = CoreGameplay.Instance.CustomTime.Logic.Time;
		Assert.True(EngineHost.RunUntil(() => { GameStateHandler.Instance.FeverTime.DontFinishFever = false; return ended > 0; }, 600));
		// the fever's own time after the lock, not its maximum
		Assert.True(ended - unlocked < CoreGameplay.Instance.ItemBalancing.FeverTimeFeverTime + 1);
	}

	private static int Coins { get { return ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency; } }

	[Fact]
	public void ExtraMovesBeforeALethalHitAreBought_TooFewCoinsOpenTheShop()
	{
		int price = ClientHandler.Instance.Store.MoreMovesTrade.Price, bought = 0;
		// Twice: a cheat hit leaves one hit point, the enemy's next hit brings the offer, it is bought, the level restarted.
		while (Coins >= price)
		{
			int coins = Coins;
			Assert.Contains("Get 3 more moves?", Run("key I", FirstChain, "frames 200", "show"));
			Run("click ButtonConfirm", "frames 100");
			Assert.Equal(coins - price, Coins);
			Assert.Equal(3, CombatHandler.Instance.GlobalStunned);
			Assert.Equal(1, CombatHandler.Instance.Avatar.HitPoints);
			Run("click ButtonPause", "frames 10", "click ButtonRestart", "frames 200");
			bought++;
		}
		Assert.True(bought > 0);
		Run("key I", FirstChain, "frames 200", "click ButtonConfirm", "frames 100");
		Assert.True(AdditiveUI.IsUIOpen("MenuRealmoneyShop"));
		Assert.Equal(0, CombatHandler.Instance.GlobalStunned);
		Assert.False(CoreGameplay.Instance.Logic.Events.GameFinished);
	}

	[Fact]
	public void ExtraMovesTheServerRefusesLetTheHeldHitLand()
	{
		Assert.Contains("Get 3 more moves?", Run("key I", FirstChain, "frames 200", "show"));
		// meanwhile a game on another device spends the coins
		while ((bool)Post("trade", new { Text = "MoreMoves" })["Success"]) { }
		Run("click ButtonConfirm", "frames 300");
		Assert.Equal(0, CombatHandler.Instance.GlobalStunned);
		Assert.True(CoreGameplay.Instance.Logic.Events.GameFinished);
		Assert.False(Game.CurrentDebriefData.Won);
	}

	// The program started again on the same device: the same data folder, the same server.
	private static void RestartProgram()
	{
		string data = EngineHost.PersistentDataPath, server = PMF.ServerAddress;
		Fresh.Start();
		EngineHost.PersistentDataPath = data;
		PMF.ServerAddress = server;
		Program.Boot();
		Run("frames 300");
	}

	[Fact]
	public void ItemsFromTheInfoBoxAndTheOfferAtTheStartComeIntoTheGame_TheJokerMatchesAnyColour()
	{
		Run(TutorialLevel1);
		for (int level = 2; level <= 3; level++)
			Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200", "key Return", "frames 300");
		// Level 4's info box: a Joker bought for its slot comes into the game; then the level is left.
		int coins = Coins;
		Assert.Contains("ItemTooltip: Joker (common)", Run("click ButtonRight", "frames 200", "click ButtonBooster0", "frames 10", "show"));
		Run("click ButtonPlay", "frames 200");
		Assert.True(Coins < coins);
		Assert.Equal(new[] { Items.Type.Joker }, CoreGameplay.Instance.AvatarDataProvider.ActiveItems);
		Run("click ButtonPause", "frames 10", "click ButtonWorldmap", "frames 10", "click ButtonConfirm", "frames 200");

		// Level 4 is the highest at the program's next start: its free offer comes at the level's start.
		RestartProgram();
		coins = Coins;
		Assert.Contains("Title: A free item!", Run("touch 856 90", "frames 60", "click ButtonPlay", "frames 200", "show"));
		Assert.Null(ItemsHandler.Instance.GetActive(typeof(JokerItemHandler)));
		Run("click ButtonConfirm", "frames 60");
		Assert.NotNull(ItemsHandler.Instance.GetActive(typeof(JokerItemHandler)));
		Assert.Equal(coins, Coins);

		Block joker = BlockWith<Joker>();
		int x = joker.BlockPositioner.BoardX, y = joker.BlockPositioner.BoardY;
		ColoredBlockBehaviour.ApplyColor(x - 1, y, "Red");
		ColoredBlockBehaviour.ApplyColor(x + 1, y, "Blue");
		bool flushed = false;
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += s => flushed = s.Count == 3 && CoreGameplay.Instance.Logic.BlockSelection.CurrentFlushInformation.BlocksFlushed;
		Run("tap " + (x - 1) + " " + y + " " + x + " " + y + " " + (x + 1) + " " + y, "frames 100");
		Assert.True(flushed);
		// the common joker has one use: the one placed at the offer
		Assert.Null(BlockWith<Joker>());
	}

	[Fact]
	public void TheTutorialsOfLevels1And2AndOfTheDebrief()
	{
		// Level 1: forced chains, the enemy's and the avatar's damage, the first combo block, then the debrief's.
		Assert.Contains("FirstBubble_Tooltip", Run("show"));
		Assert.Contains("FirstLongerChain_Tooltip", Run(FirstChain, "frames 200", "show"));
		Assert.Contains("FirstPlug_Tooltip", Run(TutorialLevel1Chains[2], TutorialLevel1Chains[3], "show"));
		Assert.Contains("FirstComboblock_Tooltip", Run("touch 100 100", "frames 30", "show"));
		Assert.Contains("AfterComboblock_Tooltip", Run(TutorialLevel1Cleaner[0], TutorialLevel1Cleaner[1], "show"));
		// The enemy outlives the tutorial; chains played after it win the level. The debrief's tutorial
		// shows its tooltip and leaves only its world-map button open.
		Run(TutorialLevel1Cleaner.Skip(2).ToArray());
		Assert.False(CoreGameplay.Instance.Logic.Events.GameFinished);
		ChainOf(6);
		ChainOf(6);
		string debrief = Run("frames 300", "show");
		Assert.True(AdditiveUI.IsUIOpen("GameDebrief"));
		Assert.Contains("Debrief_Tooltip", debrief);
		Assert.DoesNotContain("FinishGame_Tooltip", debrief);
		Assert.True(TutorialUIHandler.Instance.Script.InputLocked);
		Assert.True(HPTutorialFramework.Instance.IsSolved(GameMainTutorialHandler.MaingameGameplayTutorialKey));

		// Level 2: the Joker's, with a legendary Joker brought in at the top and only its chain allowed.
		Assert.Contains("FirstJoker_Tooltip", Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200", "show"));
		Assert.IsType<Joker>(CoreGameplay.Instance.Grid.GetBlock(3, 5).Behaviour);
		Assert.Contains(Items.Type.Joker, CoreGameplay.Instance.AvatarDataProvider.ActiveItems);
		ChainOf(3);
		Assert.Equal(0, ScoreHandler.Instance.Score);
		Assert.Equal(CombatHandler.Instance.Enemies.Current.MaxHitPoints, CombatHandler.Instance.Enemies.Current.HitPoints);
		// the level's designed board holds the chain of nine over the Joker; it spawns the combo block that is tapped next
		Assert.Contains("FirstPuffer_Tooltip", Run("tap 0 3 0 4 1 4 2 5 3 5 4 5 5 4 6 4 6 3", "frames 300", "show"));
		Assert.True(ScoreHandler.Instance.Score > 0);
		Assert.True(CoreGameplay.Instance.Grid.GetBlock(6, 3).Behaviour is ComboBlockBehaviour);
		Assert.DoesNotContain("FirstPuffer_Tooltip", Run("tap 6 3", "frames 300", "show"));
		Assert.False(CoreGameplay.Instance.Logic.BlockSelection.Lock);
		// solved with the level won
		Run("key Return", "frames 300");
		Assert.True(HPTutorialFramework.Instance.IsSolved(GameMainTutorialHandler.Level2JokerIntroduce));
	}

	[Fact]
	public void TheSimulatorPlaysByItself_CheatKeysActOnTheGame()
	{
		PlayLevel1FromTheWorldMap();
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		Run("key O", "frames 30");
		Assert.True(enemy.HitPoints < enemy.MaxHitPoints);
		// I: the avatar takes 10 (a lethal hit leaves one point while extra moves are on offer);
		// single taps on the bottom row's cells 0, 2, 4 and 6 heal a quarter.
		Avatar avatar = CombatHandler.Instance.Avatar;
		Run("key I", "frames 5");
		Assert.Equal(1, avatar.HitPoints);
		Run("tap 0 0", "tap 2 0", "tap 4 0", "tap 6 0", "frames 5");
		Assert.Equal(1 + avatar.MaxHitPoints / 4, avatar.HitPoints);

		// M: the bot plays at 15 times the speed; M again stops it and leaves through the error screen.
		Run("key M", "frames 60");
		Assert.NotNull(GameRepeaterSimulator.Instance);
		Assert.Equal(15f, Time.timeScale);
		Assert.True(ScoreHandler.Instance.Score > 0);
		Run("key M", "frames 10");
		Assert.Null(GameRepeaterSimulator.Instance);
		Assert.Equal("MenuError", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);

		// Comma, in a level of the program started again: the same with the player's own hands, at normal speed, with the HUD.
		RestartProgram();
		Run("touch 208 90", "frames 60", "click ButtonPlay", "frames 200", "key Comma", "frames 30");
		Assert.NotNull(GameRepeaterSimulator.Instance);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("EnemyCount: 1/1", Run("show"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<MainUI>());
		Assert.Equal(0, ScoreHandler.Instance.Score);
	}

	[Fact]
	public void TheSidekickOfLevel5sTutorialAttacksFromTheBottomRow()
	{
		Run(TutorialLevel1);
		for (int level = 2; level <= 4; level++)
			Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200", "key Return", "frames 300");
		// The level-up message waits for its free sidekick (the reward popup shows only messages with a reward).
		Run("click ButtonRight", "frames 200", "click ButtonPlay", "frames 200");
		Assert.Equal(5, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
		Assert.NotNull(BlockWith<SidekickBehaviour>());
		int sidekickDamage = 0;
		CombatHandler.Instance.Events.DamageReceivedEvent += (damage, type, enemy) => sidekickDamage += type == CombatHandler.DamageType.SidekickDamage ? damage : 0;
		// The tutorial's three chains bring the sidekick down to the bottom row.
		Run("tap 1 4 2 4 3 3 4 3", "frames 100", "tap 0 2 1 2 2 3 2 2 2 1", "frames 100", "tap 1 0 2 0 3 0 3 1 3 2", "frames 200");
		Assert.True(sidekickDamage > 0);
		Assert.Null(BlockWith<SidekickBehaviour>());
		Assert.False(SidekicksHandler.Instance.SidekickCurrentlyAttacking);
	}
}
