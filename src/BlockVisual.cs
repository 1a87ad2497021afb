/*
 * Owns the one display object of a block, spawned from a named pool or instantiated, and swaps,
 * parents and releases it. SetVisual releases the previous visual before creating the new one. It
 * places the new visual under the owner GameObject or, when detached, under the gameplay anchor,
 * then notifies its VisualEffectHandler components and VisualChangedEvent subscribers.
 * ReleaseVisual either hands the visual to the IntersecptRelease callback or despawns or destroys
 * it. GameObject must be set before an attached SetVisual, because parenting uses its transform.
 */
using UnityEngine;
using PathologicalGames;

public class BlockVisual
{
    public delegate void EventHandler(GameObject visual);
    public delegate void InterceptRelease(Transform visual, SpawnPool spanw);
    private SpawnPool m_pool;
    private Transform m_currentVisual;
    private string m_strPoolName;
    private bool m_detached = false;
    private bool m_usedPool = false;
    private bool m_active = true;

    public event EventHandler VisualChangedEvent;

    public BlockVisual(string poolName)
    {
        m_strPoolName = poolName;
    }

    public InterceptRelease IntersecptRelease { get; set; }

    /// <summary>
    /// Without a visual this falls back to the owner's transform, so callers still get something to
    /// position against.
    /// </summary>
    public Transform CurrentTransform { get
    {
        if (Current == null) return GameObject.transform;
        return m_currentVisual; 
    }}

    public GameObject Current { get { return (m_currentVisual == null)?null:m_currentVisual.gameObject; } }

    public GameObject Prefab { get; private set; }

    public float ZValue { get; set; }

    public bool Detached { get { return m_detached; } }

    public bool Active
    {
        get { return m_active; }
        // The flag is kept even without a visual, and SetVisual applies it to the next visual it
        // creates.
        set
        {
            m_active = value;
            if (m_currentVisual != null)
            {
                m_currentVisual.transform.gameObject.SetActive(m_active);
            }
        }
    }

   public GameObject GameObject { get; set; }

    public void ReleaseVisual()
    {
        if (m_currentVisual != null)
        {
            // With a callback set, the visual keeps its world position, moves under the anchor and
            // is passed on, with the pool only if it was pool-spawned. This path returns early, so
            // m_currentVisual, the effect scripts and the callback stay as they are.
            if (IntersecptRelease != null)
            {
                Vector3 pos = m_currentVisual.position;
                DetachFromParent();
                if (CoreGameplay.Instance != null)
                {
                    m_currentVisual.parent = CoreGameplay.Instance.Anchor.transform;      
                }
                
                m_currentVisual.position = pos;
                IntersecptRelease(m_currentVisual, m_usedPool?m_pool:null);
                return;
            }
            else
            {
                // Pool-spawned visuals are moved back under the pool before despawning;
                // instantiated ones are destroyed instead.
                if (m_pool != null && m_usedPool)
                {
                    m_currentVisual.parent = m_pool.transform;
                    m_pool.Despawn(m_currentVisual);
                }

                if (!m_usedPool)
                {
                    Object.Destroy(m_currentVisual.gameObject);
                }
                NotifyEffectScripts(false);
                m_currentVisual = null;
            }
        }
        IntersecptRelease = null;
    }

    public void SetVisual(GameObject prefab, bool preserveLocals = false, bool usePool = true)
    {
        if (m_pool == null)
        {
            m_pool = PoolManager.Pools[m_strPoolName];
        }

        // Setting the same prefab again leaves the current visual untouched, including its
        // position and active state.
        if (prefab == Prefab)
        {
            return;
        }

        // Releasing first lets the old visual's effect handlers get RemovedFrom before the new
        // visual's handlers get SetOn.
        ReleaseVisual();
        m_usedPool = usePool;
        m_currentVisual = usePool ? m_pool.Spawn(prefab.transform) : ((GameObject)Object.Instantiate(prefab)).transform;
        Prefab = prefab;
        if (m_detached)
        {
            DetachFromParent();
        }
        else
        {
            Reatach();
        }

        // Unless locals are preserved, the visual sits at its parent's origin at depth ZValue with
        // unit scale.
        if (!preserveLocals)
        {
            m_currentVisual.localPosition = new Vector3(0, 0, ZValue);
            m_currentVisual.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        m_currentVisual.transform.gameObject.SetActive(m_active);

        NotifyEffectScripts(true);
        FireVisualEvent();
    }

    public BlockVisual CreateNewVisual()
    {
        // The copy shares pool and owner and is always pool-spawned from the same prefab. If this
        // instance has no prefab yet, null equals the copy's null Prefab, so the copy stays empty.
        BlockVisual usedNew = new BlockVisual(m_strPoolName);
        usedNew.GameObject = GameObject;
        usedNew.SetVisual(Prefab, false, true);
        return usedNew;
    }

    public void DetachFromParent()
    {
        // The flag is set even when there is no visual, so the next SetVisual parents under the
        // anchor.
        m_detached = true;
        if (m_currentVisual != null && CoreGameplay.Instance != null)
        {
            m_currentVisual.parent = CoreGameplay.Instance.Anchor.transform;        
        }
    }

    public void Reatach()
    {
        m_detached = false;
        if (m_currentVisual != null)
        {
            m_currentVisual.parent = GameObject.transform;
        }
    }

    public void NotifyEffectScripts(bool attached)
    {
        if (Current == null) return;
        VisualEffectHandler[] scripts = Current.GetComponents<VisualEffectHandler>();
        foreach (VisualEffectHandler handler in scripts)
        {
            if (attached)
            {
                handler.SetOn(GameObject);
            }
            else
            {
                handler.RemovedFrom(GameObject);
            }
        }
    }

    public void FireVisualEvent()
    {
        if(m_currentVisual == null) return;
        if(VisualChangedEvent != null)
        {
            VisualChangedEvent(m_currentVisual.gameObject);
        }
    }

	public void OnDestroy()
	{
        ReleaseVisual();
        VisualChangedEvent = null;
    }
}
