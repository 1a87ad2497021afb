/*
 * Event hub for changes on grid containers: each Notify method raises its event only when it has
 * subscribers, so callers need no null checks. Removing an element also raises the ice or plating
 * destroyed event when its behaviour is exactly that type, which is how the destroy-effect
 * handlers learn of it. Clear detaches every subscriber at once.
 */
using UnityEngine;


public class GridContainerEvents
{
    public GridContainerEvents()
    {

    }

    /// <summary>
    /// Raised by the container's Block setter before the new block is stored.
    /// </summary>
    public delegate void BlockChangedHandler( Block oldBlock, Block newBlock, GridElementContainer container );

    public delegate void GridElementHandler( GridElement element);

    public event BlockChangedHandler BlockChangedEvent;

    public event GridElementHandler GridElementAddedEvent;

    public event GridElementHandler GridElementRemovedEvent;

    public delegate void GridContainerHandler(GridElementContainer container);

    public event GridContainerHandler BlockReachedPositionEvent;

    public event GridContainerHandler BlockBouncedEvent;

    public event GridElementHandler IceBlockDestroyedEvent;

    public event GridElementHandler PlatingDestroyedEvent;

    public void NotifyBlockChanged( Block oldBlock, Block newBlock, GridElementContainer container )
    {
        if (BlockChangedEvent != null)
        {
            BlockChangedEvent(oldBlock, newBlock, container);
        }
    }

    public void NotifyGridElementAdded( GridElement element )
    {
        if( GridElementAddedEvent != null )
        {
            GridElementAddedEvent( element );
        }
    }

    public void NotifyGridElementRemoved( GridElement element )
    {
        if( GridElementRemovedEvent != null )
        {
            GridElementRemovedEvent( element );
        }

        // Exact type comparison, so a subclass of IceGridElement or PlatingGridElement raises
        // neither event; both run after GridElementRemovedEvent, while the element is still in its
        // container.
        if (element.Behaviour.GetType() == typeof(IceGridElement))
        {
            NotifyIceBlockDestroyed(element);
        }

        if (element.Behaviour.GetType() == typeof(PlatingGridElement))
        {
            NotifyPlatingDestroyed(element);
        }
    }

    public void NotifyBlockReachedPosition(GridElementContainer container)
    {
        if (BlockReachedPositionEvent != null)
        {
            BlockReachedPositionEvent(container);
        }
    }

    public void NotifyBlockBounced(GridElementContainer container)
    {
        if (BlockBouncedEvent != null)
        {
            BlockBouncedEvent(container);
        }
    }

    public void NotifyIceBlockDestroyed(GridElement element)
    {
        if (IceBlockDestroyedEvent != null)
        {
            IceBlockDestroyedEvent(element);
        }
    }

    public void NotifyPlatingDestroyed(GridElement element)
    {
        if (PlatingDestroyedEvent != null)
        {
            PlatingDestroyedEvent(element);
        }
    }
    
    /// <summary>
    /// Resets all seven events, dropping every handler, including those on objects that never
    /// unsubscribed.
    /// </summary>
    public void Clear()
    {
        BlockChangedEvent = null;
        GridElementAddedEvent = null;
        GridElementRemovedEvent = null;
        BlockReachedPositionEvent = null;
        BlockBouncedEvent = null;
        IceBlockDestroyedEvent = null;
        PlatingDestroyedEvent = null;
    }
}
