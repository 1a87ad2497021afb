/*
 * A grid cell's block as a Unity component. It holds the block's colour, its swappable behaviour,
 * its visual layers and a positioner, and forwards Unity's Start and Update to them. CreateBlock
 * instantiates the prefab under the anchor, positions it and picks a colour. Behaviours are
 * swapped through the Behaviour setter, which detaches the old one, attaches the new one and
 * starts it if the block has already started. Matching asks the containers and both blocks'
 * behaviours, and DestroyBlock tears the object down once.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BlockEvents))]
public class Block : MonoBehaviour
{
    private BlockPositioner m_blockPositioner;
    public readonly ScriptExistenceHandler<BlockFadeoutHandler> FadeHandler = new ScriptExistenceHandler<BlockFadeoutHandler>(null);
    private BlockEvents m_events;
    /// <summary>
    /// Set in Start; decides whether a newly assigned behaviour must be started at once or wait for
    /// Start.
    /// </summary>
    private bool m_bStarted;

    public static Block CreateBlock(int x, int y, bool spawnAtPosition = false)
    {
        GameObject blockObject = (GameObject)Object.Instantiate(CoreGameplay.Instance.BlockType);
        blockObject.transform.parent = CoreGameplay.Instance.Anchor.transform;
        var block = blockObject.GetComponent(typeof(Block)) as Block;
        block.SpawnedInPlace = spawnAtPosition;
        // m_blockPositioner is created in Awake, which Unity runs during Instantiate for an active
        // prefab, so it is ready here.
        block.m_blockPositioner.SetPosition(x, y, y, true);
        block.NewlySpawned = true;
        // Neighbour colours are avoided only when the block is not spawned in place and the dummy
        // provider asks for it; otherwise any random grid colour is used.
        block.SetRandomColor(!spawnAtPosition && CoreGameplay.Instance.DummyProvider.MakeBubblesNotRandom);

        return block;
    }

    /// <summary>
    /// Every block begins as a plain coloured block until another behaviour is assigned.
    /// </summary>
    private BlockBehaviour m_behaviour = new ColoredBlockBehaviour();

    public Transform Transform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = gameObject.transform;
            }
            return m_transform;
        }
    }

    private BlockColor m_color;

    private bool m_bDestroyed;
    private Transform m_transform;

    private List<BlockVisual> m_blockVisual = new List<BlockVisual>();

    public BlockVisual BlockVisual
    {
        get
        {
            return GetBlockVisualLayer(0);
        }
    }

    public BlockInformation Information
    {
        get;
        set;
    }

    public bool SpawnedInPlace
    {
        get;
        private set;
    }

    public bool NewlySpawned
    {
        get;
        set;
    }

    public bool ReservedByComboBlock
    {
        get;
        set;
    }

    public bool AboutToDismantle
    {
        get;
        set;
    }

    public bool IsDummy
    {
        get;
        set;
    }

    private bool m_ignoreDismantle;

    public bool IgnoreDismantle
    {
        get
        {
            return m_ignoreDismantle;
        }
        set
        {
            if (AboutToDismantle)
            {
                Debug.LogError(this + " is already in dismantling list and can't be ignored anymore!");
            }
            m_ignoreDismantle = value;
        }
    }

    public BlockPositioner BlockPositioner
    {
        get
        {
            return m_blockPositioner;
        }
    }

    public BlockColor Color
    {
        get
        {
            return m_color;
        }
        set
        {
            // Only the Color values are compared, so assigning a different BlockColor object with
            // the same Color leaves the visual untouched.
            if ((m_color != null) && m_color.Color == value.Color)
            {
                return; // not changing
            }

            m_color = value;
            BlockVisual.SetVisual(m_color.Prefab, false, true);
        }
    }

    public BlockBehaviour Behaviour
    {
        get
        {
            return m_behaviour;
        }
        set
        {
            // Assigning a behaviour of the same class as the current one is ignored, and the old
            // instance stays on the block with its state.
            if (m_behaviour.GetType() == value.GetType())
            {
                return;
            }

            if (m_behaviour != null)
            {
                m_behaviour.RemovedFromBlock(this);
            }

            // The order is detach, attach, start if already started, then notify with old and new,
            // so listeners see the block already carrying the new behaviour.
            BlockBehaviour stepback = m_behaviour;
            m_behaviour = value;
            m_behaviour.SetOnBlock(this);

            if (m_bStarted)
            {
                m_behaviour.Start(this);
            }

            CoreGameplay.Instance.Logic.Events.NotifyBlockBehaviourChange(stepback, m_behaviour);
        }
    }

    public BlockEvents Events
    {
        get
        {
            return m_events;
        }
    }

    public GridElementContainer Container
    {
        get
        {
            GridElementContainer container =
                CoreGameplay.Instance.Grid.GetContainer(BlockPositioner.BoardX, BlockPositioner.BoardY);
            if (container != null)
            {
                return container;
            }

            // Logs and returns null when no container exists at the positioner's board cell.
            Debug.LogError("This isn't allowed to happen. Stop destroying the game! (" + BlockPositioner.BoardX + ", " + BlockPositioner.BoardY + ")");
            return null;
        }
    }

    private void Awake()
    {
        Information = new BlockInformation();
        m_blockPositioner = new BlockPositioner(this);
        m_events = GetComponent<BlockEvents>();
    }

    public void SetRandomColor(bool scam = false)
    {
        if (scam == false)
        {
            Color = CoreGameplay.Instance.Grid.GetRandomColor();
            return;
        }

        // With scam set, the choices are the grid colours minus every neighbour's colour; e.g.
        // four colours with red and blue neighbours leave two. If the neighbours cover all
        // colours, any random colour is used.
        var availableColors = new List<BlockColor>();

        foreach (var bc in CoreGameplay.Instance.Grid.AvailableBlockColors)
        {
            availableColors.Add(bc);
        }

        foreach (Block b in CoreGameplay.Instance.Grid.GetNeighbours(this))
        {
            availableColors.Remove(b.Color);
        }

        if (availableColors.Count > 0)
        {
            Color = availableColors[Random.Range(0, availableColors.Count)];
        }
        else
        {
            Color = CoreGameplay.Instance.Grid.GetRandomColor();
        }
    }

    public void DestroyBlock()
    {
        // A second call does nothing. Events hear of the flush before they are cleared, so
        // listeners still get it.
        if (m_bDestroyed)
        {
            return;
        }

        gameObject.SetActive(false);
        Events.NotifyBlockVisualFlushed();
        BlockVisual.OnDestroy();
        GameObject.Destroy(gameObject);
        m_bDestroyed = true;
        Events.Clear();
    }

    public bool IsMatchable(Block other)
    {
        if (other == null)
        {
            return false;
        }
        // Checks run in order. SingleTab or unselectable behaviours never match, and IgnoreMatch
        // then accepts any pair. Otherwise the containers must allow the match and at least one
        // side's behaviour must accept, so a behaviour that accepts everything makes any such pair
        // match.
        if (m_behaviour.SingleTab || other.m_behaviour.SingleTab)
        {
            return false;
        }
        if (!Behaviour.Selectable || !other.Behaviour.Selectable)
        {
            return false;
        }

        if (CoreGameplay.Instance.Logic.IgnoreMatch)
        {
            return true;
        }

        if (!Container.IsMatchable(other.Container))
            return false;

        return (Behaviour.IsMatchable(this, other) || other.Behaviour.IsMatchable(other, this));
    }

    public override string ToString()
    {
        return "Block: " + BlockPositioner.BoardX + " / " + BlockPositioner.BoardY;
    }

    /// <summary>
    /// Unity calls this after Awake; behaviours assigned earlier are started here, and later ones
    /// by the Behaviour setter.
    /// </summary>
    public void Start()
    {
        m_bStarted = true;
        m_behaviour.Start(this);
        CoreGameplay.Instance.Logic.Events.NotifyNewSpawnedBlock(this);
    }

    public void Update()
    {
        Behaviour.Update();
        Information.Update();
        BlockPositioner.Update();
    }

    public BlockVisual GetBlockVisualLayer(int index)
    {
        // Layers are created on demand, so asking for index 2 on a fresh block creates layers 0, 1
        // and 2, each bound to this GameObject.
        while (m_blockVisual.Count <= index)
        {
            BlockVisual v = new BlockVisual("Blocks");
            v.GameObject = gameObject;
            m_blockVisual.Add(v);
        }
        return m_blockVisual[index];
    }

    private void OnDestroy()
    {
        // Clears events also when Unity destroys the object without going through DestroyBlock.
        Events.Clear();
    }
}
