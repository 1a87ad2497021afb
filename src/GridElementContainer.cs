/*
 * One cell of the board, holding its board coordinates, the matching visual position, its current
 * block and a list of grid elements such as background, ice, plating or burn. Initalize computes
 * the visual position and adds the background element. AddElement and RemoveElement keep the list,
 * the element's container link and the grid events in step. The selection and falling queries ask
 * every element's behaviour and fail if any one forbids.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class GridElementContainer
{
    public GridElement Background { get; private set; }
    private List<GridElement> m_listGridElements = new List<GridElement>();
    private int m_iX;
    private int m_iY;
    private Block m_block;
    private float m_fVisualX;
    private float m_fVisualY;

    private GridElementContainer()
    {

    }

    public List<GridElement> Elements { get { return m_listGridElements; } }
    public float VisualX { get { return m_fVisualX; } }
    public float VisualY { get { return m_fVisualY; } }
    public int BoardX { get { return m_iX; } }
    public int BoardY { get { return m_iY; } }

    public Block Block { get { return m_block;} set
    {
        // Setting the same block again raises no event; a change notifies with both old and new
        // block before the field is updated.
        if (m_block== value)
        {
            return;
        }
        CoreGameplay.Instance.Grid.Events.NotifyBlockChanged(m_block, value, this);
        m_block = value;
    } }


	public static GridElementContainer Create(int x, int y)
	{
        return new GridElementContainer{m_iX = x, m_iY = y};
	}

    public void Initalize()
    {
        m_fVisualX = BlockPositioner.CalculateXPosition( m_iX );
        m_fVisualY = BlockPositioner.CalculateYPosition( m_iX, m_iY );

        GridElement element = GridElement.Create();
        element.Behaviour = new GridBackgroundBehaviour();
        // The background goes at depth 1.0, higher than burn at 0.4, plating at 0.5 or ice at
        // -0.5.
        AddElement(element, 1.0f);
        Background = element;
    }

    public void AddElement( GridElement element, float z )
    {
        element.SetPosition(m_iX, m_iY, z, 1.0f);
        m_listGridElements.Add( element );
        // AddedTo links the container and starts the behaviour, so listeners of the added event
        // see a started element.
        element.AddedTo( this );
        CoreGameplay.Instance.Grid.Events.NotifyGridElementAdded( element );
    }

    public void RemoveElement(GridElement element)
    {
        // Listeners are notified before the element leaves the list and loses its container, so
        // destroy effects can still read its cell position.
        CoreGameplay.Instance.Grid.Events.NotifyGridElementRemoved( element );
        m_listGridElements.Remove( element );
        element.RemovedFrom(this);
    }

    public bool IsInVisual(float mouseX, float mouseY)
    {
        // Maps screen pixels to board units so that the screen height spans 2 units, centred on
        // the screen. Screen.height/2 and Screen.width/2 are integer halves. E.g. on an 800x600
        // screen a click at (400, 500) maps to (0.25, 0.25).
        float visualScale = 2.0f/Screen.height;
        float visualMouseY = (mouseY - Screen.height/2)*visualScale;
        float visualMouseX = (mouseX - Screen.width/2)*visualScale;

        float dX = visualMouseX - m_fVisualX;
        float dY = visualMouseY - m_fVisualY;

        float radius = BlockPositioner.EqTriangleHeight*CoreGameplay.Instance.Grid.VisualScale*CoreGameplay.Instance.m_fBlockInputRadius;
        // Comparing squared distance with squared radius avoids a square root; a point exactly on
        // the radius counts as inside.
        float distance = dX*dX + dY*dY;
        return distance <= (radius*radius);
    }

    public bool ContainsGridElement(Type gridElementBehaviour)
    {
        foreach (GridElement current in m_listGridElements)
        {
            // Exact type match, so subclasses of the requested behaviour type are not found.
            if (current.Behaviour.GetType().Equals(gridElementBehaviour))
            {
                return true;
            }
        }
        return false;
    }

    public GridElement FindGridElement(Type gridElementBehaviour)
    {
        foreach (GridElement current in m_listGridElements)
        {
            if (current.Behaviour.GetType().Equals(gridElementBehaviour))
            {
                return current;
            }
        }
        return null;
    }

    public bool CanGetSelected()
    {
        // A container with no elements allows selection.
        foreach (GridElement current in m_listGridElements)
        {
            if (!current.Behaviour.BlocksCanGetSelected)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsMatchable(GridElementContainer other)
    {
        if (!other.CanGetSelected() || !CanGetSelected())
        {
            return false;
        }
        return true;
    }

    public bool CanBlocksFallThrough()
    {
        foreach (GridElement current in m_listGridElements)
        {
            if (!current.Behaviour.BlocksCanDropThrough)
            {
                return false;
            }
        }
        return true;
    }

    public Block CreateBlock()
    {
        // Returns the existing block instead of creating a second one.
        if (m_block != null)
        {
            return m_block;
        }
        return CoreGameplay.Instance.Grid.SetBlock(BoardX, BoardY, true);
    }
}
