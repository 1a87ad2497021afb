/*
 * Draws one line instance per connection, taken from the "FX" pool, parented under the owning
 * select-effect handler and kept in a list. Start must run first, since it sets the owner and the
 * pool that spawning and despawning use. This class is no MonoBehaviour, so Update runs only when
 * called. NotifyNewDrag, RemoveLastLine and NotifySelectionFlushed add and drop entries.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Draws a line (Prefab, stretched) between each two connected blocks of the chain; lines follow
/// their blocks and leave with the connection or the flush.
/// </summary>
public class ConditionalConnectEffectHandler
{
	private class Line
	{
		public Block From;
		public Block To;
		public Transform Transform;
	}

	public GameObject Prefab;
	public float Scale = 1f;

	private ConditionalSelectEffectHandler m_owner;
	private SpawnPool m_pool;
	private readonly List<Line> m_lines = new List<Line>();

	public void Start(ConditionalSelectEffectHandler owner)
	{
		m_owner = owner;
		m_pool = PoolManager.Pools["FX"];
	}

	public void Update()
	{
		foreach (Line line in m_lines)
		{
			Vector3 from = line.From.transform.position;
			Vector3 to = line.To.transform.position;
			line.Transform.position = new Vector3((from.x + to.x) / 2f, (from.y + to.y) / 2f, line.Transform.position.z);
			line.Transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg);
			// The x scale is the distance times Scale: blocks at (0,0) and (3,4) give 5 × Scale,
			// while y keeps Scale.
			line.Transform.localScale = new Vector3(Vector2.Distance(from, to) * Scale, Scale, 1f);
		}
	}

	public void NotifyNewDrag(Block from, Block to)
	{
		if (Prefab == null)
			return;
		Transform t = m_pool.Spawn(Prefab.transform, m_owner.transform);
		m_lines.Add(new Line { From = from, To = to, Transform = t });
		Update();
	}

	public void RemoveLastLine(Block block)
	{
		// Searches from the end, so only the newest line ending at the block is removed.
		for (int i = m_lines.Count - 1; i >= 0; i--)
		{
			if (m_lines[i].To == block)
			{
				despawn(m_lines[i]);
				m_lines.RemoveAt(i);
				return;
			}
		}
	}

	public void NotifySelectionFlushed(List<Block> selection)
	{
		foreach (Line line in m_lines)
		{
			despawn(line);
		}
		m_lines.Clear();
	}

	private void despawn(Line line)
	{
		m_pool.Despawn(line.Transform, m_pool.transform);
	}
}
