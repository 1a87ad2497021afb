/*
 * Shows a short hit-word popup when a hit lands. Start subscribes to enemy damage or avatar damage
 * depending on IsEnemy, and caches the first child, the child particle systems and animations, and
 * the first sprite. A qualifying hit calls resetEffect, which restarts the particles and
 * animations, sets a random name from TextSprites on the sprite and shows the child. Update hides
 * the child once the stored deadline passes.
 */
using UnityEngine;

public class AvatarHitTextEffect : MonoBehaviour {

	/// <summary>
	/// Holds the Time.time at which the child is hidden again; -1 means no effect is showing.
	/// </summary>
	private float m_effectFinished = -1;
	public string AnimationName = "HitWordAnimation";
	private GameObject m_toActivate;
	private ParticleSystem[ ] m_particles;
	private Animation[ ] m_animations;
	private tk2dBaseSprite m_sprite;
	private float m_duration;
	public string[ ] TextSprites;

	public bool IsEnemy;

	void Start( )
	{
		if ( IsEnemy )
			CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
		else
			CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;


		m_toActivate	= gameObject.transform.GetChild( 0 ).gameObject;
		m_particles		= gameObject.GetComponentsInChildren<ParticleSystem>( true );
		m_animations	= gameObject.GetComponentsInChildren<Animation>( true );


		m_duration      = 0.0f;
		foreach ( ParticleSystem particle in m_particles )
			m_duration = Mathf.Max( m_duration, particle.duration );

		// The duration is the longest particle duration or the length of the named clip on the
		// first Animation, whichever is larger, so at least one child Animation with that clip
		// must exist.
		m_duration		= Mathf.Max( m_duration , m_animations[ 0 ].GetClip( AnimationName ).length );

		m_sprite= gameObject.GetComponentsInChildren<tk2dBaseSprite>(true)[0];
	}
	private void DamageReceivedEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy )
	{
		// On the enemy path, hits that arrive while an effect is still showing do not restart it,
		// and neither do hits on a dead enemy.
		if ( m_effectFinished != -1 || enemy.IsDead( ) )
			return;

		if ( pointsOfDamage <= 0 )
			return;

		if ( damageType == CombatHandler.DamageType.FeverTimeDamage || damageType == CombatHandler.DamageType.CritDamage )
			return;

		resetEffect( );
	}

	private void DamageReceivedByAvatarEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar )
	{
		if ( pointsOfDamage <= 0 )
			return;

		if ( damageType != CombatHandler.DamageType.DefaultDamage )
			return;

		resetEffect( );
	}


	private void resetEffect( )
	{
		m_effectFinished = Time.time + m_duration;

		foreach ( ParticleSystem particle in m_particles )
		{
			particle.Stop( );
			particle.time = 0;
			particle.Play( );
		}

		foreach ( Animation anim in m_animations )
		{
			anim.Rewind( );
		}

		string text = TextSprites[ Random.Range( 0, TextSprites.Length ) ];
		m_sprite.SetSprite( text );

		m_toActivate.SetActive( true );
	}

	void  Update ( ){


	    if ( m_effectFinished == -1 )
			return;

		if ( Time.time < m_effectFinished )
			return;

		m_effectFinished = -1;
		m_toActivate.SetActive( false );

	}
}
