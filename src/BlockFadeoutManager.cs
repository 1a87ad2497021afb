using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades blocks by the registered fade events (e.g. a tutorial highlighting one chain); each block
/// takes the lowest value any event gives it, and full brightness when there is no event.
/// </summary>
public class BlockFadeoutManager : MonoBehaviour
{
	public abstract class BlockFadeEvent
	{
		public BlockFadeoutManager Manager { get; set; }

		public virtual void Init()
		{
		}

		public virtual float GetFadeFor(Block block)
		{
			return 1f;
		}
	}

	public float DefaultFadeAmount = 0.5f;

	private readonly List<BlockFadeEvent> m_events = new List<BlockFadeEvent>();

	public static BlockFadeoutManager Find()
	{
		return FindObjectOfType<BlockFadeoutManager>();
	}

	public void Add(BlockFadeEvent fadeEvent)
	{
		fadeEvent.Manager = this;
		m_events.Add(fadeEvent);
		fadeEvent.Init();
	}

	public void Remove(BlockFadeEvent fadeEvent)
	{
		m_events.Remove(fadeEvent);
	}

	private void Update()
	{
		if (CoreGameplay.Instance == null || !CoreGameplay.Instance.Grid.Initialized)
			return;
		foreach (Block block in GridFinder.AllBlocks())
		{
			float fade = 1f;
			foreach (BlockFadeEvent fadeEvent in m_events)
			{
				fade = Mathf.Min(fade, fadeEvent.GetFadeFor(block));
			}
			if (block.FadeHandler.Init)
			{
				block.FadeHandler.Get(h => h.FadeAmount = fade);
			}
		}
	}
}
