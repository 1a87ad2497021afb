/*
 * Replays a burn effect whenever an avatar takes burn damage. Start subscribes to the combat
 * damage event and caches the effect's particle systems and animations, including inactive ones.
 * Each burn hit activates the effect, restarts its animations from the beginning and rewinds its
 * particles to time 0.
 */
using UnityEngine;

public class BurnAvatarDamageEffect : MonoBehaviour 
{
	public GameObject BurnDamageEffect;

	private ParticleSystem[] m_particles;
	private Animation[] m_animations;

	void Start () 
	{
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;


		m_particles = this.BurnDamageEffect.GetComponentsInChildren<ParticleSystem>(true);
		m_animations = this.BurnDamageEffect.GetComponentsInChildren<Animation>(true);
	}

	void DamageReceivedByAvatarEvent (int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
	{
		if(damageType != CombatHandler.DamageType.BurnDamage)
			return;
		resetEffect();
	}

	private void resetEffect()
	{
		this.BurnDamageEffect.SetActive(true);

		foreach(var anim in m_animations)
		{
			anim.Stop();
			anim.Play ("NuclearDamageAnimation");
		}
		foreach(var particle in m_particles)
		{
			particle.time = 0;
		}
	}
}
