/*
 * Shows a pooled glow on a block while it is selected. Start subscribes to the block's selection
 * event. The glow is spawned on the first change, parented to the block and from then on only
 * toggled. OnDestroy returns it to the FX pool.
 */
using UnityEngine;
using PathologicalGames;

public class VisualBlockSelection : MonoBehaviour 
{
    public GameObject GlowType;
	private GameObject m_glow;

    private SpawnPool m_pool;
    private Block m_block;

	void Start () 
    {
        m_pool = PoolManager.Pools["FX"];
        GetComponent<Block>().Events.BlockSelectionEvent += BlockSelectionChanged;
        m_block = GetComponent<Block>();
	}

    void OnDestroy()
    {
        // A null pool means Start never ran, so there is neither a glow nor a subscription to
        // remove.
        if (m_pool == null) return;
		if(m_glow != null)
		{
            m_glow.transform.parent = m_pool.transform;
            m_pool.Despawn(m_glow.transform);
		}
        this.GetComponent<Block>().Events.BlockSelectionEvent -= BlockSelectionChanged;
    }

    public void BlockSelectionChanged(bool selected)
    {
        if (m_glow == null)
        {
            m_glow = m_pool.Spawn(GlowType.transform).gameObject;
            m_glow.transform.parent = m_block.gameObject.transform;
            m_glow.transform.localScale = new Vector2(1.0f, 1.0f);
			m_glow.transform.position = this.gameObject.transform.position;
        }

        if (selected)
        {
            m_glow.SetActive(true);
        }
        else
        {
            m_glow.SetActive(false);
        }
    }
}
