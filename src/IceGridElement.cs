/*
 * Ice layer on a cell that blocks both falling through and selection there until a flush on or
 * next to the cell breaks it. The selection-visual flush and the container-flushed event both lead
 * to handleFlush, and Removed unsubscribes both.
 */
using UnityEngine;

public class IceGridElement : GridElementBehaviour
{
    private GridElement m_element;
    public IceGridElement()
    {
    }

    public static void Create(GridElementContainer c)
    {
        GridElement element = GridElement.Create();

        IceGridElement logic = new IceGridElement();
        element.Behaviour = logic;
        c.AddElement(element, -0.5f);
    }

    public override void Start(GridElement element)
    {
        base.Start(element);
        // Set in Start rather than the constructor, so the flags take effect only once the
        // behaviour has started.
        BlocksCanDropThrough = false;
        BlocksCanGetSelected = false;
        element.GridVisual.SetVisual( CoreGameplay.Instance.VisualProvider.GridIce, false, true);
        m_element = element;

        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
        CoreGameplay.Instance.Logic.Events.OnContainerFlushed += OnContainerFlushed;
    }

    private void OnContainerFlushed(GridElementContainer container, BlockBehaviour source)
    {
        handleFlush(container, source);
    }

    private void SelectionVisualFlushEvent( Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        handleFlush(block.Container, source);
    }

    private void handleFlush(GridElementContainer container, BlockBehaviour source)
    {
        // A flush with no source, or from a source that affects its surroundings, breaks ice in
        // any neighbouring container of the flushed one; otherwise only ice in the flushed
        // container itself breaks.
        if (source == null || source.DstAffectSourroundings)
        {
            foreach (GridElementContainer current in CoreGameplay.Instance.Grid.GetNeighbourContainer(container))
            {
                if (current == m_element.Container)
                {
                    m_element.DestroyGridElement();
                }
            }
        }
        else
        {
            if (container == m_element.Container)
            {
                m_element.DestroyGridElement();
            }
        }
    }

    public override void Removed(GridElement element)
    {
        base.Removed(element);
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent -= SelectionVisualFlushEvent;
        CoreGameplay.Instance.Logic.Events.OnContainerFlushed -= OnContainerFlushed;
    }
}
