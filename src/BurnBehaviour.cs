/*
 * A burn block that can't be selected or destroyed by matches. After a flushed selection of at
 * least the match size, unless combat is globally stunned, it plays its damage animation and deals
 * burn damage to the avatar, both delayed by its order in the grid. The same selection queues a
 * spread, and after the next grid resort a random neighbouring single-element container becomes a
 * burn cell. The block dismantles itself once it sits in row 0 and has settled. Its event
 * subscriptions last from SetOnBlock until the block is removed or flushed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class BurnBehaviour : BlockBehaviour
{
    Block m_block;
    private bool m_queueSpread;

    /// <summary>
    /// -1 means no pending reset; any other value is the time at which the idle animation is
    /// restored.
    /// </summary>
    private float m_resetDamageAnimation = -1f; 

    public BurnBehaviour()
        : base()
    {
        Destroyable = false;
        SingleTab = false;
        Selectable = false;
    }

    public override void SetOnBlock(Block block)
    {
        base.SetOnBlock(block);
        block.BlockVisual.SetVisual(CoreGameplay.Instance.VisualProvider.BlockBurn, false, false);
        m_block = block;
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent += GridResortedEvent;
        // Replaces the default release so the visual plays its explosion clip before it is
        // despawned or destroyed.
        block.BlockVisual.IntersecptRelease = releaseIntercept;

    }

    void releaseIntercept(Transform visual, SpawnPool spawn)
    {
        string str = "AtomicExplosionAnimation";
        // Without an Animation on the first child, or without the clip, the visual goes at once;
        // with the clip, it is removed after the clip's length.
        Animation ani = visual.GetChild(0).animation;
        if (ani == null)
        {
            if (spawn != null)
                spawn.Despawn(visual, 0f, spawn.transform);
            else
                GameObject.Destroy(visual.gameObject, 0f);
            return;
        }
        AnimationClip clip = ani.GetClip(str);

        if (clip != null)
        {
            ani.Play(clip.name);
            if (spawn != null)
                spawn.Despawn(visual, ani.GetClip(str).length, spawn.transform);
            else
                GameObject.Destroy(visual.gameObject, clip.length);
        }
        else
        {
            if (spawn != null)
                spawn.Despawn(visual, 0, spawn.transform);
            else
                GameObject.Destroy(visual.gameObject, 0f);

            // Only this path frees the resort blocker, with zero delay.
            CoreGameplay.Instance.Grid.ResortBlocker.FreeResort(0);
        }
    }

    void GridResortedEvent()
    {
        if (m_queueSpread)
        {
            var m = new List<GridElementContainer>();
            foreach (var container in CoreGameplay.Instance.Grid.GetNeighbourContainer(m_block.Container))
            {
                // Only neighbours holding exactly one element can catch fire, and one of them is
                // chosen at random.
                if (container.Elements.Count == 1)
                {
                    m.Add(container);
                }
            }

            if (m.Count > 0)
            {
                BurnGridElement.Create(m[Random.Range(0, m.Count)], m_block);

                if(IrregularSFXHandler.Instance != null) IrregularSFXHandler.Instance.OnBurnCellSpread();
            }

            // The flag is cleared whether or not a spread happened, so one qualifying selection
            // gives at most one spread.
            m_queueSpread = false;
        }
    }

    public override void Update()
    {
        resetAnimation();
        // Dismantles only in row 0 and only once DstVisualY is not below VisualY. Clearing the
        // queued spread first stops a spread from the removed block.
        if (m_block.BlockPositioner.BoardY != 0) return;
        if (m_block.BlockPositioner.DstVisualY < m_block.BlockPositioner.VisualY) return;
        m_queueSpread = false;
        CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(m_block, m_block.Behaviour, 0, -1, 0f, null);
    }

    public override void RemovedFromBlock(Block block)
    {
        base.RemovedFromBlock(block);
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent -= SelectionFlushEvent;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent -= GridResortedEvent;
    }

    protected override void BlockVisualFlushedBehaviour(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        base.BlockVisualFlushedBehaviour(block, source, indexOfSelection, sizeOfSelection);
        // Unsubscribes here as well, so a flushed burn block stops reacting to later selections
        // and resorts.
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent -= SelectionFlushEvent;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent -= GridResortedEvent;
    }

    void SelectionFlushEvent(List<Block> selection)
    {
        // Selections shorter than the match size are ignored entirely.
        if (selection.Count >= CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
        {
            if(CombatHandler.Instance.GlobalStunned == 0)
            {
                var order = GridFinder.GetOrderInGrid(m_block);
                m_block.StartCoroutine(startDamageAnim(order));
                m_block.StartCoroutine(startDamageOnAvatar(order));
            }
            m_queueSpread = true;
        }
    }

    private IEnumerator startDamageAnim(int order)
    {
        var prov = CoreGameplay.Instance.VisualEffectProvider;
        // Delays are staggered by grid order. With order 2 and a BurnBlockMultipleDelay of 0.1,
        // the animation starts after 0.2 s, and the damage follows BurnEffectToDamageDelay later.
        yield return new WaitForSeconds(order*prov.BurnBlockMultipleDelay);
        makeDamageAnimation();
    }

    private IEnumerator startDamageOnAvatar(int order)
    {
        var prov = CoreGameplay.Instance.VisualEffectProvider;
        yield return new WaitForSeconds(order*prov.BurnBlockMultipleDelay + prov.BurnEffectToDamageDelay);
        CombatHandler.Instance.Avatar.ReceiveDamage((int)CoreGameplay.Instance.ItemBalancing.BurnBlockDamage, CombatHandler.DamageType.BurnDamage);
    }

    private void makeDamageAnimation()
    {
        var ani = m_block.BlockVisual.Current.GetComponentInChildren<Animation>();
        if (ani != null)
        {
            var clip = ani.GetClip("BurnBlockDealsDamageAnimation");
            // A missing clip sets the reset time to now, so the next Update restores idle at once.
            m_resetDamageAnimation = Time.time + (clip == null ? 0 : clip.length);
            if (clip != null)
            {
                ani.Play(clip.name);
            }
        }
    }

    private void resetAnimation()
    {
        if (m_resetDamageAnimation != -1f && m_resetDamageAnimation < Time.time)
        {
            var ani = m_block.BlockVisual.Current.GetComponentInChildren<Animation>();
            // If no Animation is found, the reset stays pending and is retried each frame.
            if (ani != null)
            {
                ani.Play("BurnBlockIdleAnimation");
                m_resetDamageAnimation = -1f;
            }
        }
    }
}
