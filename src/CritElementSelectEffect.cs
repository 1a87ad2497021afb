/*
 * Changes the selection visuals when a selection touches a field with a crit grid element. The
 * first such field disables VisualSelectComponent's default view. Removing that field again, or
 * flushing the selection, turns the default view back on. A ConditionalConnectEffectHandler draws
 * connection lines from drag events and drops them on removal and flush.
 */
using UnityEngine;

public class CritElementSelectEffect : ConditionalSelectEffectHandler
{
    public GameObject Connection;
    public float ConnectionScale;
    public VisualSelect VisualSelectComponent;

    /// <summary>
    /// Makes sure the default view is switched off or on only once per crit state.
    /// </summary>
    private bool m_critActive = false;
    private ConditionalConnectEffectHandler m_selectHandler = new ConditionalConnectEffectHandler();

    public override void Start()
    {
        base.Start();
        m_selectHandler.Prefab = Connection;
        m_selectHandler.Scale = ConnectionScale;
        // The prefab and scale must be set before the connect handler starts.
        m_selectHandler.Start(this);
        CoreGameplay.Instance.Logic.Events.NewDragEvent += NewDragEvent;
    }

    public override void Update()
    {
        base.Update();
        m_selectHandler.Update();
    }

    private void NewDragEvent(Block from, Block to)
    {
        m_selectHandler.NotifyNewDrag(from, to);
    }

    public override bool CheckField(Block block)
    {
        // A field counts as a crit field when its container holds a grid element with
        // CritBehaviour.
        return block.Container.ContainsGridElement(typeof(CritBehaviour));
    }

    public override bool ShouldShow(Block block, int index)
    {
        // This passes no source behaviour and the current selection size.
        return CombatHandler.Instance.ShouldMakeAttackFeedback(
            block, null, index, CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count);
    }

    public override void NewSelectionEvent(Block block, int sizeOfSelection)
    {
        base.NewSelectionEvent(block, sizeOfSelection);

        // call only once if we spawn on an elementCrit
        if (!m_critActive && CheckField(block))
        {
            VisualSelectComponent.DefaultViewDisabled = true;
            m_critActive = true;
        }
    }

    public override void RemoveLastConnectionEvent(Block block)
    {
        base.RemoveLastConnectionEvent(block);

        if (m_critActive && CheckField(block))
        {
            VisualSelectComponent.DefaultViewDisabled = false;
            m_critActive = false;
        }

        m_selectHandler.RemoveLastLine(block);
    }

    public override void SelectionFlushEvent(System.Collections.Generic.List<Block> selection)
    {
        base.SelectionFlushEvent(selection);
        // make sure we have to exit the crit-state
        if (m_critActive)
        {
            m_critActive = false;
            VisualSelectComponent.DefaultViewDisabled = false;
        }
        // The lines are told about the flush after the crit state has been cleared.
        m_selectHandler.NotifySelectionFlushed(selection);
    }
}
