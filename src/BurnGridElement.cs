/*
 * A hazard on one grid cell, tied to a burn block. It sits at depth 0.4, plays a spreading
 * animation when it starts and switches to a looping wave animation once that clip has run. While
 * active it listens for selection-visual flushes. When a flushed block stands in its own
 * container, it deals burn damage through the combat handler on behalf of the burn block and then
 * destroys itself. Its release hook plays a kill clip before the visual goes back to its pool or
 * is destroyed.
 */
using UnityEngine;

public class BurnGridElement : GridElementBehaviour
{
    private GridElement m_element;
    private Block m_burnBlock;
    /// <summary>
    /// Time at which the idle wave animation should start; -1 means no switch is pending.
    /// </summary>
    private float m_startIdle = -1;

    public BurnGridElement( Block burnBlock )
    {
        m_burnBlock = burnBlock;
    }

    public static void Create(GridElementContainer c, Block burnBlock)
    {
        GridElement element = GridElement.Create();        
        element.Behaviour = new BurnGridElement(burnBlock);
        c.AddElement(element, 0.4f);
    }

    public override void Start(GridElement element)
    {
        base.Start(element);
        element.GridVisual.SetVisual(CoreGameplay.Instance.VisualProvider.GridBurn, false, true);
        m_element = element;
        playStartAnimation();
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
        // Routes the visual's release through addAnimationToReleaseVisual so the kill clip can
        // play before the visual disappears.
        element.GridVisual.IntersecptRelease = addAnimationToReleaseVisual;
    }

    private void addAnimationToReleaseVisual(Transform visual, PathologicalGames.SpawnPool spawn)
    {
        //play animation get the animaion clip name and the sleep time
        string clipName = "PollutedCellKillAnimation";
        Animation particleAnim = visual.GetChild(0).animation;
        particleAnim.Play(clipName);
        // Both branches wait the clip's length, so the kill animation finishes before the visual
        // returns to the pool or is destroyed.
        if (spawn != null)
        {
            spawn.Despawn(visual, particleAnim.GetClip(clipName).length, spawn.transform);
        }
        else
        {
            Object.Destroy(visual.gameObject, particleAnim.GetClip(clipName).length);
        }
        
    }

    private void playStartAnimation()
    {
        Animation[] animations = m_element.GridVisual.GameObject.GetComponentsInChildren<Animation>();
        foreach (Animation animation in animations)
        {
            AnimationClip clip = animation.GetClip("PollutedCellSpreadingAnimation");
            animation.Stop();
            animation.Play(clip.name);
            // Each child animation overwrites this, so the last clip's length decides the switch;
            // e.g. a 1.2 s clip started at time 10 sets 11.2.
            m_startIdle = Time.time + clip.length;
        }
    }

    public override void Update(GridElement element)
    {
        base.Update(element);
        checkAnimation();
    }

    private void checkAnimation()
    {
        if (m_startIdle == -1)
        {
            return;
        }

        if (m_startIdle < Time.time)
        {
            Animation[] animations = m_element.GridVisual.GameObject.GetComponentsInChildren<Animation>();
            foreach (Animation animation in animations)
            {
                AnimationClip clip = animation.GetClip("PollutedCellWavesAnimation");
                animation.Stop();
                animation.Play(clip.name);
                // Resetting to -1 makes the switch happen once, since checkAnimation returns early
                // from then on.
                m_startIdle = -1;
            }
        }
    }

    private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        if (block == null)
        {
            return;
        }
        if (block.Container == m_element.Container)
        {
            // The flag argument is true only for the last block of the selection: with four
            // blocks, index 3 gives 3 == 4 - 1.
            CombatHandler.Instance.MakeCustomDamage((int) CoreGameplay.Instance.ItemBalancing.BurnBlockGridDamage, CombatHandler.DamageType.BurnDamage, (indexOfSelection == (sizeOfSelection - 1)),
                                                    m_burnBlock.Behaviour, false, block.BlockPositioner.VisualX, block.BlockPositioner.VisualY);

            m_element.DestroyGridElement();
        }
    }

    public override void Removed(GridElement element)
    {
        base.Removed(element);
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent -= SelectionVisualFlushEvent;
        
    }
}
