/*
 * When the enemy tied to this object's EnemyPrefabIdentifier dies, sets its DestroyTime, raises
 * its sprite sorting order and moves it to the Anchor layer. FixedUpdate then throws it along a
 * falling arc while it spins.
 */
using UnityEngine;

public class EnemyDeathEffect : MonoBehaviour {

	public float Gravity = 0.001f;
	public float Rotation = 0.1f;
	public Vector3 Velocity = new Vector3(-0.01f, 0.1f, 0);
	public float DestroyTime = 5.0f;

	Transform m_transform;

	// Use this for initialization
	void Awake ()
	{
		CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
	}

	void EnemyDiedEvent(Enemy enemy, int number)
	{
		EnemyPrefabIdentifier itentifier = gameObject.GetComponent <EnemyPrefabIdentifier>();

		// Every instance hears every death, so this check keeps only the enemy linked to this
		// object.
		if ( itentifier.Enemy != enemy )
			return;

		enemy.DestroyTime   = DestroyTime;
		m_transform			= enemy.GameObject.transform;

		m_transform.gameObject.GetComponent<tk2dBaseSprite>().SortingOrder = 10;
		m_transform.gameObject.layer = CoreGameplay.Instance.Anchor.layer;
	}

	void OnDestroy( )
	{
		if ( CombatHandler.Instance != null )
			CombatHandler.Instance.Events.EnemyDiedEvent -= EnemyDiedEvent;
	}

	// Update is called once per frame
	void FixedUpdate () {

		if ( m_transform == null )
			return;

		// Gravity is subtracted from the vertical velocity each fixed step; the defaults move it
		// up by 0.1, then 0.099, then 0.098.
		Velocity = new Vector3( Velocity.x, Velocity.y - Gravity, 0 );
		m_transform.localPosition = new Vector3( m_transform.localPosition.x + Velocity.x, m_transform.localPosition.y + Velocity.y, m_transform.localPosition.z );
		m_transform.Rotate( 0, 0, Rotation );
	}
}
