/*
 * Plays a dodge particle on the avatar each time CombatHandler reports a dodge. The particle is
 * spawned from the "FX" pool as a child of the avatar, then reset and restarted. It is handed back
 * to the pool once its particle system's duration has passed.
 */
using UnityEngine;
using PathologicalGames;

public class AvatarDodgeEffect : MonoBehaviour 
{
	public GameObject DodgeParticle;
	public GameObject Avatar;

	private void Start()
	{
		CombatHandler.Instance.Events.AvatarDodgedAttackEvent += new CombatEvents.AvatarDodgedAttack(this.AvatarDodgedAttackEvent);
	}

	private void AvatarDodgedAttackEvent()
	{
		SpawnPool particlePool = PoolManager.Pools["FX"];
		Transform go = particlePool.Spawn(DodgeParticle.transform, Avatar.transform);
		go.localPosition = new Vector3(0,0,0);
		go.particleSystem.Clear();
		go.particleSystem.time = 0;
		go.particleSystem.Play();
		particlePool.Despawn(go, go.gameObject.particleSystem.duration, particlePool.transform);
	}
}
