/*
 * A MonoBehaviour for one object on a grid cell, whose logic lives in a swappable
 * GridElementBehaviour. Create clones the configured grid prefab and installs a null behaviour.
 * The real behaviour starts when Unity calls Start or when a container adopts the element,
 * whichever comes first, and the behaviour's Started flag keeps it from starting twice.
 * DestroyGridElement removes the element from its container, which notifies listeners, then
 * destroys the object after DestroyTime, releasing its visual on destroy.
 */
using System;
using UnityEngine;

public class GridElement : MonoBehaviour
{
    private GridElementBehaviour m_behaviour;

    private GridElement()
    {
        Consequence = new GridElementConsequence();
        Consequence.IgnoreDamage = false;
        Consequence.IgnoreScore = false;
    }

    public float DestroyTime { get; set; }
    public GridElementConsequence Consequence { get; set; }

    public bool Started { get; private set; }
    public GridElementContainer Container { get; private set; }

    /// <summary>
    /// If the grid element iss destroyed this value will be true
    /// </summary>
    public bool IsDestroyed { get; set; }

    public GridElementBehaviour Behaviour
    {
        get { return m_behaviour; }
        // Replacing a behaviour calls Removed on the old one; the new one starts here only if the
        // element has already started, otherwise Start or AddedTo starts it later.
        set
        {
            if (m_behaviour != null)
            {
                m_behaviour.Removed(this);
            }
            m_behaviour = value;
            if (Started && m_behaviour != null && !m_behaviour.Started)
            {
                m_behaviour.Start(this);
            }
        }
    }

    public BlockVisual GridVisual { get; set; }


    public static GridElement Create()
    {
        GridElement element = (Instantiate(CoreGameplay.Instance.GridType) as GameObject).GetComponent<GridElement>();

        element.Behaviour = new NullGridElementBehaviour();
        return element;
    }

    public void DestroyGridElement()
    {
        if (IsDestroyed)
        {
            return;
        }
        // Set before removal, so removal listeners can see the element is being destroyed and, as
        // the eject effect does, change DestroyTime before the delayed Destroy below reads it.
        IsDestroyed = true;
        if (Container != null)
        {
            Container.RemoveElement(this);
        }
        Destroy(gameObject, DestroyTime);
    }

    private void OnDestroy()
    {
        GridVisual.ReleaseVisual();
    }

    private void Awake()
    {
        GridVisual = new BlockVisual("Grids");
        GridVisual.GameObject = gameObject;
    }

    private void Start()
    {
        gameObject.transform.parent = CoreGameplay.Instance.Anchor.transform;
        Started = true;
        if (Behaviour != null && !Behaviour.Started)
        {
            Behaviour.Start(this);

        }
    }

    private void Update()
    {
        if (Behaviour != null)
        {
            Behaviour.Update(this);
        }
    }

    public void SetPosition( int boardX, int boardY, float z, float scale )
    {
        float visualX = BlockPositioner.CalculateXPosition(boardX);
        float visualY = BlockPositioner.CalculateYPosition(boardX, boardY);
        // The scale multiplies the current local scale, so calling this again on the same element
        // compounds it.
        float visualScale = BlockPositioner.CalculateVisualScale()*scale*gameObject.transform.localScale.x;

        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        gameObject.transform.position = new Vector3(visualX, visualY, z);
        gameObject.transform.localScale = new Vector3(visualScale, visualScale, visualScale);
        Behaviour.PositionSet();
    }

    public void AddedTo(GridElementContainer container)
    {
        if (Container != null)
        {
            new Exception("Multiple parent container not yet supported");
        }
        Container = container;

        if (Behaviour != null && !Behaviour.Started)
        {
           Behaviour.Start(this);
        }
    }

    public void RemovedFrom(GridElementContainer container)
    {
        // With Started cleared, a behaviour assigned afterwards does not start until the element
        // is added to a container again.
        Started = false;
        Container = null;

        if (Behaviour != null )
        {
            Behaviour.Removed(this);
        }
    }
}
