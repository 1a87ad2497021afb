/*
 * A joker that replaces a coloured block, whose own match test accepts any block, and which tells
 * its item handler when it is flushed. Create picks a random qualifying block and gives it a
 * Joker. The remaining use count decides whether DismantleBlock lets the block go.
 */
using System.Collections.Generic;
using UnityEngine;

public class Joker : BlockBehaviour 
{
    public Joker(Items.Quality quality, JokerItemHandler handler)
        : base()
    {
        m_handler = handler;
        m_quality = quality;
        Destroyable = false;
        DamageMultiplier = 1f;
        m_numberOfUses = 1;
    }

    public static bool Create(Items.Quality quality, JokerItemHandler handler, bool forceCreate = false)
    {
        var candidates = new List<Block>();

	    foreach(var block in GridFinder.AllBlocks())
        {
		    // forceCreate drops only the newly-spawned requirement; the block must still be
		    // destroyable and plainly coloured.
		    if(IsValidBlock(block, forceCreate))
		    {
			    candidates.Add(block);
		    }
	    }

	    if(candidates.Count == 0)
        {
		    return false;	/* no candidates available */
	    }

        // Assigning through the setter runs RemovedFromBlock and SetOnBlock, and runs Start if the
        // block has already started.
        candidates[Random.Range(0, candidates.Count)].Behaviour = new Joker(quality, handler);
        return true;
    }

	public static bool IsValidBlock(Block block, bool forceCreate)
	{
		if(!block.Behaviour.Destroyable)
		{
			return false;
		}
		if(!forceCreate && !block.NewlySpawned)
		{
			return false;
		}
		if(!ColoredBlockBehaviour.IsColoredBlock(block))
		{
			return false;
		}

		// Level index 2 allows only column 3 of the last row. Other levels allow columns 2 through
		// Columns - 2 of the last row, e.g. columns 2 to 5 when Columns is 7.
		if(CoreGameplay.Instance.LevelDataProvider.LevelIndex == 2)
		{
			return block.BlockPositioner.BoardX == 3 && block.BlockPositioner.BoardY == CoreGameplay.Instance.LevelDataProvider.Rows-1;
		}
		else
		{
			return block.BlockPositioner.BoardX > 1 &&
				   block.BlockPositioner.BoardX < CoreGameplay.Instance.LevelDataProvider.Columns - 1 &&
				   block.BlockPositioner.BoardY == CoreGameplay.Instance.LevelDataProvider.Rows - 1;
		}
	}

    public override void Start(Block block)
    {
        base.Start(block);
        block.BlockVisual.SetVisual(CoreGameplay.Instance.ItemBalancing.GetJokerPrefab(m_quality), false, true);
    }

    public override bool IsMatchable(Block that, Block other)
    {
        return true;
    }

    private int m_numberOfUses;
    private Items.Quality m_quality;
    private JokerItemHandler m_handler;

    protected override void BlockVisualFlushedBehaviour(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        base.BlockVisualFlushedBehaviour(block, source, indexOfSelection, sizeOfSelection);
        m_handler.JokerBlockUsed();
    }

    public override bool DismantleBlock(Block b)
    {
        // -1 refuses dismantling. Otherwise the count falls and stops at 0, so with the starting
        // value of 1 the first call and every later one return true.
        if (m_numberOfUses == -1)
        {
            return false;
        }

        m_numberOfUses--;
    
        if (m_numberOfUses <= 0)
        {
            m_numberOfUses = 0;
        }
        return m_numberOfUses == 0;
    }
}
