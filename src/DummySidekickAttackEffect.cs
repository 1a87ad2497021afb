/*
 * Plays a pooled particle effect each time a sidekick starts attacking. On Start it subscribes to
 * that event. Each event spawns a copy of Particle from the FX pool, restarts it, and schedules it
 * to despawn after the avatar's sidekick attack time.
 */
using UnityEngine;

public class DummySidekickAttackEffect : MonoBehaviour
{
    public GameObject Particle;

	void Start()
    {
        SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += SideKickStartsAttackEvent;
	}

    void SideKickStartsAttackEvent(SidekickBehaviour sidekick)
    {
        var pool = PathologicalGames.PoolManager.Pools["FX"];
        GameObject gameObject = pool.Spawn(Particle.transform).gameObject;
        
        gameObject.transform.localPosition = Particle.transform.position;
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        // Pooled instances are reused, so resetting the time makes each spawn play from the
        // beginning.
        gameObject.particleSystem.time = 0;
        gameObject.particleSystem.Play();

        pool.Despawn(gameObject.transform, CoreGameplay.Instance.AvatarDataProvider.SidekickAttackTime);
    }
}
