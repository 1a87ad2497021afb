/*
 * Killer blocks and the handler that tracks them. Each killer registers with KillerBlockHandler
 * when attached and plays a spread animation, then an idle one. A flushed selection of three or
 * more queues a spread, and the next grid resort turns one random coloured neighbour of any live
 * killer into a new killer. A flush about one cell from a killer dismantles it and cancels the
 * queued spread, unless the flush's source has DstAffectSourroundings off.
 */
using PathologicalGames;
using UnityEngine;

public class KillerBlockBehaviour : BlockBehaviour
{
    private const string EffectBlockVisualStr = "Block";
    Block m_block;
    readonly BlockScriptedAnimationHandler m_aniHandler = new BlockScriptedAnimationHandler();

    public KillerBlockBehaviour()
        : base()
    {
        Destroyable = true;
        SingleTab = false;
        Selectable = false;
        // Off, so flushes caused by a killer block are ignored by handleFlush and do not knock out
        // neighbouring killers.
        DstAffectSourroundings = false;
    }

    public override void SetOnBlock(Block block)
    {
        base.SetOnBlock(block);
        m_block = block;
        CoreGameplay.Instance.Grid.KillerBlockHandler.RegisterBlock(block);
        block.BlockVisual.SetVisual(CoreGameplay.Instance.VisualProvider.BlockKiller, false, true);
        block.BlockVisual.IntersecptRelease = effectIntercept;
        m_aniHandler.Setup(m_block.BlockVisual.Current);

        startEffect();
    }

    void effectIntercept(Transform visual, SpawnPool spawn)
    {
        // Resorting is locked while the kill animation plays and freed after the same time the
        // visual stays before despawn.
        CoreGameplay.Instance.Grid.ResortBlocker.LockResort();
        var kill = visual.gameObject;
        m_aniHandler.Setup(kill);
        var timeToDelete = m_aniHandler.FindAndPlay(CoreGameplay.Instance.VisualEffectProvider.KillerBlockKillAnimation, () => { });
        spawn.Despawn(visual, timeToDelete, spawn.transform);

        CoreGameplay.Instance.Grid.ResortBlocker.FreeResort(timeToDelete);
    }

    private void startEffect()
    {
        var block = m_block.BlockVisual.Current;

        m_aniHandler.Setup(block);
        // Shows the "Block" child under the visual's first child and sets its sprite to the atlas
        // name of the block's colour. beginIdle is passed as the callback that switches to the
        // idle animation.
        var effectBlockVisual = block.transform.GetChild(0).FindChild(EffectBlockVisualStr);
        effectBlockVisual.gameObject.SetActive(true);
        var sprite = effectBlockVisual.gameObject.GetComponent<tk2dBaseSprite>();
        sprite.SetSprite(BlockColor.GetAtlasName(m_block.Color));
        m_aniHandler.FindAndPlay(CoreGameplay.Instance.VisualEffectProvider.KillerBlockSpreadAnimation, beginIdle);
    }

    private void beginIdle()
    {
        var block = m_block.BlockVisual.Current;
        m_aniHandler.Setup(block);
        m_aniHandler.FindAndPlay(CoreGameplay.Instance.VisualEffectProvider.KillerBlockIdleAnimation, () => { });
    }

    public override void Update()
    {
        base.Update();
        m_aniHandler.Update();
    }
}

public class KillerBlockHandler
{
    private System.Collections.Generic.List<Block> m_listKiller = new System.Collections.Generic.List<Block>();
    private bool m_bSpreadQueued;

    public KillerBlockHandler()
    {

    }

    /// <summary>
    /// The handler reacts to nothing until this subscribes it to the four grid events.
    /// </summary>
    public void Start()
    {
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent += GridResortedEvent;
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
        CoreGameplay.Instance.Logic.Events.OnContainerFlushed += OnContainerFlushed;
    }

    void OnContainerFlushed(GridElementContainer container, BlockBehaviour source)
    {
        handleFlush(container, source);
    }

    void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        handleFlush(block.Container, source);
    }

    void handleFlush(GridElementContainer container, BlockBehaviour source)
    {
        // A null source counts as affecting surroundings.
        if (source != null && (!source.DstAffectSourroundings)) return;
        foreach (Block killer in m_listKiller)
        {
            var dst = CoreGameplay.Instance.Grid.GridFinder.GetDistance(killer, container);
            // A distance between 0.9 and 1.1 selects killers one cell away from the flushed
            // container, not the one in it.
            if (isStillActive(killer) && dst < 1.1f && dst > 0.9f)
            {
                CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(killer, killer.Behaviour);
                // Losing a killer this turn cancels the pending spread.
                m_bSpreadQueued = false;
            }
        }
    }

    void SelectionFlushEvent(System.Collections.Generic.List<Block> selection)
    {
        // Also prunes dead killers, so the list stays current.
        if (selection.Count >= 3)
        {
            m_bSpreadQueued = true;
            updateList();
        }
    }

    void GridResortedEvent()
    {
        if (!m_bSpreadQueued)
            return;

        var candidates = GetSpawnCandidates();

        if (candidates.Count > 0)
        {
            var block = candidates[Random.Range(0, candidates.Count)];
            block.Behaviour = new KillerBlockBehaviour();

            if(IrregularSFXHandler.Instance != null) IrregularSFXHandler.Instance.OnKillerblockSpread();
        }

        // Cleared after any resort, so each queued spread adds at most one killer.
        m_bSpreadQueued = false;
    }

    public void RegisterBlock(Block block)
    {
        // Duplicates are skipped, so re-attaching to the same block keeps one entry.
        foreach (Block b in m_listKiller)
        {
            if (b == block)
                return;
        }
        m_listKiller.Add(block);
    }

    void updateList()
    {
        var list = new System.Collections.Generic.List<Block>();
        foreach (Block b in m_listKiller)
        {
            if (isStillActive(b))
                list.Add(b);
        }
        m_listKiller = list;
    }

    bool isStillActive(Block killer)
    {
        // Active means the block still occupies its own cell and its behaviour is exactly
        // KillerBlockBehaviour; replaced or converted blocks drop out on the next updateList.
        if (CoreGameplay.Instance.Grid.GetContainer(killer.BlockPositioner.BoardX, killer.BlockPositioner.BoardY).Block == killer
        && killer.Behaviour.GetType() == typeof(KillerBlockBehaviour))
            return true;
        return false;
    }

    System.Collections.Generic.List<Block> GetSpawnCandidates()
    {
        updateList();

        // The set removes duplicates, so a coloured block touching two killers is a candidate once
        // and is not more likely to be picked.
        var list = new System.Collections.Generic.HashSet<Block>();

        foreach (Block b in m_listKiller)
        {
            foreach (Block c in CoreGameplay.Instance.Grid.GetNeighbours(b))
            {
                if (c.Behaviour.GetType() == typeof(ColoredBlockBehaviour))
                {
                    list.Add(c);
                }
            }
        }

        return new System.Collections.Generic.List<Block>(list);
    }
}
