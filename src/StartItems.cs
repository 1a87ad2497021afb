/*
 * Item that, once the grid exists, turns randomly chosen plain colored blocks into special blocks.
 * The number of Deathstar, Darts and Cleaner behaviours comes from the start-item distribution for
 * its quality. Start applies them at once if the grid is already initialized; otherwise
 * ItemsHandler calls GameBoardInitalized when the grid initialization event fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartItems : GameItem
{
    private Items.Quality m_quality;

    /// <summary>
    /// Instances come only from Create, which fixes the quality.
    /// </summary>
    private StartItems() { }

    public static GameItem Create(Items.Quality quality)
    {
        return new StartItems {m_quality = quality};
    }

    public override void Start()
    {
        base.Start();
        if (CoreGameplay.Instance.Grid.Initialized)
        {
            GameBoardInitalized();
        }
    }

    public override void GameBoardInitalized()
    {
        base.GameBoardInitalized();

        int deathstarCount = 0;
        int dartCount = 0;
        int cleanerCount = 0;

        // Each distribution array is read as [Deathstar, Darts, Cleaner]; with the default {1, 1,
        // 1}, one of each is placed.
        switch (m_quality)
        {
            case Items.Quality.Common:
                deathstarCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistCommon[0];
                dartCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistCommon[1];
                cleanerCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistCommon[2];
                break;
            case Items.Quality.Rare:
                deathstarCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistRare[0];
                dartCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistRare[1];
                cleanerCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistRare[2];
                break;
            case Items.Quality.Legend:
                deathstarCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistLegend[0];
                dartCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistLegend[1];
                cleanerCount = CoreGameplay.Instance.ItemBalancing.StartItemsDistLegend[2];
                break;
        }

        // Blocks are converted one per addBehaviour call, and each call rescans the grid and picks
        // again.
        for (int i = 0; i < deathstarCount; ++i)
        {
            addBehaviour(Behaviours.BehaviourType.Deathstar);
        }

        for (int i = 0; i < dartCount; ++i)
        {
            addBehaviour(Behaviours.BehaviourType.Darts);
        }

        for (int i = 0; i < cleanerCount; ++i)
        {
            addBehaviour(Behaviours.BehaviourType.Cleaner);
        }
    }

    private void addBehaviour(Behaviours.BehaviourType type)
    {
        // Candidates are blocks whose behaviour is exactly ColoredBlockBehaviour, with subclasses
        // excluded, and that are marked RandomEditor. Every column and row of the level is
        // scanned.
        List<Block> possibleBlocks = new List<Block>();

        for (int i = 0; i < CoreGameplay.Instance.LevelDataProvider.Columns; ++i)
        {
            for (int j = 0; j < CoreGameplay.Instance.LevelDataProvider.Rows; ++j)
            {
                Block block = CoreGameplay.Instance.Grid.GetBlock(i, j);

                if (block == null)
                {
                    continue;
                }
                if (block.Behaviour.GetType() != typeof(ColoredBlockBehaviour))
                {
                    continue;
                }

                ColoredBlockBehaviour blockBehaviour = block.Behaviour as ColoredBlockBehaviour;
                if (!blockBehaviour.RandomEditor)
                {
                    continue;
                }

                possibleBlocks.Add(block);
            }
        }

        // Nothing is placed for this call. The loops in GameBoardInitalized still make their
        // remaining calls, and each logs this error again.
        if (possibleBlocks.Count < 1)
        {
            Debug.LogError("The level has not enough random-blocks to add all startitems!");
            return;
        }

        // Random.Range with int bounds excludes the upper bound, so each index from 0 to Count-1
        // is equally likely.
        Block target = possibleBlocks[UnityEngine.Random.Range(0, possibleBlocks.Count)];

        // The behaviour is created with the type's position in the block data provider's Name
        // list. A type missing from that list is skipped without a log.
        int targetBehaviourType = getIndexFor(type);

        if (targetBehaviourType == -1)
        {
            return;
        }

        target.Behaviour = Behaviours.Create(type, targetBehaviourType);
    }

    /// <summary>
    /// Returns the first index of the type in BlockDataProvider.Name, or -1 when it is absent.
    /// </summary>
    private int getIndexFor(Behaviours.BehaviourType type)
    {
        Behaviours.BehaviourType[] behaviourTypes = CoreGameplay.Instance.BlockDataProvider.Name;

        for (int i = 0; i < behaviourTypes.Length; ++i)
        {
            if (behaviourTypes[i] == type)
            {
                return i;
            }
        }

        return -1;
    }
}
