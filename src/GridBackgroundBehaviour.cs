/*
 * Behaviour for the background element each container creates in Initalize; on start it only sets
 * the background visual.
 */
using UnityEngine;

public class GridBackgroundBehaviour : GridElementBehaviour
{
    public GridBackgroundBehaviour()
    {

    }

    public override void Start(GridElement element)
    {
        base.Start(element);
        element.GridVisual.SetVisual( CoreGameplay.Instance.VisualProvider.GridBackground, false, true);
    }
}
