/*
 * Plating layer at depth 0.5 that marks its element to ignore damage and score and destroys itself
 * once a block in its container is flushed; that removal raises the plating destroyed event that
 * drives the kill effect.
 */
using UnityEngine;

public class PlatingGridElement : GridElementBehaviour
{
    private GridElement m_element;
    public PlatingGridElement()
    {
    }

    public static void Create(GridElementContainer c)
    {
        GridElement element = GridElement.Create();

        PlatingGridElement logic = new PlatingGridElement();
        element.Behaviour = logic;
        c.AddElement(element, 0.5f);
    }

    public override void Start(GridElement element)
    {
        base.Start(element);
        // Set on the element's consequence during Start, so they apply only once the behaviour has
        // started.
        element.Consequence.IgnoreDamage = true;
        element.Consequence.IgnoreScore = true;
        element.GridVisual.SetVisual( CoreGameplay.Instance.VisualProvider.GridPlating, false, true);
        m_element = element;

        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
    }

    private void SelectionVisualFlushEvent( Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        if( block.Container == m_element.Container )
        {
            m_element.DestroyGridElement();
        }
    }

    public override void Removed(GridElement element)
    {
        base.Removed(element);
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent -= SelectionVisualFlushEvent;
        
    }
}
