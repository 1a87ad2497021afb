using UnityEngine;

/// <summary>
/// Adds up the damage over DamageSumTime and shows it as a single "-N" text.
/// </summary>
public class EnemyDamageTextEffect : tk2dCombatTextEffect {

	public float DamageSumTime;
	private float m_nextPush;
	private int m_damage;

	public override void Start( )
	{
		base.Start( );

		CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
	}

	private void DamageReceivedEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy )
	{
		pushDamage( pointsOfDamage );
	}


	private void pushDamage( int damage )
	{
		// The window opens at the first hit after a flush, so later hits in the window do not
		// extend it.
		if ( m_damage == 0 )
			m_nextPush	= Time.time + DamageSumTime;

		m_damage	+= damage;
	}

	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		// no damage, we are done here
		if ( m_damage == 0 )
			return;

		// need to wait?
		if ( m_nextPush >= Time.time )
			return;

		// alright show the damage
		PushTextEffect( "-" + m_damage );
		m_damage = 0;
	}
}
