/*
 * Visual effect handler that, when set on a logic object, looks up its GridElement. For the Idle
 * trigger it spawns a particle prefab parented to that element at PositionOffset with unit scale,
 * and plays it from time zero.
 */
using UnityEngine;

public class GridParticleEffect : VisualEffectHandler
{
    public GameObject Particle;
    public TriggerType Trigger;
    public Vector3 PositionOffset;
    private GridElement m_element;
    private GameObject m_particle;
    public enum TriggerType
    {
        Idle
    }

    public override void SetOn(GameObject logicComponent)
    {
        base.SetOn(logicComponent);
        m_element = logicComponent.GetComponent<GridElement>();

        startIdleParticle();
    }

    public override void RemovedFrom(GameObject logicComponent)
    {
        base.RemovedFrom(logicComponent);

    }

    /// <summary>
    /// Destroys the particle this handler spawned when its own object is despawned.
    /// </summary>
    private void OnDespawned()
    {
        Destroy(m_particle);
    }

    private void startIdleParticle()
    {
        if (Trigger != TriggerType.Idle)
        {
            return;
        }


        m_particle = Instantiate(Particle) as GameObject;
        m_particle.transform.parent = m_element.transform;
        m_particle.transform.localPosition = PositionOffset;
        m_particle.transform.localScale = new Vector3(1, 1, 1);
        m_particle.particleSystem.time = 0;
        m_particle.particleSystem.Play();
        
    }


}
