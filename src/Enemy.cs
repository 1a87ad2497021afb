/*
 * Game character for one enemy: it holds its prefab, attack settings and index into the enemy
 * data, spawns its scene object and runs a timed attack cycle. Each avatar attack counts down
 * AttackInterval through StartAttack. When the count runs out and no sidekick, more-moves offer or
 * global stun intervenes, StartAttack(delay) schedules a start time and a hit time on the logic
 * clock. Update then announces the attack start and later makes the avatar take the hit. Damage
 * and death are reported through CombatHandler, which can also block enemy damage.
 */
using System;
using UnityEngine;

public class Enemy: GameCharacter
{
	private float	m_fAttackRate;
	private int		m_iNextAttack;

	/// <summary>
	/// -1 means nothing is pending; finishAttack compares these against the logic clock.
	/// </summary>
	private float	m_fAttackReady = -1;
	private float	m_fAttackStart = -1;

	private EnemyPrefabIdentifier.Gender m_spec = EnemyPrefabIdentifier.Gender.None;

	public Enemy(int index)
	{
		AttackStrength = 1f;
		m_index = index;
	}

	/// <summary>
	/// Prefab of the enemy.
	/// </summary>
	/// <value>The prefab.</value>
	public GameObject Prefab {get; set;}
	
	/// <summary>
	/// Object of the enemy, that spawns in the game.
	/// </summary>
	/// <value>The game object.</value>
	public GameObject GameObject{get; private set;}
	
	public float DestroyTime {get; set;}

	public float AttackStrength {get; set;}

	public EnemyPrefabIdentifier.Gender Spec
	{
		get
		{
			// Caches the gender from the spawned object's identifier; returns None before Spawn,
			// and rereads on each call while the identifier reports None.
			if( GameObject == null || m_spec != EnemyPrefabIdentifier.Gender.None)
				return m_spec;
			m_spec = GameObject.GetComponent<EnemyPrefabIdentifier>().Specification;
			return m_spec;
		}
	}
	
	public bool EnemyWishesToAttack {get;private set;}

	public int AttackInterval
	{
		get{ return m_attackInterval;}
		set
		{
			m_attackInterval = value;
			// Setting the interval also resets the countdown, so the first attack needs that many
			// avatar attacks.
			m_iNextAttack = m_attackInterval;
		}
	}
	int m_index;
	public int m_attackInterval;
	
	public int ScoreValue
	{
		get
		{
			return CoreGameplay.Instance.EnemyDataProvider.EnemyScoreValue[m_index];
		}
	}
	
	public float AttackRate
	{
		get{
			return m_fAttackRate;
		}
		set{
			m_fAttackRate = value;
		}
	}

	public void Spawn()
	{
		if(Prefab == null)
		{
			Debug.LogError("A enemyPrefab is null!");
			return;
		}		
		GameObject = UnityEngine.Object.Instantiate(Prefab) as GameObject;
		GameObject.transform.parent = GameObject.Find("EnemyAnchor").transform;
		// Keeps the prefab's x and y but puts the copy at z 3 in the anchor's local space.
		GameObject.transform.localPosition = new Vector3(Prefab.transform.position.x, Prefab.transform.position.y, 3);
		
		EnemyPrefabIdentifier identifier = GameObject.GetComponent<EnemyPrefabIdentifier>();
		if(identifier == null)
		{
			Debug.LogError("A prefab of an enemy needs a 'EnemyPrefabIdentifer' script!");
		}
		identifier.SetInfo( this );
	}
	
	public override void ReceiveDamage (int damage, CombatHandler.DamageType damageType)
	{
		if(CombatHandler.Instance.PreventEnemyDeath)
			return;
			
		base.ReceiveDamage (damage, damageType);
		CombatHandler.Instance.Events.NotifyDamageReceived(damage, damageType, this);
	}
	
	public override void HasDied ()
	{
		base.HasDied ();	
		
		CombatHandler.Instance.Events.NotifyEnemyDeath(this, m_index);
		
		UnityEngine.Object.Destroy( GameObject, DestroyTime );
	}
	
	public void ReceiveBlockDamage( int blockNumber, Avatar avatar, BlockInformation blockInformation, BlockBehaviour source, CombatHandler.DamageModifier modifier, CombatHandler.DamageType damageType )
	{
		ReceiveDamage( avatar.DamageBehaviour.GetDamageFor(blockNumber, blockInformation, source, modifier), damageType );
	}
	
	public void AvatarFinishedAttack( Avatar avatar )
	{
		// A new countdown step starts only when no hit is pending.
		if(m_fAttackReady == -1)
		{
			StartAttack();
		}
	}
	
	// --------------------------------------
	// Attacks of this enemy
	// --------------------------------------
	
	public void Update()
	{
		if(IsDead()) return;

		finishAttack();
	}
	
	private void finishAttack()
	{
		if(m_fAttackStart > 0 && m_fAttackStart <= CoreGameplay.Instance.CustomTime.Logic.Time)
		{
			CombatHandler.Instance.Events.NotifyEnemyStartsAttack(this);
			m_fAttackStart = -1;
		}
		
		if(m_fAttackReady == -1 || m_fAttackReady > CoreGameplay.Instance.CustomTime.Logic.Time)
			return;
		m_fAttackReady = -1;
		CombatHandler.Instance.Avatar.GetAttacked(this);
	}
	
	public void StartAttack()
	{
		if(IsDead()) return;
		
		// E.g. an interval of 3 attacks on the third avatar attack, counting 2, 1, then 0;
		// StartAttack(delay) resets the counter.
		m_iNextAttack--;
		if(m_iNextAttack > 0)
		{
			return;
		}
		if(SidekicksHandler.Instance.SidekickCurrentlyAttacking)
		{
			EnemyWishesToAttack = true;
			return;
		}
		if(CombatHandler.Instance.MoreMoves.ConsumeOffer())
			return;
		if( CombatHandler.Instance.GlobalStunned > 0)
		{
			// Each stun charge skips one attack; the counter stays at or below zero, so the next
			// avatar attack tries again.
			CombatHandler.Instance.GlobalStunned--;
			return;
		}
		StartAttack(CoreGameplay.Instance.EnemyDataProvider.GlobalAttackStartDelay);
	}
	
	public void StartAttack(float delay)
	{
		
		EnemyWishesToAttack = false;
		m_iNextAttack = AttackInterval;
		// The hit lands the attack rate after the visible start; e.g. time 10, rate 2, delay 0.5
		// give start 10.5 and hit 12.5.
		m_fAttackReady = CoreGameplay.Instance.CustomTime.Logic.Time + m_fAttackRate + delay;
		m_fAttackStart = CoreGameplay.Instance.CustomTime.Logic.Time + delay;
	}

}
