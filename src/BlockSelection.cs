/*
 * Keeps the current block selection as an ordered list and turns it into a flush. AddSelection
 * runs a series of gates (lock, dismantler lock, limiters, selectability, GameplayLogic's check)
 * before appending, supports backtracking, and treats a SingleTab block as a selection of its own.
 * FlushSelection decides whether the selection counts as flushed, notifies listeners, then either
 * dismantles the blocks or resorts the grid, and clears the list. Lock is a counter, so several
 * callers can hold it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockSelection
{
    private readonly GameplayLogic m_logic;

    public FlushInformation CurrentFlushInformation { get; private set; }

    /// <summary>
    /// Every registered limiter must allow a block for it to be selected, and must allow flushing
    /// for a flush to count.
    /// </summary>
    private readonly HashSet<ISelectionLimiter> m_selectionAllower = new HashSet<ISelectionLimiter>();
    public HashSet<ISelectionLimiter> SelectionLimiter { get { return m_selectionAllower; } }

    private int m_lock = 0;
    private List<Block> m_listSelections = new List<Block>();

    private BlockDismantler.IAdditionalInformation m_flushDismantlerInformation;

    public BlockDismantler.IAdditionalInformation FlushDismantlerInformation
    {
        get
        {
            return m_flushDismantlerInformation;
        }
        set
        {
            // Overwriting a pending value with another non-null value only logs; the newer value
            // replaces it.
            if (value != null && m_flushDismantlerInformation != null)
            {
                Debug.Log("There is a flushinformation overriden!");
            }
            m_flushDismantlerInformation = value;
        }
    }

    public int MatchNumber { get; set; }

    public List<Block> CurrentlySelected
    {
        get { return m_listSelections; }
    }

    public bool Lock
    {
        get
        {
            return m_lock > 0;
        }
        // Nested lock: setting true twice and then false once leaves m_lock at 1, still locked.
        // Events fire only on the transitions between 0 and 1.
        set
        {
            if (value)
            {
                m_lock++;

                if (m_lock == 1)
                {
                    m_logic.Events.NotifySelectionLockChange(true);
                }
            }

            else
            {
                m_lock--;

                if (m_lock == 0)
                {
                    m_logic.Events.NotifySelectionLockChange(false);
                }
            }
            
        }
    }

    public int LockValue
    {
        get { return m_lock; }
    }

	/// <summary>
	/// Requires a non-empty selection; on an empty list the index is -1 and the List indexer
	/// throws.
	/// </summary>
	public Block Last
	{
		get { return m_listSelections[m_listSelections.Count - 1]; }
	}

    public int Count
    {
        get
        {
            return m_listSelections.Count;
        }
    }

    public BlockSelection(GameplayLogic logic)
    {
        this.m_logic = logic;
        MatchNumber = 3;
    }

    /// <summary>
    /// Removes all but the first selected block, with the per-block notifications of
    /// removeLastSelection.
    /// </summary>
    public void CleanClear()
    {
        while (m_listSelections.Count > 1)
        {
            removeLastSelection();
        }
    }

    public void AddSelection(Block block)
    {
        if (Lock)
        {
            return;
        }

        if (m_logic.Dismantler.Locked)
        {
            return;
        }

        if (block == null)
        {
            return;
        }

        foreach (var limiter in m_selectionAllower)
        {
            if (!limiter.CanSelect(block))
            {
                return;
            }
        }

        // A SingleTab block already heads the selection, so touching any other block ends it
        // through FlushSelection(false), which never dismantles.
        if (CurrentlySelected.Count > 0 && CurrentlySelected[0].Behaviour.SingleTab && CurrentlySelected[0] != block)
        {
            FlushSelection(false);
            return;
        }

        if (!block.Behaviour.Selectable)
        {
            return;
        }

        if (!block.Container.CanGetSelected())
        {
            return;
        }

        // A SingleTab block on an empty selection is taken without GameplayLogic's selection
        // check.
        if (IsEmpty() && block.Behaviour.SingleTab)
        {
            selectBlock(block);
            m_logic.UpdatePossibleSelection();
            return;
        }

        //we hit last , so remove last
        if (m_listSelections.Count > 1 && m_listSelections[m_listSelections.Count - 2] == block)
        {
            removeLastSelection();
            return;
        }

        // Blocks that are already selected further back are ignored, which keeps a chain from
        // looping onto itself.
        if (block.BlockPositioner.Selected)
        {
            return;
        }

        if (!m_logic.IsPossibleToSelect(block))
        {
            return;
        }

        if (m_listSelections.Count > 0)
        {
            m_logic.Events.NotifyNewDrag(Last, block);
        }

        selectBlock(block);
        m_logic.UpdatePossibleSelection();
    }

	private void selectBlock(Block block)
    {
		m_listSelections.Add(block);
		block.BlockPositioner.Selected = true;
		block.Behaviour.BlockSelected(block, m_listSelections.Count);
	}

	private void removeLastSelection()
	{
		Block last = m_listSelections[m_listSelections.Count - 1];
		m_listSelections.RemoveAt(m_listSelections.Count - 1);
		last.BlockPositioner.Selected = false;
        m_logic.Events.NotifyRemoveLastConnection(last);
        m_logic.UpdatePossibleSelection();
    }

    /// <summary>
    /// With dismantle false nothing is destroyed: BlocksFlushed is forced false and the grid is
    /// resorted.
    /// </summary>
    public void FlushSelection(bool dismantle = true)
    {
        if (m_logic.Dismantler.Locked)
        {
            return;
        }

        if (m_listSelections.Count == 0)
        {
            return;
        }

        bool flush = true;
        foreach (var limiter in m_selectionAllower)
        {
            if (!limiter.CanFlush())
            {
                flush = false;
                break;
            }
        }

        CurrentFlushInformation = new FlushInformation();
        // Example with MatchNumber 3: two ordinary blocks give false, three give true, and a
        // single SingleTab block gives true.
        CurrentFlushInformation.BlocksFlushed = flush 
            && (m_listSelections.Count >= MatchNumber || m_listSelections[0].Behaviour.SingleTab);

        if (!dismantle)
        {
            CurrentFlushInformation.BlocksFlushed = false;
        }

        m_logic.Events.NotifySelectionFlush(m_listSelections);
        int i = 0;
        bool blockDismantled = false;
        // Every block is deselected. Only when the selection is flushed does each block get
        // BlockFlushed with its index 0, 1, 2… and the total count.
        foreach (var block in m_listSelections)
        {
            block.BlockPositioner.Selected = false;

            if (CurrentFlushInformation.BlocksFlushed)
            {
                blockDismantled = true;
                if (dismantle)
                {
                    block.Behaviour.BlockFlushed(block, i, m_listSelections.Count);
                }
                i++;
            }
        }

        if (blockDismantled)
        {
            for (int i2 = 0; i2 < m_listSelections.Count; i2++)
            {
                if (dismantle)
                {
                    m_logic.Dismantler.DismantleBlock(m_listSelections[i2], null, i2, m_listSelections.Count,
                    CoreGameplay.Instance.LevelDataProvider.BlockSelectionDestroy, FlushDismantlerInformation, false);
                }
            }

            // The dismantler information is used by this one flush and then cleared for the next.
            FlushDismantlerInformation = null;
        }
        else
        {
            CoreGameplay.Instance.Grid.ResortBlocks();
        }

        m_listSelections.Clear();

        m_logic.UpdatePossibleSelection();
    }

    public bool IsEmpty()
    {
        return m_listSelections.Count == 0;
    }

    public class FlushInformation
    {
        public bool BlocksFlushed { get; set; }
    }

    public interface ISelectionLimiter
    {
        bool CanSelect(Block block);

        bool CanFlush();
    }
}
