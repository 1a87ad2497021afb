using UnityEngine;

/// <summary>
/// Pulses the colour of the critical grid element between two colours and attaches a particle to
/// it.
/// </summary>
public class CritElementEffect : MonoBehaviour
{
    public GameObject Particle;
    public Color colorA;
    public Color colorB;
    public float Pulse;
    private GameObject m_element;
    private GameObject m_particle;
    private tk2dSprite m_sprite;
    public float ParticleOffsetY;

    private float k;
    private void Start()
    {
        CoreGameplay.Instance.Logic.Events.GridInitializedEvent += GridInitializedEvent;
    }


    private void GridInitializedEvent()
    {
        // Looked up by name once the grid exists, and again by Update while none is found.
        m_element = GameObject.Find(CriticalDamage.GridElementName);
        if (m_element != null)
        {
            m_sprite = m_element.GetComponent<tk2dSprite>();
            m_particle = Instantiate(Particle) as GameObject;
            m_particle.transform.parent = m_element.transform;
            // Z of -1 draws the particle in front of the element.
            m_particle.transform.localPosition = new Vector3(0, ParticleOffsetY, -1);
        }

    }


    private void Update()
    {
        if (m_element == null)
        {
            // The element may come after the grid, or replace a destroyed one; look it up again.
            GridInitializedEvent();
            return;
        }

        k += Pulse * Time.deltaTime;
        // Sin maps to 0..1, so the colour swings fully between colorA and colorB with angular
        // speed Pulse.
        m_sprite.color = Color.Lerp( colorA, colorB, (Mathf.Sin(k) + 1) * 0.5f );
    }
}
