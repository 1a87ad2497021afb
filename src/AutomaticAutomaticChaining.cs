/*
 * Drives automated play as a small state machine. StartChaining locks player input and enters a
 * search state. Once the board has settled and selection is unlocked, that state picks a chain
 * through getPreferredChain and hands it to a select state, which adds the chain's blocks to
 * BlockSelection one at a time. When no chain reaches BlockSelection.MatchNumber, or the chain is
 * short, or the avatar's health is low, it tries to select a single-tap special block through
 * flushSpecials instead. All progress lives in m_state, which each state replaces by assigning a
 * new state object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutomaticAutomaticChaining : MonoBehaviour
{
    public const float WaitForRecolor = 1f;
    public const float DelayBetweenSelect = 0.1f;
    public const float NervousHP = 0.1f;
    public const float CritChain = 6f;
    public const int NumberOfChainPreffered = 12;

    /// <summary>
    /// Starts idle, so nothing is selected until StartChaining is called.
    /// </summary>
    private ChainState m_state = new IdleState();

    public void StartChaining()
    {
        // Input stays locked while this component lives; OnDestroy is the only place here that
        // releases it.
        CoreGameplay.Instance.Input.LockInput = true;
        m_state = new SearchForChainState();
    }

    private void OnDestroy()
    {
        // CoreGameplay.Instance may already be gone during teardown, so the release is skipped
        // rather than dereferencing null.
        if(CoreGameplay.Instance != null)
        {
            CoreGameplay.Instance.Input.LockInput = false;
        }
    }

    private void Update()
    {
        if (CoreGameplay.Instance != null)
        {
            m_state.Update(this);
        }
        else
        {
            // Without a gameplay instance the machine drops back to idle and does not resume by
            // itself; StartChaining must be called again.
            m_state = new IdleState();
        }
    }

    /// <summary>
    /// Gathers every block that is SingleTab and currently selectable, then picks one via
    /// flushPrefferedComboblock. It returns false without touching the selection when no candidate
    /// exists, and true otherwise.
    /// </summary>
    private bool flushSpecials()
    {
        List<Block> specialBlocks = new List<Block>();

        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(x, y);
                if (container.Block == null)
                {
                    continue;
                }
                if (!container.Block.Behaviour.SingleTab)
                {
                    continue;
                }
                if (!container.CanGetSelected())
                {
                    continue;
                }
                specialBlocks.Add(container.Block);
            }
        }

        if (specialBlocks.Count == 0)
        {
            return false;
        }

        flushPrefferedComboblock(specialBlocks);

        return true;
    }

    /// <summary>
    /// Scans candidates in the order flushSpecials gathered them, column by column. It selects the
    /// first one that shares a column with a burn or sidekick container and has a smaller BoardY
    /// than it. With no such match a random candidate is chosen.
    /// </summary>
    private void flushPrefferedComboblock(List<Block> blocks)
    {
        GridElementContainer[] toBringDown = getBlocksToBringDown();
        foreach (var b in blocks)
        {
            foreach (var toBring in toBringDown)
            {
                if (b.Container.BoardX != toBring.BoardX)
                {
                    continue;
                }
                if (b.Container.BoardY < toBring.BoardY)
                {
                    CoreGameplay.Instance.Logic.BlockSelection.AddSelection(b);
                    return;
                }
            }
        }
        CoreGameplay.Instance.Logic.BlockSelection.AddSelection(blocks[Random.Range(0, blocks.Count)]);
    }

    /// <summary>
    /// Relies on getAllChains being sorted longest first, so the first match in each pass is the
    /// longest qualifying chain.
    /// </summary>
    private ChainDetection.ChainElement getPreferredChain()
    {
        ChainDetection.ChainElement[] chains = getAllChains();

        GridElementContainer[] toBringDown = getBlocksToBringDown();

        foreach (var chain in chains)
        {
            // Because the array is sorted, once one chain is below MatchNumber all following ones
            // are too, so the scan stops.
            if (chain.Length < CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
            {
                break;
            }
            foreach (var keep in toBringDown)
            {
                ChainDetection.ChainElement c = chain;
                // Walks the chain backwards through Previous and accepts it as soon as any element
                // shares a column with a target and has a smaller BoardY.
                while (c != null)
                {
                    if (c.Container.BoardX != keep.BoardX)
                    {
                        c = c.Previous;
                        continue;
                    }
                    if (c.Container.BoardY < keep.BoardY)
                    {
                        return chain;
                    }
                    c = c.Previous;
                }
            }
        }

        // Second pass: with no target-column match, look for a container holding a CritBehaviour
        // element and prefer a chain that passes through it.
        GridElementContainer crit = null;

        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(x, y);
                if(container.ContainsGridElement(typeof(CritBehaviour)))
                {
                    crit = container;
                    break;
                }
            }
        }

        //no crit elemenet found, so just take longest
        if(crit == null)
        {
            return chains[0];
        }

        foreach (var chain in chains)
        {
            // Sorted order again: with CritChain 6, reaching a chain of length 5 means no later
            // chain can qualify either, so the longest chain is used.
            if (chain.Length < CritChain )
            {
               return chains[0];
            }
            
            for(var c = chain; c != null ;c = c.Previous)
            {
                if(c.Container.BoardX == crit.BoardX && c.Container.BoardY == crit.BoardY)
                {
                    return chain;
                }
            }
        }

        return chains[0];

    }

    /// <summary>
    /// Returns the containers of blocks whose behaviour is exactly BurnBehaviour; GetType equality
    /// excludes subclasses. Only when there are none does it fall back to SidekickBehaviour blocks,
    /// and an empty array means neither exists.
    /// </summary>
    private GridElementContainer[] getBlocksToBringDown()
    {
        List<GridElementContainer> result = new List<GridElementContainer>();
        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                Block b = CoreGameplay.Instance.Grid.GetBlock(x, y);
                if (b == null)
                {
                    continue;
                }
                if(b.Behaviour.GetType() == typeof(BurnBehaviour))
                {
                    result.Add(b.Container);
                }
            }
        }
        if (result.Count != 0)
        {
            return result.ToArray();
        }

        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                Block b = CoreGameplay.Instance.Grid.GetBlock(x, y);
                if (b == null)
                {
                    continue;
                }
                if (b.Behaviour.GetType() == typeof(SidekickBehaviour))
                {
                    result.Add(b.Container);
                }
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Runs a fresh ChainDetection from every cell and sorts the results by Length descending, so
    /// index 0 is the longest. Cells without a block still contribute a length-1 element.
    /// </summary>
    private ChainDetection.ChainElement[] getAllChains()
    {
        List<ChainDetection.ChainElement> chains = new List<ChainDetection.ChainElement>(7*6);
        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                chains.Add(ChainDetection.Create().GetLongestChain(x, y));
            }
        }

        chains.Sort(delegate (ChainDetection.ChainElement a, ChainDetection.ChainElement b)
        {
            return b.Length - a.Length;
        }
        );

        return chains.ToArray();
    }

    private class ChainState
    {
        public virtual void Update(AutomaticAutomaticChaining handler)
        {

        }
    }

    private class IdleState : ChainState
    {

    }

    /// <summary>
    /// m_nextSearch starts at the creation time, so a fresh search state evaluates on its first
    /// Update; replacing the state is how the delay gets reset.
    /// </summary>
    private class SearchForChainState : ChainState
    {
        private float m_nextSearch = Time.time;

        public override void Update(AutomaticAutomaticChaining handler)
        {
            base.Update(handler);

            if( m_nextSearch > Time.time)
            {
                return;
            }

            // Waits for blocks to settle and for any selection lock to clear, since AddSelection
            // ignores blocks while the selection is locked.
            if (!CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false))
            {
                return;
            }

            if( CoreGameplay.Instance.Logic.BlockSelection.Lock)
            {
                return;
            }

            ChainDetection.ChainElement longest = handler.getPreferredChain();

            if (longest == null || longest.Length < CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
            {
                // No usable chain: try a special block, and if none exists retry after
                // WaitForRecolor seconds.
                if (handler.flushSpecials())
                {
                    handler.m_state = new SearchForChainState();
                }
                else
                {
                    m_nextSearch = Time.time + WaitForRecolor;
                }

                return;
            }

            // Health as a fraction. For example, 8 of 100 hit points gives 0.08, which is at or
            // below NervousHP 0.1 and makes a special block preferred over even a long chain.
            float hp = (CombatHandler.Instance.Avatar.HitPoints / (float)CombatHandler.Instance.Avatar.MaxHitPoints);
            if (longest.Length < NumberOfChainPreffered || hp <= NervousHP)
            {
                if (handler.flushSpecials())
                {
                    handler.m_state = new SearchForChainState();
                    return;
                }
            }

            handler.m_state = new SelectChainState(longest);
        }
    }

    private class ComboBlockSearchState : ChainState
    {
        public ComboBlockSearchState(ChainDetection.ChainElement element)
        {

        }
    }

    /// <summary>
    /// Holds the chain's last element and walks Previous, so blocks are selected from the chain's
    /// end back to its start, one every DelayBetweenSelect seconds. DontFlush stays set until the
    /// whole chain has been added.
    /// </summary>
    private class SelectChainState : ChainState
    {
        ChainDetection.ChainElement m_current;

        private float m_nextSelect = Time.time;

        public SelectChainState(ChainDetection.ChainElement element)
        {
            this.m_current = element;
            CoreGameplay.Instance.Logic.DontFlush = true;
        }

        public override void Update(AutomaticAutomaticChaining handler)
        {
            base.Update(handler);

            // A while rather than an if lets a long frame catch up. With 0.1 s spacing, a 0.35 s
            // gap since the last selection adds several blocks in one Update.
            while(Time.time > m_nextSelect)
            {
                CoreGameplay.Instance.Logic.BlockSelection.AddSelection(m_current.Container.Block);
                m_current = m_current.Previous;
                m_nextSelect += DelayBetweenSelect;
                if (m_current == null)
                {
                    handler.m_state = new SearchForChainState();
                    CoreGameplay.Instance.Logic.DontFlush = false;
                    break;
                }
            }
        }
    }
}
