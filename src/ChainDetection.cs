/*
 * Finds the longest path of adjacent containers, starting from one cell, by depth-first search
 * where each consecutive pair of blocks is matchable. Each path is a linked list of ChainElement
 * nodes pointing back through Previous, so branches share their common prefix. Chain keeps the
 * deepest node found as Longest. MaxCalls bounds the total recursion per search, and MaxLength
 * caps path length.
 */
using UnityEngine;

public class ChainDetection
{
    private ChainDetection(int maxCalls, int maxLength)
    {
        MaxCalls = maxCalls;
        MaxLength = maxLength;
    }

    public int MaxCalls { get; private set; }
    public int MaxLength { get; private set; }

    public static ChainDetection Create(int maxCalls = 5000, int maxLength = 42)
    {
        return new ChainDetection(maxCalls, maxLength);
    }

    public ChainElement GetLongestChain(int x, int y)
    {
        return new Chain(CoreGameplay.Instance.Grid.GetContainer(x, y), this).Longest;
    }

    public class ChainElement
    {
        public GridElementContainer Container { get; set; }
        public ChainElement Previous { get; set; }

        /// <summary>
        /// Number of containers from this element back to the start, inclusive.
        /// </summary>
        public int Length { get; set; }
    }

    public class Chain
    {
        public ChainDetection m_handler;
        public int m_calls;

        public Chain(GridElementContainer start, ChainDetection handler)
        {
            this.m_handler = handler;

            ChainElement first = new ChainElement();
            first.Container = start;
            first.Previous = null;
            first.Length = 1;
            this.Longest = first;

            recursiveChaining(first);
        }

        public ChainElement Longest { get; private set; }

        private void recursiveChaining(ChainElement from)
        {

            // m_calls counts across the whole search from one start cell. With the default 5000,
            // the result is the longest path found within that budget, not necessarily the longest
            // possible.
            m_calls++;

            if(m_calls > m_handler.MaxCalls)
            {
                return;
            }

            foreach (var neigbour in CoreGameplay.Instance.Grid.GetNeighbourContainer(from.Container))
            {
                if(!isChainable(from.Container, neigbour))
                {
                    continue;
                }

                ChainElement newElement = new ChainElement();
                newElement.Container = neigbour;
                newElement.Previous = from;
                newElement.Length = from.Length + 1;

                // All neighbours would give the same length, so once one exceeds MaxLength the
                // rest are skipped too.
                if (newElement.Length > m_handler.MaxLength)
                {
                    break;
                }

                // Walks back from the current node so a path never revisits a container.
                if(isInChain(from, newElement))
                {
                    continue;
                }

                recursiveChaining(newElement);
            }

            // Checked after exploring and strictly greater, so the first path to reach a length is
            // kept. A start cell without a block stays at length 1.
            if(from.Length > Longest.Length)
            {
                Longest = from;
            }
        }

        private bool isInChain(ChainElement last, ChainElement add)
        {
            for(ChainElement c = last; c != null; c = c.Previous)
            {
                if(add.Container == c.Container)
                {
                    return true;
                }
            }
            return false;
        }

        private bool isChainable(GridElementContainer a, GridElementContainer b)
        {
            if(a.Block == null || b.Block == null)
            {
                return false;
            }
            return a.Block.IsMatchable(b.Block);
        }
    }
}
