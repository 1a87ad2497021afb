/*
 * On crit or fever damage, hides the enemy object and shows ElectrocutedEnemyObject in its place.
 * Each such hit extends the display to AnimationLength past that hit. When Update sees the time
 * expire, or an enemy dies, the enemy reappears at its prefab position.
 */
using UnityEngine;

public class EnemyElectrocutedEffectHandler : MonoBehaviour
{
	public GameObject ElectrocutedEnemyObject;

	private Enemy m_enemy;

	public float AnimationLength = 0.33f;

	/// <summary>
	/// -1 means the effect is not showing; otherwise this is the Time.time at which it ends.
	/// </summary>
	private float m_popUntil = -1;
	// Use this for initialization
	void Start ()
	{
		CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
		CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
	}

	private void EnemyDiedEvent( Enemy enemy, int number )
	{
		popElectrocuted( );
	}

	private void DamageReceivedEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy )
	{
		if ( damageType != CombatHandler.DamageType.CritDamage && damageType != CombatHandler.DamageType.FeverTimeDamage  )
			return;

		pushElectrocuted( enemy );
	}

	void pushElectrocuted( Enemy enemy )
	{
		// Only the first hit swaps the objects; later hits only push the end time back, so rapid
		// hits keep the effect showing.
		if ( m_popUntil == -1 )
			activateEletrocuted( enemy );

		m_popUntil = Time.time + AnimationLength;
	}

	void popElectrocuted(  )
	{
		if ( m_popUntil == -1 )
			return;

		deactivateEletrocuted();

		m_popUntil = -1;
	}

	void activateEletrocuted( Enemy enemy )
	{
		m_enemy	= enemy;
		if ( enemy.GameObject != null )
			enemy.GameObject.SetActive( false );

		ElectrocutedEnemyObject.SetActive( true );
	}

	void deactivateEletrocuted( )
	{
		if ( m_enemy.GameObject != null )
		{
			m_enemy.GameObject.SetActive( true );
			m_enemy.GameObject.transform.localPosition = m_enemy.Prefab.transform.localPosition;
		}

		ElectrocutedEnemyObject.SetActive( false );

		m_popUntil = -1;
	}

	// Update is called once per frame
	void Update ()
	{
		if ( m_popUntil != -1 && m_popUntil < Time.time )
			popElectrocuted();
	}
}
