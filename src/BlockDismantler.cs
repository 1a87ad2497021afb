/*
 * Queues block dismantles, container flushes and attack-finish markers, then plays them back one
 * at a time on the logic clock so each removal can be staggered. The enqueue methods add a
 * DismantleElement at the back, or at the front when instant, and lock block selection. Update
 * runs every element whose due time has passed and raises visual-flush, container-flush or
 * attack-finished events for it. Delays add up: the head is due at m_fNextDismantle, and each
 * processed element moves that time forward by its own NextDismantle. Once the queue is empty, the
 * grid is resorted once and the selection lock is released, optionally only after Input.IsTab
 * turns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BlockDismantler
{
    /// <summary>
    /// One queued step. AttackFinisher entries carry no block or container and only mark the end of
    /// an attack.
    /// </summary>
    private class DismantleElement
    {
        public Block Block { get; set; }

        public GridElementContainer Container { get; set; }

        /// <summary>
        /// BlockNumber and MaxSelectionNumber are passed unchanged to NotifyVisualFlush.
        /// </summary>
        public int BlockNumber { get; set; }

        public int MaxSelectionNumber { get; set; }

        /// <summary>
        /// Delay in logic seconds, added to the shared due time after this element runs. It spaces
        /// this element from the next one, not from the previous one.
        /// </summary>
        public float NextDismantle { get; set; }

        /// <summary>
        /// Result of the behaviour's DismantleBlock call at enqueue time. The block is taken off
        /// the grid and later destroyed only when this is true.
        /// </summary>
        public bool ShouldActualBeDismantled { get; set; }

        public BlockBehaviour DismantleSource { get; set; }

        public bool AttackFinisher { get; set; }

        public IAdditionalInformation Info { get; set; }
    }

    /// <summary>
    /// Set when the queue goes from empty to non-empty, and cleared only by dismantleSelection
    /// after the queue drains, so Locked covers the whole dismantle sequence.
    /// </summary>
    private bool m_boolSelectionLocked;

    /// <summary>
    /// Set after the resort so that the resort runs only once per drained queue while the lock
    /// release is still pending.
    /// </summary>
    private bool m_waitForRelease;

    /// <summary>
    /// Logic time at which the queue head becomes due. It is reset to the current time whenever an
    /// element is added to an empty queue.
    /// </summary>
    private float m_fNextDismantle;

    /// <summary>
    /// Nesting counter behind LockResort. Each true set increments it and each false set decrements
    /// it, so two holders must both release before resorting resumes.
    /// </summary>
    private float m_resortLock;

    private readonly LinkedList<DismantleElement> m_dismantleList = new LinkedList<DismantleElement>();

    public IAdditionalInformation CurrentVisualFlushInformation { get; private set; }

    public bool Empty
    {
        get { return m_dismantleList.Count <= 0; }
    }

    public bool Locked
    {
        get { return m_boolSelectionLocked; }
    }

    public bool LockResort
    {
        get { return m_resortLock > 0; }
        set
        {
            if (value)
            {
                m_resortLock++;
            }
            else
            {
                m_resortLock--;
            }
        }
    }

    /// <summary>
    /// Queues a marker that raises NotifyAvatarAttackFinished after every earlier element has run.
    /// Unlike the other enqueue methods, it resets the due time to now even when the queue is not
    /// empty, and it leaves m_boolSelectionLocked unchanged.
    /// </summary>
    public void FinishSpecialBlockAttack()
    {
        DismantleElement newElement = new DismantleElement();

        newElement.AttackFinisher = true;

        newElement.BlockNumber = 0;

        newElement.MaxSelectionNumber = -1;

        m_fNextDismantle = CoreGameplay.Instance.CustomTime.Logic.Time;

        m_dismantleList.AddLast(newElement);

        CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
    }


    public void FlushContainer(GridElementContainer container, BlockBehaviour source,
                               float timeToNextDismantle, bool instant = false)
    {
        // Only the first element of a batch starts the lock and the clock. Later elements queue
        // behind it using the accumulated delays.
        if (m_dismantleList.Count > 0)
        {
        }
        else
        {
            m_boolSelectionLocked = true;

            m_fNextDismantle = CoreGameplay.Instance.CustomTime.Logic.Time;
        }

        DismantleElement newElement = new DismantleElement();

        newElement.Block = null;
        newElement.Container = container;

        newElement.DismantleSource = source;

        newElement.NextDismantle = timeToNextDismantle;

        // Instant elements jump to the front and run on the next Update if the head is already
        // due.
        if (!instant)
        {
            m_dismantleList.AddLast(newElement);
        }
        else
        {
            m_dismantleList.AddFirst(newElement);
        }

        CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
    }

    public void DismantleBlock(Block block, BlockBehaviour source, int blockNumber = 0, int maxSelectionNumber = -1,
                               float timeToNextDismantle = 0f, IAdditionalInformation info = null, bool instant = false)
    {
        // Blocks already queued (AboutToDismantle) or flagged IgnoreDismantle are skipped, so a
        // repeated request neither queues the block twice nor restarts the clock.
        if (block != null)
        {
            if (block.IgnoreDismantle || block.AboutToDismantle)
            {
                return;
            }
        }

        if (m_dismantleList.Count > 0)
        {
        }
        else
        {
            m_boolSelectionLocked = true;

            m_fNextDismantle = CoreGameplay.Instance.CustomTime.Logic.Time;
        }

        if (block != null)
        {
            block.AboutToDismantle = true;
        }

        DismantleElement newElement = new DismantleElement();

        newElement.Block = block;

        newElement.DismantleSource = source;

        newElement.BlockNumber = blockNumber;
        newElement.MaxSelectionNumber = maxSelectionNumber;

        newElement.NextDismantle = timeToNextDismantle;

        // Asked now, not when the delay expires. A null block and null container make a pure delay
        // step that raises no event.
        newElement.ShouldActualBeDismantled = block == null ? false : block.Behaviour.DismantleBlock(block);

        newElement.Info = info;

        if (!instant)
        {
            m_dismantleList.AddLast(newElement);
        }
        else
        {
            m_dismantleList.AddFirst(newElement);
        }

        CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

        // The block leaves the grid immediately, so grid logic no longer sees it. Its visual flush
        // and DestroyBlock wait for its turn in the queue.
        if (newElement.ShouldActualBeDismantled)
        {
            CoreGameplay.Instance.Grid.RemoveBlockFromGrid(block);
        }
    }

    public void Update()
    {
        dismantleSelection();
    }

    private void dismantleSelection()
    {
        // Runs as many elements as are due this frame. Example: due time 10.0, three elements with
        // NextDismantle 0.1, logic time 10.15. The first runs and the due time becomes 10.1; the
        // second runs and it becomes 10.2; the third waits for a later frame. Zero delays let
        // elements run in the same frame.
        while (CoreGameplay.Instance.CustomTime.Logic.Time >= m_fNextDismantle && m_dismantleList.Count > 0)
        {
            DismantleElement dismantle = m_dismantleList.First.Value;
            m_dismantleList.RemoveFirst();

            // Cleared as each element runs; every enqueue method sets it again.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = false;

            if (dismantle.AttackFinisher)
            {
                CoreGameplay.Instance.Logic.Events.NotifyAvatarAttackFinished();
            }
            else
            {
                // Readable by handlers during NotifyVisualFlush. It keeps this value until the
                // next non-marker element replaces it.
                CurrentVisualFlushInformation = dismantle.Info;

                // Destroy block first...we need the real block there...which we do not have anymore if we first destroy the container...
                if (dismantle.Block != null)
                {
                    CoreGameplay.Instance.Logic.Events.NotifyVisualFlush(dismantle.Block, dismantle.DismantleSource,
                                                                         dismantle.BlockNumber,
                                                                         dismantle.MaxSelectionNumber);

                    // Clears only the element's reference; CurrentVisualFlushInformation keeps the
                    // value.
                    dismantle.Info = null;

                    if (dismantle.ShouldActualBeDismantled)
                    {
                        dismantle.Block.DestroyBlock();
                    }
                }

                if (dismantle.Container != null)
                {
                    CoreGameplay.Instance.Logic.Events.NotifyContainerFlush(dismantle.Container, dismantle.DismantleSource);
                }
            }

            m_fNextDismantle += dismantle.NextDismantle;
        }

        // Resort the grid
        if (m_dismantleList.Count <= 0)
        {
            // While LockResort is held, a drained queue releases the lock below without resorting.
            // The resort is not made up later, because m_boolSelectionLocked is false by then.
            if (!m_waitForRelease && !LockResort)
            {
                // Nothing has been queued since the last release, so idle frames return here.
                if (!m_boolSelectionLocked)
                {
                    return;
                }

                CoreGameplay.Instance.Grid.ResortBlocks();
            }

            // This additional security is needed. In some very rare cases (especially with mismatch items that allow
            // a dismantle while unselecting) the m_boolSelectionLocked is still true in the next frame after
            // beeing false 100% sure...we can only guess that something is overridding the variable.

            m_waitForRelease = true;

            // With TabAgainAfterLock, the lock and m_waitForRelease persist, and no further resort
            // runs, until a frame in which Input.IsTab is false.
            if (CoreGameplay.Instance.LevelDataProvider.TabAgainAfterLock)
            {
                if (!CoreGameplay.Instance.Input.IsTab)
                {
                    m_boolSelectionLocked = false;
                    m_waitForRelease = false;
                }
            }
            else
            {
                m_boolSelectionLocked = false;
                m_waitForRelease = false;
            }
        }
    }
}
