/*
 * Subclasses supply CheckField and ShouldShow. Update rechecks them each frame: it spawns an
 * effect from the "FX" pool as a child of each qualifying block, and despawns it once the block no
 * longer qualifies. m_shown maps each block to its effect, so no block gets two. The logic's
 * removal events despawn effects for blocks leaving the chain, which Update misses because it
 * walks only the current selection.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// While the selected chain holds a block that passes CheckField, shows SelectEffect on every
/// selected block for which ShouldShow holds.
/// </summary>
public abstract class ConditionalSelectEffectHandler : MonoBehaviour
{
	public GameObject SelectEffect;

	private SpawnPool m_pool;
	private readonly Dictionary<Block, Transform> m_shown = new Dictionary<Block, Transform>();

	public abstract bool CheckField(Block block);

	public abstract bool ShouldShow(Block block, int index);

	public virtual void Start()
	{
		m_pool = PoolManager.Pools["FX"];
		CoreGameplay.Instance.Logic.Events.NewSelectionEvent += NewSelectionEvent;
		CoreGameplay.Instance.Logic.Events.RemoveLastConnectionEvent += RemoveLastConnectionEvent;
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
	}

	public virtual void Update()
	{
		List<Block> selection = CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected;
		bool active = false;
		foreach (Block block in selection)
		{
			if (CheckField(block))
			{
				active = true;
				break;
			}
		}
		for (int i = 0; i < selection.Count; i++)
		{
			Block block = selection[i];
			// When no selected block passes CheckField, every shown effect on a selected block is
			// hidden.
			bool show = active && SelectEffect != null && ShouldShow(block, i);
			if (show && !m_shown.ContainsKey(block))
			{
				Transform t = m_pool.Spawn(SelectEffect.transform, block.transform);
				t.localPosition = Vector3.zero;
				m_shown.Add(block, t);
			}
			else if (!show && m_shown.ContainsKey(block))
			{
				hide(block);
			}
		}
	}

	public virtual void NewSelectionEvent(Block block, int sizeOfSelection)
	{
	}

	public virtual void RemoveLastConnectionEvent(Block block)
	{
		hide(block);
	}

	public virtual void SelectionFlushEvent(List<Block> selection)
	{
		foreach (Block block in selection)
		{
			hide(block);
		}
	}

	private void hide(Block block)
	{
		Transform t;
		// Does nothing for a block without an effect, so events may name any block.
		if (m_shown.TryGetValue(block, out t))
		{
			m_shown.Remove(block);
			m_pool.Despawn(t, m_pool.transform);
		}
	}
}
