/*
 * Runs a timed item that keeps green out of play and shoots down green dummy blocks. Start takes
 * the green entry out of the grid's shared AvailableBlockColors and recolors any green colored
 * blocks already on the board. It also sets the damage and munition values for the item's quality
 * and subscribes to selection flushes and block spawns. While munition lasts, other spawns may
 * drop a green dummy bubble, and spawned green dummies are queued. Update moves each queued block
 * through two timed lists, launch and then impact. Each match of at least MatchNumber blocks
 * spends one munition, and the last one puts green back and deactivates the item.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorKiller : GameItem
{
    /// <summary>
    /// Pairs a target block with the Time.time at which its next stage is due: its launch time in
    /// m_listMissleToLaunch, or its impact time in m_listBlocksToKill.
    /// </summary>
    class BlockKill
    {
        public Block Block { get; set; }
        public float KillTime { get; set; }
    }

    const BlockColor.ColorTypes ColorToKill = BlockColor.ColorTypes.Green;

    /// <summary>
    /// Added to the CoreGameplay object only to carry a BlockBehaviour whose multipliers are passed
    /// as the source of every missile hit.
    /// </summary>
    Block m_blockPseudo;
    Items.Quality m_quality;
    /// <summary>
    /// The value 10 survives only when the quality matches none of the three branches in Start.
    /// </summary>
    int m_maxMunition = 10;
    int m_munitionUsed = 0;
    bool m_deactivated = false;
    /// <summary>
    /// The same object removed in Start, kept so that exactly this entry is added back when
    /// munition runs out.
    /// </summary>
    BlockColor m_removedColor;

    LinkedList<BlockKill> m_listBlocksToKill = new LinkedList<BlockKill>();
    LinkedList<BlockKill> m_listMissleToLaunch = new LinkedList<BlockKill>();

    private ColorKiller() { }

    public int Munition { get { return m_munitionUsed; } }
    public int MaxMunition { get { return m_maxMunition; } }
    public Items.Quality Quality { get { return m_quality; } }

    public static ColorKiller Create(Items.Quality quality)
    {
        ColorKiller ret = new ColorKiller();
        ret.m_quality = quality;
        return ret;
    }

    public override void Start()
    {
        base.Start();

        // Removing green from the shared list keeps it out of color picks that draw from
        // AvailableBlockColors, such as MoreGreen's, until the item deactivates.
        for(int i = 0; i < CoreGameplay.Instance.Grid.AvailableBlockColors.Count; ++i)
        {
            var blockColor = CoreGameplay.Instance.Grid.AvailableBlockColors[i];

            if (blockColor.Color == ColorToKill)
            {
                m_removedColor = blockColor;
                // Breaking right after Remove keeps the loop off the shortened list, so only the
                // first green entry is taken out.
                CoreGameplay.Instance.Grid.AvailableBlockColors.Remove(blockColor);
                break;
            }
        }

        // If the grid is already built, the green blocks are recolored now instead of waiting for
        // the board-ready hook.
        if (CoreGameplay.Instance.Grid.Initialized)
            GameBoardInitalized();

        // add pseudo black in case of literate programming (I THINK I AM VERY FUNNY)
        m_blockPseudo = CoreGameplay.Instance.gameObject.AddComponent<Block>();
        m_blockPseudo.Behaviour = new BlockBehaviour();
        m_blockPseudo.Behaviour.DstAffectSourroundings = false;

        // Each quality sets the score and damage multipliers to the same balancing value and
        // replaces the default munition cap.
        if (m_quality == Items.Quality.Common)
        {
            m_blockPseudo.Behaviour.ScoreMultiplier = CoreGameplay.Instance.ItemBalancing.ColorKillerDamageCommonMultiplier;
            m_blockPseudo.Behaviour.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.ColorKillerDamageCommonMultiplier;
            m_maxMunition = CoreGameplay.Instance.ItemBalancing.ColorKillerCommonMunition;
        }

        if (m_quality == Items.Quality.Rare)
        {
            m_blockPseudo.Behaviour.ScoreMultiplier = CoreGameplay.Instance.ItemBalancing.ColorKillerDamageRareMultiplier;
            m_blockPseudo.Behaviour.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.ColorKillerDamageRareMultiplier;
            m_maxMunition = CoreGameplay.Instance.ItemBalancing.ColorKillerRareMunition;
        }

        if (m_quality == Items.Quality.Legend)
        {
            m_blockPseudo.Behaviour.ScoreMultiplier = CoreGameplay.Instance.ItemBalancing.ColorKillerDamageLegendMultiplier;
            m_blockPseudo.Behaviour.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.ColorKillerDamageLegendMultiplier;
            m_maxMunition = CoreGameplay.Instance.ItemBalancing.ColorKillerLegendMunition;
        }

        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += onSelectionFlushEvent;
        CoreGameplay.Instance.Logic.Events.NewSpawnedBlockEvent += NewSpawnedBlockEvent;
    }

    private void onSelectionFlushEvent(List<Block> selection)
    {
        if (m_deactivated)
            return;

        // Shorter selections are not matches and cost nothing. For example, with MatchNumber 3 a
        // two-block flush is ignored.
        if (selection.Count < CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
            return;
            
        m_munitionUsed++;

        // inform the itemhandler about the munition -> ui elements must
        // be updated
        ItemsHandler.Instance.Events.NotifyColorKillerMunitionChange(m_munitionUsed, m_maxMunition);

        // The match that uses the last munition deactivates the item. Example: max 10 deactivates
        // on the 10th.
        if (!HasMunition()) 
        {
            m_deactivated = true;
            // Spawning stops here because NewSpawnedBlockEvent and spawnBubble both return once
            // HasMunition is false.
            CoreGameplay.Instance.Grid.AvailableBlockColors.Add(m_removedColor);
        }
    }

    public override void GameBoardInitalized()
    {
        base.GameBoardInitalized();

        //replace all exisitng green blocks
        for (var i = 0; i < CoreGameplay.Instance.LevelDataProvider.Columns; i++)
        {
            for (var j = 0; j < CoreGameplay.Instance.LevelDataProvider.Rows; j++)
            {
                var block = CoreGameplay.Instance.Grid.GetBlock(i, j);

                if (block == null)
                    continue;

                // The type check is exact, so blocks with subclasses of ColoredBlockBehaviour keep
                // their green.
                if (block.Behaviour.GetType() != typeof(ColoredBlockBehaviour))
                    continue;

                if (block.Color.Color == ColorToKill)
                    block.SetRandomColor(false);
            }
        }
    }

    /// <summary>
    /// A dummy green block gets a queued missile. Any other spawn may place a new green bubble at
    /// its position.
    /// </summary>
    private void NewSpawnedBlockEvent(Block block)
    {
        if (!CoreGameplay.Instance.Grid.Initialized)
            return;

        if (!HasMunition())
            return;

        if (isToKill(block))
        {
            BlockKill killer = new BlockKill();
            killer.Block = block;
            killer.KillTime = 
                Time.time;
            // Launches are staggered by queue length. With an interval of 0.5 s and two entries
            // waiting, this block launches 1.5 s from now.
            killer.KillTime += (m_listMissleToLaunch.Count + 1) * CoreGameplay.Instance.ItemBalancing.ColorKillerLaunchInterval;

            m_listMissleToLaunch.AddLast(killer);
        }
        else
        {
            // Blocks spawned in place never cause a bubble.
            if (block.SpawnedInPlace || !CoreGameplay.Instance.Grid.Initialized)
                return;

            // chance of X for spwaning a new color block
            int chance = Random.Range(0, CoreGameplay.Instance.Grid.AvailableBlockColors.Count + 1);

            // Random.Range with ints excludes its upper bound, so chance runs from 0 to Count.
            // With 4 available colors a bubble appears 1 time in 5.
            if (chance == 0)
                spawnBubble(block);
        }
    }

    public override void Update()
    {
        base.Update();

        // Only due entries at the head of the list are drained on each frame.
        while (m_listMissleToLaunch.Count > 0 && m_listMissleToLaunch.First.Value.KillTime < Time.time)
        {
            BlockKill killer = m_listMissleToLaunch.First.Value;

            // The block moves to the impact list, due one flight time after launch. Every entry
            // there is now plus the same constant, so that list stays in time order and draining
            // from its front is enough.
            BlockKill kill = new BlockKill();
            kill.Block = killer.Block;
            kill.KillTime = Time.time + CoreGameplay.Instance.ItemBalancing.ColorKillerMissleFlightTime;
            m_listBlocksToKill.AddLast(kill);

            ItemsHandler.Instance.Events.NotifyColorKillerMissleLaunch(killer.Block);

            m_listMissleToLaunch.RemoveFirst();
        }

        while (m_listBlocksToKill.Count > 0 && m_listBlocksToKill.First.Value.KillTime < Time.time)
        {
            BlockKill killer = m_listBlocksToKill.First.Value;

            // The block is checked again at impact, and one that is no longer a dummy green
            // colored block is left alone.
            if(isToKill(killer.Block))
            {
                // The pseudo block's behaviour is the hit source. The third argument is 2 only
                // while its damage multiplier is positive.
                CoreGameplay.Instance.Logic.Events.NotifyVisualFlush(killer.Block, m_blockPseudo.Behaviour, m_blockPseudo.Behaviour.DamageMultiplier > 0f ? 2 : 0, -1);
                
                CoreGameplay.Instance.Logic.Events.NotifyAvatarAttackFinished();
                
                killer.Block.DestroyBlock();
            }

            m_listBlocksToKill.RemoveFirst();
        }		
    }

    private void spawnBubble(Block other)
    {
        if (GameStateHandler.Instance.SplashTime.Running)
            return;

        if (!HasMunition())
            return;

        // A negative board position means the block has no board place to copy, so no bubble is
        // made.
        if (other.BlockPositioner.BoardX < 0 || other.BlockPositioner.BoardY < 0)
        {
            Debug.LogError("This would have been an error which kills the color killer. WHY????");
            return;
        }

        Block block = Block.CreateBlock(other.BlockPositioner.BoardX, other.BlockPositioner.BoardY);
        // A dummy with ColoredBlockBehaviour and green color is exactly what isToKill matches, so
        // this bubble becomes a missile target.
        block.IsDummy = true;
        block.Behaviour = new ColoredBlockBehaviour();
        block.Color = new BlockColor(BlockColor.ColorTypes.Green);

        // Each time the visual changes, its first sprite is drawn one sorting step above the
        // prefab's first sprite.
        block.BlockVisual.VisualChangedEvent += (GameObject visual) =>
            {
                int sortingOrder = block.BlockVisual.Prefab.GetComponentsInChildren<tk2dBaseSprite>(true)[0].SortingOrder;
                visual.GetComponentsInChildren<tk2dBaseSprite>(true)[0].SortingOrder = sortingOrder + 1;
            };

        block.Information.RocketDismantle = true;
    }

    /// <summary>
    /// Non-dummy blocks are never targets, even when they are green.
    /// </summary>
    private bool isToKill(Block block)
    {
        if (!block.IsDummy)
            return false;

        return block.Behaviour.GetType().Equals(typeof(ColoredBlockBehaviour)) && block.Color.Color == ColorToKill;

    }

    /// <summary>
    /// Used counts up from 0. With a cap of 10 this holds for 0 to 9 uses.
    /// </summary>
    public bool HasMunition()
    {
        return m_munitionUsed < m_maxMunition;
    }
}
