using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the tiles' weather particles and lets only those of the current area emit.
/// </summary>
public class WorldmapParticleController : MonoBehaviour
{
	private List<WorldmapParticle> m_particles = new List<WorldmapParticle>();

	public void InstantiateWeatherPartricles(WorldmapParticle particle)
	{
		WorldmapParticle instance = (WorldmapParticle)Instantiate(particle);
		instance.transform.parent = transform;
		m_particles.Add(instance);
	}

	public void SwitchParticleEmissionState(int area)
	{
		foreach (WorldmapParticle particle in m_particles)
		{
			if (particle.particleSystem != null)
				particle.particleSystem.enableEmission = particle.Area == area;
		}
	}
}
