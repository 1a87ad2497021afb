using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's elements in the levels whose tutorials explain them (10 ice, 20 plating, 30 killer, 40 burn),
/// played from the start against the server stand-in in-process.
/// </summary>
public sealed class BoardElementJobsTests : StartedGame
{
	// The levels before it won on another device; the map scrolled to the level, its info box opened and played.
	private void PlayLevel(int level)
	{
		WorldMap();
		for (int won = 1; won < level; won++)
			Assert.True((bool)Post("finishGame", new { Level = won, Ducks = 3, Score = 100 })["Success"]);
		WorldMap();
		// the rewards of the levels won come in popups, closed one by one
		while (Run("frames 30", "show").Contains("Header: Reward"))
			Run("click ButtonClose");
		WorldmapScroller.Instance.ScrollToLevel(level);
		HPTutorialFramework.IgnoreTutorials = false;
		Run("frames 60", "click ButtonPlay", "frames 300");
		Assert.Equal(level, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
	}

	// The cell (column, row) as show prints it.
	private static string Cell(int x, int y)
	{
		string row = Run("show").Split('\n').First(line => line.StartsWith("  row " + y + ":"));
		return row.Substring(row.IndexOf(':') + 2).Split(' ')[x];
	}

	// A same-coloured chain over the given cells.
	private static void Chain(params int[] cells)
	{
		for (int i = 0; i < cells.Length; i += 2)
			ColoredBlockBehaviour.ApplyColor(cells[i], cells[i + 1], "Red");
		Run("tap " + string.Join(" ", cells), "frames 100");
	}

	[Fact]
	public void Level10sIceHoldsItsCellUntilAFlushBesideItBreaksIt()
	{
		PlayLevel(10);
		Assert.Contains("Ice_Tooltip", Run("show"));
		Assert.EndsWith("i", Cell(3, 2));
		// the tutorial's chain runs beside the ice and breaks it
		Assert.DoesNotContain("Ice_Tooltip", Run("tap 2 2 3 1 4 2", "frames 200", "show"));
		Assert.EndsWith("i", Cell(1, 3));
		Assert.DoesNotContain("i", Cell(3, 2));
		// another ice holds its block: a chain under it leaves the cell below empty
		Grid grid = CoreGameplay.Instance.Grid;
		Block held = grid.GetBlock(1, 3);
		Chain(0, 0, 1, 0, 2, 0);
		Assert.Same(held, grid.GetBlock(1, 3));
		Assert.Null(grid.GetBlock(1, 2));
		Chain(0, 3, 0, 4, 1, 4);
		Assert.DoesNotContain("i", Cell(1, 3));
		Assert.NotNull(grid.GetBlock(1, 2));
	}

	[Fact]
	public void Level20sPlatingTakesTheChainsDamageAndBreaks()
	{
		PlayLevel(20);
		Assert.Contains("Plating_Tooltip", Run("show"));
		Assert.All(new[] { 1, 2, 3, 4 }, y => Assert.EndsWith("p", Cell(1, y)));
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		Assert.DoesNotContain("Plating_Tooltip", Run("tap 1 4 1 3 1 2 1 1", "frames 200", "show"));
		Assert.Equal(enemy.MaxHitPoints, enemy.HitPoints);
		Assert.Equal(0, ScoreHandler.Instance.Score);
		Assert.DoesNotContain(GridFinder.AllGridContainer(), c => c.ContainsGridElement(typeof(PlatingGridElement)));
	}

	[Fact]
	public void Level30sKillerBlockTakesANeighbourAfterAChainThatClearsNoneOfItsNeighbours()
	{
		PlayLevel(30);
		Assert.Contains("Killer_Tooltip", Run("show"));
		Assert.EndsWith("k", Cell(3, 2));
		// the tooltip holds the board until a tap
		Assert.DoesNotContain("Killer_Tooltip", Run("touch 100 100", "frames 30", "show"));
		Chain(0, 0, 1, 0, 2, 0);
		Assert.Equal(2, GridFinder.AllBlocks().Count(b => b.Behaviour is KillerBlockBehaviour));
	}

	[Fact]
	public void Level40sBurnBlockHurtsTheAvatarAfterAChainAndSpreads()
	{
		PlayLevel(40);
		Assert.Contains("Burn_Tooltip", Run("show"));
		Assert.EndsWith("b", Cell(3, 5));
		int burned = 0;
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += (damage, type, avatar) => burned += type == CombatHandler.DamageType.BurnDamage ? damage : 0;
		Run("touch 100 100", "frames 30");
		Chain(0, 0, 1, 0, 2, 0);
		Assert.Equal((int)CoreGameplay.Instance.ItemBalancing.BurnBlockDamage, burned);
		Assert.Single(GridFinder.AllGridContainer(), c => c.ContainsGridElement(typeof(BurnGridElement)));
		// the tutorial's second tooltip explains the burned field, and a tap frees the board
		Assert.Contains("BurnField_Tooltip", Run("frames 60", "show"));
		Assert.DoesNotContain("BurnField_Tooltip", Run("touch 100 100", "frames 30", "show"));
		Assert.False(CoreGameplay.Instance.Logic.BlockSelection.Lock);
	}
}
