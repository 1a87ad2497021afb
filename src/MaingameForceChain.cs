/*
 * Forces the player to select a given chain of board cells in a fixed order. It registers itself,
 * through Use, as a selection limiter and as a listener for visual flush events. Only the next
 * listed cell may be selected, and a flush is allowed only when the whole list is selected in
 * order. When the flush reaches its last block, it unregisters and calls the chain-made callback
 * once.
 */
using System;
using System.Collections.Generic;

public class MaingameForceChain : BlockSelection.ISelectionLimiter
{
    private Action m_chainMadeCallback;
    private readonly List<int[]> m_toSelect = new List<int[]>();

    /// <summary>
    /// Each entry of blocks is a cell as {x, y}, listed in the order it must be selected.
    /// </summary>
    private MaingameForceChain(int[][] blocks, Action chainMade, bool makeSureSameColor = true)
    {
        m_chainMadeCallback = chainMade;

        Block firstBlock = null;
        foreach (var b in blocks)
        {
            if (makeSureSameColor)
            {
                // Colors are only adjusted when the chain is at least the match length; shorter
                // chains are listed unchanged.
                if (blocks.Length >= CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
                {
                    var currentBlock = CoreGameplay.Instance.Grid.GetBlock(b[0], b[1]);
                    // A cell whose behaviour is not exactly ColoredBlockBehaviour gets a random
                    // color. Each later cell whose color differs from the first cell's then takes
                    // the first cell's color.
                    if (currentBlock.Behaviour.GetType() != typeof(ColoredBlockBehaviour))
                    {
                        ColoredBlockBehaviour.ApplyRandomColor(b[0], b[1]);
                    }

                    if (firstBlock == null)
                    {
                        firstBlock = currentBlock;
                    }
                    else if (currentBlock.Color.Color != firstBlock.Color.Color)
                    {
                        currentBlock.Color = firstBlock.Color;
                    }
                }
            }

            m_toSelect.Add(b);
        }

        CoreGameplay.Instance.Logic.BlockSelection.SelectionLimiter.Add(this);
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
    }

    public static MaingameForceChain Use(int[][] blocks, Action chainMade, bool makeSureSameColor = true) { return new MaingameForceChain(blocks, chainMade, makeSureSameColor); }

    private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        // Flush events arrive once per block; only the last one (index sizeOfSelection - 1) ends
        // the forced chain.
        if (indexOfSelection != sizeOfSelection - 1) { return; }

        CoreGameplay.Instance.Logic.BlockSelection.SelectionLimiter.Remove(this);
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent -= SelectionVisualFlushEvent;

        if (m_chainMadeCallback != null)
        {
            m_chainMadeCallback();
        }
        m_chainMadeCallback = null;
    }

    public bool CanSelect(Block block)
    {
        var iCurrent = CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count;
        // The current selection count indexes the list. With two cells selected, only the third
        // listed cell may be picked; once all are selected, nothing more can be.
        if (m_toSelect.Count <= iCurrent) { return false; }

        var to = m_toSelect[iCurrent];
        if (block.BlockPositioner.BoardX == to[0] && block.BlockPositioner.BoardY == to[1]) { return true; }
        return false;
    }

    public bool CanFlush()
    {
        var iCurrent = CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count;
        if (m_toSelect.Count != iCurrent) { return false; }

        for (int i = 0; i < iCurrent; i++)
        {
            var to = m_toSelect[i];
            var selected = CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected[i];

            if (selected.BlockPositioner.BoardX != to[0] || selected.BlockPositioner.BoardY != to[1]) { return false; }
        }
        return true;
    }
}
