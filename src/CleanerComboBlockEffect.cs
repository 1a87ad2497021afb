/*
 * Plays a particle effect each time the sibling combo facade reports a Cleaner use. The copy is
 * parented under the gameplay anchor and destroyed after its particle system's duration.
 */
using UnityEngine;

[RequireComponent (typeof(ComboBlockEventFacade))]
public class CleanerComboBlockEffect : MonoBehaviour 
{
	public GameObject Particle;
	
	ComboBlockEventFacade m_facade;
	
	public void Start()
	{
		m_facade = gameObject.GetComponent<ComboBlockEventFacade>();
		m_facade.CleanerUsedEvent += CleanerUsedEvent;
	}
	
	private void OnDestroy()
	{
		// Clears every facade event, not only this component's handler.
		m_facade.Clear();
	}
	
	private void CleanerUsedEvent()
	{
		GameObject newParticle = Instantiate(Particle) as GameObject;
		newParticle.transform.parent = CoreGameplay.Instance.Anchor.transform;
		
		Destroy(newParticle, newParticle.GetComponent<ParticleSystem>().duration);
	}
}
