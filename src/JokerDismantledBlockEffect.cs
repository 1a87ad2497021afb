/*
 * Spawns a short pooled effect at a block's position when its visual is flushed after a joker
 * dismantle. SetOn subscribes to the block's flush event; RemovedFrom, OnDestroyed and OnDespawned
 * unsubscribe.
 */
using UnityEngine;
using PathologicalGames;

public class JokerDismantledBlockEffect : VisualEffectHandler
{
	public GameObject Effect;
    public float EffectDuration = .65f;

    private Block m_block;

    public override void SetOn(GameObject logicComponent)
    {
        base.SetOn(logicComponent);
        m_block = logicComponent.GetComponent<Block>();
        m_block.Events.BlockVisualFlushedEvent += BlockVisualFlushedEvent;
	}

    public override void RemovedFrom(GameObject logicComponent)
    {
        base.RemovedFrom(logicComponent);
        m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
    }

    void OnDestroyed()
    {
        m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
    }

    void OnDespawned()
    {
        if (m_block == null) return;
        m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
    }

    private void BlockVisualFlushedEvent()
    {
        if (!m_block.Information.JokerDismantled)
        {
            return;
        }

        SpawnPool pool = PoolManager.Pools["FX"];
        // The effect is parented under the gameplay anchor rather than the block. It returns to
        // the FX pool, under the pool's transform, after EffectDuration seconds (0.65 by default).
        Transform newEffect = pool.Spawn(Effect.transform, CoreGameplay.Instance.Anchor.transform);
        newEffect.position = m_block.transform.position;

        pool.Despawn(newEffect, EffectDuration, pool.transform);
    }
}
