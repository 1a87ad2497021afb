/*
 * Plays a coloured splash from the FX pool when a block's visual is flushed. SetOn finds the Block
 * on the logic object and subscribes to the flush event; RemovedFrom, OnDespawned and OnDestroyed
 * unsubscribe. Flushes caused by joker, critical or rocket dismantles play nothing.
 */
using UnityEngine;
using PathologicalGames;

public class ColoredBubbleSplashEffect : VisualEffectHandler 
{
	public GameObject Effect;

	private Block m_block;

	public Color Color = Color.white;

	public float Duration = 2;
	
	public override void SetOn (GameObject logicComponent)
	{
		base.SetOn (logicComponent);

		m_block = logicComponent.GetComponent<Block>();
		m_block.Events.BlockVisualFlushedEvent += BlockVisualFlushedEvent;
	}

	void BlockVisualFlushedEvent ()
	{
		if (m_block.Information.JokerDismantled || m_block.Information.CriticalDismantled || m_block.Information.RocketDismantle)
			return;

		playEffect();
	}

	public override void RemovedFrom (GameObject logicComponent)
	{
		base.RemovedFrom (logicComponent);

		m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
	}

	private void OnDespawned()
	{
		if (m_block == null)  //no idea why this happens..
			return;

		m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
	}

	private void OnDestroyed()
	{
		m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
	}

	private void playEffect()
	{
		var pool = PoolManager.Pools["FX"];

		GameObject instance = (GameObject)pool.Spawn(Effect.transform).gameObject;
		// Every tk2dSpriteValues under the spawned instance gets this Color before the effect is
		// placed and played.
		dyeEffect(instance);

		instance.transform.position = gameObject.transform.position;
		instance.transform.localScale = new Vector3(1, 1, 1);

		// A pooled instance may still hold particles from an earlier use, so it is cleared and
		// rewound before playing.
		instance.particleSystem.Clear();
		instance.particleSystem.time = 0;
		instance.particleSystem.Play();

		// The instance returns to the pool after Duration seconds.
		pool.Despawn(instance.transform, Duration);
	}

	private void dyeEffect(GameObject instance)
	{
		var sprites = instance.GetComponentsInChildren<tk2dSpriteValues>();
		foreach (var spr in sprites)
		{
			spr.SpriteColor = this.Color;
		}
	}
}
