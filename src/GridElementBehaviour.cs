/*
 * Base logic for a grid element, with hooks the owning GridElement calls on start, every frame,
 * removal and repositioning. By default blocks may fall through and be selected; subclasses clear
 * these flags.
 */
using UnityEngine;

public class GridElementBehaviour
{
    public GridElementBehaviour()
    {
        BlocksCanDropThrough = true;
        BlocksCanGetSelected = true;
    }

    public bool Started { get; set; }

    public bool BlocksCanDropThrough { get; protected set; }
    public bool BlocksCanGetSelected { get; protected set; }
    public virtual void Start(GridElement element)
    {
        Started = true;
    }

    public virtual void Update(GridElement element)
    {

    }

    public virtual void Removed(GridElement element)
    {

    }

    public virtual void PositionSet()
    {
        
    }
}
