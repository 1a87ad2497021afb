/*
 * Plays enemy animations in response to combat events. Damage plays OnDamage, and death snaps the
 * enemy back to its prefab position and plays OnIdle. An attack schedules OnAttack for a later
 * frame. GetAnimation caches the Animation component per enemy, and setAnimation uses
 * ResetInterval to throttle restarts of a clip that is already playing.
 */
using UnityEngine;

public class EnemyAnimationHandler : MonoBehaviour
{
	public string[ ] OnAttack;
	public string[ ] OnDamage;
	public string[ ] OnIdle;

	public float ResetInterval = 0.2f;
	public float DelayedAttackStart = 0.5f;
	private float m_nextReset;
	private Enemy m_currentEnemy;
	private Enemy m_enemyForAttackAnimation;
	private float m_nextAttackAnimation = -1;
	private Animation m_animation;

	// Use this for initialization
	void Start ()
	{
		CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
		CombatHandler.Instance.Events.EnemyStartsAttackEvent += EnemyStartsAttackEvent;
		CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;

	}

	private void EnemyDiedEvent( Enemy enemy, int number )
	{
		if ( enemy.GameObject != null )
			enemy.GameObject.transform.localPosition = enemy.Prefab.transform.localPosition;

		setAnimation( GetAnimation(enemy), OnIdle );
	}

	private void EnemyStartsAttackEvent( Enemy enemy )
	{
		if ( enemy.IsDead( ) )
			return;

		m_enemyForAttackAnimation		= enemy;
		// The attack animation starts a fraction of AttackRate later: AttackRate 2 with
		// DelayedAttackStart 0.5 gives 1 s.
		m_nextAttackAnimation			= Time.time + enemy.AttackRate * DelayedAttackStart;
	}
	private void DamageReceivedEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy )
	{
		if ( enemy.IsDead( ) )
			return;

		// Crit and fever hits play no damage animation.
		if ( damageType != CombatHandler.DamageType.CritDamage && damageType != CombatHandler.DamageType.FeverTimeDamage )
			setAnimation( GetAnimation( enemy ), OnDamage );
	}

	Animation		GetAnimation( Enemy enemy )
	{
		if ( enemy.GameObject != null && !enemy.GameObject.activeSelf ) //avoid warnings...
			return null;
		if ( enemy == m_currentEnemy )
			return m_animation;

		// Reads the component from the handler's current enemy, not from the enemy passed in, then
		// caches it against the enemy passed in.
		GameObject gm = CombatHandler.Instance.Enemies.Current.GameObject;
		if ( gm == null )
			return null;

		m_currentEnemy	= enemy;
		m_animation		= gm.GetComponent<Animation>();

		return m_animation;
	}

	void setAnimation( Animation animation, string[ ] name )
	{
		if ( animation == null )
			return;

		if ( name == null )
			return;

		// Plays the first listed name the component has a clip for; if that clip is already
		// playing and was restarted less than ResetInterval ago, nothing happens.
		foreach ( string s in name )
		{
			if ( !animation[ s ] )
				continue;

			// halt on the first animation found
			if ( animation.IsPlaying( s ) )
				if ( m_nextReset > Time.time )
					return;

			m_nextReset = Time.time + ResetInterval;

			animation.Rewind();
			animation.Play( s );
			break;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// If the enemy dies during the wait, the pending attack animation is dropped.
		if ( m_enemyForAttackAnimation != null && m_nextAttackAnimation < Time.time  )
		{
			if ( m_enemyForAttackAnimation.IsDead() )
			{
				m_enemyForAttackAnimation = null;
				return;
			}
			setAnimation( GetAnimation( m_enemyForAttackAnimation ), OnAttack );
			m_enemyForAttackAnimation = null;
		}
	}
}
