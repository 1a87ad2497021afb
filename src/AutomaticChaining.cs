/*
 * Debug toggle bound to the M key. When switched on while blocks are settled and selection is
 * unlocked, it finds the longest chain on the board and selects all its blocks at once with
 * DontFlush set. If that chain is shorter than six and a single-tap special block exists, it
 * selects a random special block instead. Switching it off only clears DontFlush.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutomaticChaining : MonoBehaviour
{
    private bool state = false;

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            // Pressing M while blocks are still moving is ignored entirely, so the toggle does not
            // flip.
            if (!CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false))
            {
                return;
            }
            state = !state;
            if (state)
            {
                if(CoreGameplay.Instance.Logic.BlockSelection.Lock)
                {
                    // Reverts the toggle so the next press tries again rather than switching off.
                    state = false;
                    return;
                }
                ChainDetection.ChainElement longest = GetLongestChain();

                LinkedList<GridElementContainer> containers = new LinkedList<GridElementContainer>();

                // A chain of length 5 or less tries a special block first; with no special block
                // the short chain is still selected.
                if (longest.Length < 6)
                {
                    if (flushSpecials())
                    {
                        state = false;
                        return;
                    }
                }

                for (ChainDetection.ChainElement c = longest; c != null; c = c.Previous )
                {
                    // AddFirst reverses the Previous links, so blocks are selected from the
                    // chain's start to its end.
                    containers.AddFirst(c.Container);
                }

                CoreGameplay.Instance.Logic.DontFlush = true;
                foreach (var container in containers)
                {
                    CoreGameplay.Instance.Logic.BlockSelection.AddSelection(container.Block);
                }
            }
            else
            {
                CoreGameplay.Instance.Logic.DontFlush = false;
            }
        }
    }

    private bool flushSpecials()
    {
        List<Block> specialBlocks = new List<Block>();

        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(x, y);
                if(container.Block == null)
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

        if(specialBlocks.Count == 0)
        {
            return false;
        }

        CoreGameplay.Instance.Logic.BlockSelection.AddSelection(specialBlocks[Random.Range(0, specialBlocks.Count)]);

        return true;
    }

    /// <summary>
    /// Scans every cell in x-then-y order and keeps a result only when it is strictly longer, so
    /// ties go to the first cell found.
    /// </summary>
    private ChainDetection.ChainElement GetLongestChain()
    {
        ChainDetection.ChainElement longest = null;

        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                ChainDetection.ChainElement c = ChainDetection.Create().GetLongestChain(x, y);

                if (longest == null || c.Length > longest.Length)
                {
                    longest = c;
                }
            }
        }

        return longest;
    }
}
