using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rules of one frame: plays queued dismantles, turns the finger into a block selection and
/// flushes the selection when the finger is lifted.
/// </summary>
public class GameplayLogic
{
	/// <summary>
	/// Built in CoreGameplay's field initializer, so nothing here may touch CoreGameplay.Instance.
	/// </summary>
	public GameplayLogic()
	{
		Events = new GameplayEvents();
		Dismantler = new BlockDismantler();
		BlockSelection = new BlockSelection(this);
	}

	public BlockSelection BlockSelection { get; private set; }
	public BlockDismantler Dismantler { get; private set; }
	public GameplayEvents Events { get; private set; }

	/// <summary>
	/// While set, a lifted finger keeps the selection instead of flushing it (automatic chaining).
	/// </summary>
	public bool DontFlush { get; set; }

	/// <summary>
	/// While set, any two selectable blocks match.
	/// </summary>
	public bool IgnoreMatch { get; set; }

	public void Update()
	{
		Dismantler.Update();

		if (!CoreGameplay.Instance.Grid.Initialized)
		{
			return;
		}

		GameInput input = CoreGameplay.Instance.Input;
		if (input.IsTab)
		{
			Block block = findBlockAt(input.TabPositionX, input.TabPositionY);
			if (block != null)
			{
				BlockSelection.AddSelection(block);
			}
		}
		else if (!BlockSelection.IsEmpty() && !DontFlush)
		{
			List<Block> chain = new List<Block>(BlockSelection.CurrentlySelected);
			if (!Dismantler.Locked && chain.Count >= BlockSelection.MatchNumber)
			{
				foreach (Block block in chain)
				{
					block.Information.FlushedInChain = chain;
				}
			}
			BlockSelection.FlushSelection();
		}
	}

	/// <summary>
	/// The block nearest to the finger among those whose cell and visual both lie under it.
	/// </summary>
	private Block findBlockAt(float x, float y)
	{
		Block nearest = null;
		foreach (GridElementContainer container in GridFinder.AllGridContainer())
		{
			Block block = container.Block;
			if (block == null || !container.IsInVisual(x, y) || !block.BlockPositioner.IsInVisual(x, y))
			{
				continue;
			}
			if (nearest == null || block.Information.DistanceToTabSquared < nearest.Information.DistanceToTabSquared)
			{
				nearest = block;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Marks every block that could be appended to the current selection.
	/// </summary>
	public void UpdatePossibleSelection()
	{
		foreach (Block block in GridFinder.AllBlocks())
		{
			block.BlockPositioner.Selectable = !block.BlockPositioner.Selected && IsPossibleToSelect(block);
		}
	}

	/// <summary>
	/// A block can start a selection, or continue one when it is a hex neighbour of the last
	/// selected block and matches it.
	/// </summary>
	public bool IsPossibleToSelect(Block block)
	{
		if (BlockSelection.IsEmpty())
		{
			return block.Behaviour.Selectable;
		}
		Block last = BlockSelection.Last;
		return CoreGameplay.Instance.Grid.GetNeighbours(last).Contains(block) && last.IsMatchable(block);
	}
}
