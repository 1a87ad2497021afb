/*
 * Plays a pooled particle effect for a block, either when this visual is attached or when the
 * block's visual is flushed after a dismantle. BlockVisual calls SetOn with the block's logic
 * object. Spawn-triggered effects play at once. Dismantle triggers subscribe to the block's
 * BlockVisualFlushedEvent and check the block's dismantle flags when it fires. RemovedFrom,
 * OnDespawned and OnDestroyed drop the subscription again.
 */
using PathologicalGames;
using UnityEngine;

public class BlockParticleEffect : VisualEffectHandler
{
    public enum TriggerType
    {
        OnDismantle,
        OnCriticalDismantle,
        OnSpawn,
        OnRocketDismantle,
    }

	public GameObject Particle;
    public int RenderOrder = 3;
    public bool PlaceAtPositionOfBlock;
    public TriggerType Trigger;

    private Block m_block;

    public override void SetOn(GameObject logicComponent)
    {
        base.SetOn(logicComponent);
        m_block = logicComponent.GetComponent<Block>();

        // Only the three dismantle triggers listen for the flush; an OnSpawn effect never
        // subscribes, so its later unsubscribes remove nothing.
        if (Trigger == TriggerType.OnDismantle || Trigger == TriggerType.OnCriticalDismantle || Trigger == TriggerType.OnRocketDismantle)
        {
            m_block.Events.BlockVisualFlushedEvent += BlockVisualFlushedEvent;
        }

        if (Trigger == TriggerType.OnSpawn)
        {
            playParticle();
        }
    }


    private void BlockVisualFlushedEvent()
    {
        // OnDismantle checks only the joker flag, so it also plays on a critical or rocket
        // dismantle unless the block was joker-dismantled.
        if (Trigger == TriggerType.OnDismantle && !m_block.Information.JokerDismantled)
        {
            playParticle();
        }
        if (Trigger == TriggerType.OnCriticalDismantle && m_block.Information.CriticalDismantled)
        {
            playParticle();
        }
        if (Trigger == TriggerType.OnRocketDismantle && m_block.Information.RocketDismantle)
        {
            playParticle();
        }
    }

    public override void RemovedFrom(GameObject logicComponent)
    {
        base.RemovedFrom(logicComponent);
        m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
    }

    void OnDespawned()
    {
        if (m_block == null) return;

        m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
    }

    void OnDestroyed()
    {
        m_block.Events.BlockVisualFlushedEvent -= BlockVisualFlushedEvent;
    }

    private void playParticle()
    {
        SpawnPool pool = PoolManager.Pools["FX"];

        GameObject go = pool.Spawn(Particle.transform).gameObject;
        if (PlaceAtPositionOfBlock)
        {
            go.transform.position = gameObject.transform.position;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        go.renderer.sortingOrder = RenderOrder;

        go.particleSystem.Clear();
        go.particleSystem.time = 0;
        go.particleSystem.Play();

        // The instance goes back to the FX pool after the system's duration, so it is never
        // despawned mid-playback.
        pool.Despawn(go.transform, go.particleSystem.duration);
    }
}
