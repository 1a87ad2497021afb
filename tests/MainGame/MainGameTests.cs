/*
 * Loads GameMain on its own in a freshly started program and plays it through synthetic touches,
 * one frame at a time. LoadGameMain waits for the grid, turns off the game's server data and waits
 * until the blocks settle. Each test then paints cells to a known colour, drags over them or
 * changes a handler's values, and waits a bounded number of frames for flushes, falls, attacks,
 * scores or the game's end. ScreenOf turns board cells into screen points, so Drag and the raw
 * touch calls land on the intended blocks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The main game scene as the start builds it, played frame by frame through touches on the board.
public class MainGameTests
{
	/// <summary>
	/// Read anew on each access, so it stays null until the scene has built CoreGameplay; the first
	/// wait in LoadGameMain depends on that.
	/// </summary>
	private static CoreGameplay Game { get { return CoreGameplay.Instance; } }

	// Loads GameMain opened directly (no client) in a freshly started program.
	private static void LoadGameMain()
	{
		Fresh.Start();
		GameMainScenes.Register();
		Application.LoadLevel("GameMain");
		Assert.True(EngineHost.RunUntil(() => Game != null && Game.Grid.Initialized, 10));
		// Set only after the first wait, because Game is null before it.
		Game.SendServerData = false;
		// Tests begin only once every block is on its position, so a board coordinate maps to the
		// block that sits there.
		Assert.True(EngineHost.RunUntil(() => Game.Grid.GridFinder.AreAllBlocksOnTheirPosition(), 300));
	}

	private static Vector2 ScreenOf(int x, int y)
	{
		GridElementContainer c = Game.Grid.GetContainer(x, y);
		// Visual units are half a screen height, counted from the screen's centre: on 1024x768,
		// VisualX 0.5 and VisualY -1 give (0.5*384+512, -1*384+384) = (704, 0).
		return new Vector2(c.VisualX * Screen.height / 2f + Screen.width / 2f, c.VisualY * Screen.height / 2f + Screen.height / 2f);
	}

	// Drags the finger over the given cells and lifts it, one frame per step.
	private static void Drag(params int[][] cells)
	{
		// The first cell gets Began and later cells get Moved, each in its own frame; the lift at
		// the last cell takes one more frame, so three cells take four frames.
		for (int i = 0; i < cells.Length; i++)
		{
			EngineHost.Touch(ScreenOf(cells[i][0], cells[i][1]), i == 0 ? TouchPhase.Began : TouchPhase.Moved);
			EngineHost.Frame();
		}
		int[] last = cells[cells.Length - 1];
		EngineHost.Touch(ScreenOf(last[0], last[1]), TouchPhase.Ended);
		EngineHost.Frame();
	}

	private static void Paint(string color, params int[][] cells)
	{
		// The colour is set by board coordinates, whatever the block had before, so a chain's
		// members are known exactly.
		foreach (int[] c in cells) ColoredBlockBehaviour.ApplyColor(c[0], c[1], color);
	}

	/// <summary>
	/// Columns 0 to 2 of the bottom row, which the tests drag as a chain of three.
	/// </summary>
	private static readonly int[][] BottomRow = { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 2, 0 } };

	[Fact]
	public void ChainOfThreeNeighboursIsFlushedAndDamagesTheEnemy()
	{
		LoadGameMain();
		// A zigzag over hex neighbours: odd columns sit half a row higher.
		int[][] zigzag = { new[] { 0, 1 }, new[] { 1, 0 }, new[] { 2, 1 } };
		Paint("Red", zigzag);
		// The blocks are captured before the drag, because afterwards these cells hold other
		// blocks.
		Block[] chain = { Game.Grid.GetBlock(0, 1), Game.Grid.GetBlock(1, 0), Game.Grid.GetBlock(2, 1) };
		Block above = Game.Grid.GetBlock(0, 2);
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		var flushed = new List<Block>();
		Game.Logic.Events.SelectionFlushEvent += s => flushed.AddRange(s);

		Drag(zigzag);

		// The flush event hands over the blocks in the order the finger passed them.
		Assert.Equal(chain, flushed);
		// The ! uses the blocks' bool conversion, which turns false once the block object has been
		// destroyed.
		Assert.True(EngineHost.RunUntil(() => !chain[0] && !chain[1] && !chain[2], 60));
		// With (0,1) emptied, the block from (0,2) falls one row into it.
		Assert.Same(above, Game.Grid.GetBlock(0, 1));
		Assert.True(EngineHost.RunUntil(() => enemy.HitPoints < enemy.MaxHitPoints, 60));
		Assert.True(ScoreHandler.Instance.Score > 0);
		Assert.True(EngineHost.RunUntil(() => Game.Grid.GridFinder.AreAllBlocksOnTheirPosition(), 300));
		// After settling, the board has been refilled and no container is left empty.
		Assert.All(GridFinder.AllGridContainer(), c => Assert.NotNull(c.Block));
	}

	[Fact]
	public void ChainOfBlocksThatAreNotNeighboursIsRefused()
	{
		LoadGameMain();
		Paint("Blue", new[] { 0, 0 }, new[] { 2, 0 });
		Block first = Game.Grid.GetBlock(0, 0), far = Game.Grid.GetBlock(2, 0);

		EngineHost.Touch(ScreenOf(0, 0), TouchPhase.Began);
		EngineHost.Frame();
		// (2,0) is not a neighbour of (0,0), so moving onto it must not extend the selection.
		EngineHost.Touch(ScreenOf(2, 0), TouchPhase.Moved);
		EngineHost.Frame();

		Assert.Equal(new[] { first }, Game.Logic.BlockSelection.CurrentlySelected);
		EngineHost.Touch(ScreenOf(2, 0), TouchPhase.Ended);
		EngineHost.RunFrames(30);
		Assert.True(first && far);
		// Nothing was flushed, so the far block neither vanished nor fell.
		Assert.Same(far, Game.Grid.GetBlock(2, 0));
	}

	[Fact]
	public void EnemyAttacksTheAvatarAfterItsInterval()
	{
		LoadGameMain();
		Avatar avatar = CombatHandler.Instance.Avatar;
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		int attacks = 0;
		CombatHandler.Instance.Events.EnemyStartsAttackEvent += e => attacks++;
		Paint("Green", BottomRow);

		Drag(BottomRow);

		// The drag is the only move. Within 200 frames the avatar must have been hit exactly once,
		// losing AttackStrength cut to an int: a maximum of 100 and a strength of 12.7 leave 88.
		Assert.True(EngineHost.RunUntil(() => avatar.HitPoints < avatar.MaxHitPoints, 200));
		Assert.Equal(1, attacks);
		Assert.Equal(avatar.MaxHitPoints - (int)enemy.AttackStrength, avatar.HitPoints);
	}

	[Fact]
	public void KillingTheLastEnemyWinsOnceAfterTheSplashes()
	{
		LoadGameMain();
		var finished = new List<bool>();
		Game.Logic.Events.OnGameFinished += finished.Add;
		// One hit point left, so flushing any chain kills the enemy.
		CombatHandler.Instance.Enemies.Current.HitPoints = 1;
		Paint("Yellow", BottomRow);

		Drag(BottomRow);

		Assert.True(EngineHost.RunUntil(() => finished.Count > 0, 1500));
		// Sixty more frames show that the finish event does not fire a second time.
		EngineHost.RunFrames(60);
		Assert.Equal(new[] { true }, finished);
		Assert.True(Game.Logic.Events.DebriefData.Score > 0);
	}

	[Fact]
	public void LethalEnemyAttackLosesOnce()
	{
		LoadGameMain();
		var finished = new List<bool>();
		Game.Logic.Events.OnGameFinished += finished.Add;
		// The extra-moves offer was already used in this game, so the hit is lethal.
		EngineHost.SetPrivateField(CombatHandler.Instance.MoreMoves, "m_consumed", true);
		CombatHandler.Instance.Avatar.HitPoints = 1;
		Paint("Purple", BottomRow);

		Drag(BottomRow);

		Assert.True(EngineHost.RunUntil(() => finished.Count > 0, 300));
		EngineHost.RunFrames(60);
		Assert.Equal(new[] { false }, finished);
		Assert.True(Game.Logic.Events.GameFinished);
		// A lost game's debrief carries a score of -1.
		Assert.Equal(-1, Game.Logic.Events.DebriefData.Score);
	}

	[Fact]
	public void SettledBoardWithoutAChainIsRecoloured()
	{
		LoadGameMain();
		string[] colors = { "Red", "Green", "Blue", "Purple", "Yellow" };
		// No two neighbours share a colour: no chain can be made.
		var painted = new HashSet<GridElementContainer>();
		// Greedy colouring in enumeration order: each cell takes the first name whose colour no
		// neighbour painted earlier uses.
		foreach (GridElementContainer c in GridFinder.AllGridContainer())
		{
			var taken = new HashSet<BlockColor.ColorTypes>();
			foreach (GridElementContainer n in Game.Grid.GetNeighbourContainer(c)) if (painted.Contains(n)) taken.Add(n.Block.Color.Color);
			painted.Add(c);
			Paint(System.Array.Find(colors, name => !taken.Contains(BlockColor.GetTypeFromName(name))), new[] { c.BoardX, c.BoardY });
		}
		// The longest chain that starts from any block on the board; 1 means every block stands
		// alone.
		System.Func<int> longest = () => { int l = 0; foreach (Block b in GridFinder.AllBlocks()) l = System.Math.Max(l, ChainDetection.Create().GetLongestChain(b.BlockPositioner.BoardX, b.BlockPositioner.BoardY).Length); return l; };
		Assert.Equal(1, longest());

		Game.Grid.ResortBlocks();
		EngineHost.Frame();

		// One frame after the resort, some chain is long enough to be selected.
		Assert.True(longest() >= Game.Logic.BlockSelection.MatchNumber);
	}

	[Fact]
	public void SidekickReachingTheBottomRowAttacksTheEnemy()
	{
		LoadGameMain();
		Block sidekick = System.Linq.Enumerable.First(GridFinder.AllBlocks(), b => b.Behaviour is SidekickBehaviour);
		var behaviour = (SidekickBehaviour)sidekick.Behaviour;
		Enemy enemy = CombatHandler.Instance.Enemies.Current;
		int hpAtAttack = -1;
		// Records the enemy's hit points at the moment the attack starts; -1 means it has not
		// started yet.
		SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += s => hpAtAttack = enemy.HitPoints;
		int x = sidekick.BlockPositioner.BoardX;
		// Flushing every block below the sidekick in its column, from row 0 upward, lets it fall
		// to the bottom row.
		for (int y = 0; y < sidekick.BlockPositioner.BoardY; y++) Game.Grid.FlushBlock(Game.Grid.GetBlock(x, y), null);

		Assert.True(EngineHost.RunUntil(() => hpAtAttack >= 0 && !SidekicksHandler.Instance.SidekickCurrentlyFighting, 600));
		Assert.Equal(hpAtAttack - behaviour.AttackDamage, enemy.HitPoints);
		// Once the fight is over, the board accepts selections again.
		Assert.False(Game.Logic.BlockSelection.Lock);
	}
}
