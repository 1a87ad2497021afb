/*
 * A pooled floating text. Show positions it, sets the text, restarts its animation and keeps the
 * pool, and Update despawns it once the animation stops.
 */
using UnityEngine;

public class UICombatTextLabel : MonoBehaviour {

	private UILabel m_label;
	private Animation m_animation;
	private PathologicalGames.SpawnPool m_spawned;
	
	public void Show(Vector3 position, string text, PathologicalGames.SpawnPool spawned) {
		// Child components are looked up once, on the first Show.
		if (m_label == null)
		{
			m_label = gameObject.GetComponentInChildren<UILabel>();
			m_animation = gameObject.GetComponentInChildren<Animation>();
		}
		gameObject.transform.localPosition = position;
		m_label.text = text;
		m_animation.Stop();
		m_animation.Play();
		m_spawned = spawned;
	}
	
	void Update ()
	{
		if (!m_animation.isPlaying)
		{
			m_spawned.Despawn(gameObject.transform, 0.0f, PathologicalGames.PoolManager.Pools["CombatText"].transform);
		}
	}
}
