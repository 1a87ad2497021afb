/*
 * Models the player's fighter, which has hit points, a move counter and a stock of dodges, and
 * resolves each enemy attack against them. GetAttacked may spend a dodge, then scales the enemy's
 * strength by the moves gathered since the last attack. It passes the result to ReceiveDamage,
 * which can clamp it and always reports it through CombatHandler's events. Initialize must run
 * before combat so that hit points, the damage behaviour and the dodge chance come from the
 * providers.
 */
using UnityEngine;
using System;

public class Avatar : GameCharacter
{
	/// <summary>
	/// Moves since the enemy last struck. This count multiplies the next enemy hit, and GetAttacked
	/// and dodge both reset it to zero.
	/// </summary>
	int m_iNumberOfMoves;
	int m_iNumberOfDodges;
	float m_fDodgeChance = 0.3f;
	AvatarDamageBehaviour m_damageBehaviour;
	
	public int NumberOfDodges
	{
		get
		{
			return m_iNumberOfDodges;
		}
	}

	public int NumberOfMoves
	{
		get
		{
			return m_iNumberOfMoves;
		}
		set
		{
			m_iNumberOfMoves = value;
		}
	}

	public AvatarDamageBehaviour DamageBehaviour
	{
		get { return m_damageBehaviour; }
	}

	public event Action OnDodgeSet;


	
	public void Initialize()
	{
		HitPoints = CoreGameplay.Instance.AvatarDataProvider.NumberOfRounds;
		m_damageBehaviour = new NormalAvatarDamageBehaviour();

		m_fDodgeChance = CoreGameplay.Instance.ItemBalancing.DodgeDodgeChance;
	}

	

	/// <summary>
	/// Adds rather than replaces, so a negative argument removes dodges.
	/// </summary>
	public void SetDodge(int numberOfDodges)
	{
		m_iNumberOfDodges += numberOfDodges;

		if(OnDodgeSet != null)
		{
			OnDodgeSet ();
		}
	}
	
	public void GetAttacked(Enemy enemy)
	{
		// A random dodge needs at least one move, a dodge in stock and a roll under the chance.
		// Because dodge zeroes the moves, the damage computed below then comes out as 0.
		if (m_iNumberOfMoves >= 1 &&
		    m_iNumberOfDodges > 0 &&
		    UnityEngine.Random.Range(0.0f, 1.0f) < m_fDodgeChance)
		{
			dodge();
		}

		int pointsOfDamage = GetEnemyDamage(enemy, m_iNumberOfMoves);
		// A hit that would reach or pass the current hit points spends a dodge if one is left. For
		// example, 4 HP against 6 damage with one dodge takes 0.
		if (HitPoints <= pointsOfDamage && CanStillDodge())
		{
			dodge();
			pointsOfDamage = 0;
		}

		ReceiveDamage(pointsOfDamage, CombatHandler.DamageType.DefaultDamage);

        m_iNumberOfMoves = 0;
    }

	public int GetEnemyDamage(Enemy enemy, int damageMultiplier)
	{
		int pointsOfDamage = (int)(damageMultiplier * GetNormalEnemyDamage(enemy));
		return pointsOfDamage;
	}
    
	public float GetNormalEnemyDamage(Enemy enemy)
	{
		return enemy.AttackStrength;
	}
	
	public bool CanStillDodge()
	{
		return m_iNumberOfDodges > 0;
	}
	
	private void dodge()
	{		
		m_iNumberOfMoves = 0;
		m_iNumberOfDodges--;
		
		CombatHandler.Instance.UnlockInput();
		avatarDodged();
	}
	
	private void avatarDodged()
	{
		CombatHandler.Instance.Events.NotifyAvatarDodgedAttack();
	}
	
	public override void ReceiveDamage(int damage, CombatHandler.DamageType damageType)
	{
		int reducedPoints = damage;

		// While extra moves remain unconsumed or a global stun is active, a lethal hit is cut to
		// leave 1 HP. For example, 3 HP against 5 damage applies 2.
		if(!CombatHandler.Instance.MoreMoves.IsConsumed() || CombatHandler.Instance.GlobalStunned > 0)
		{
			if(HitPoints <= damage)
			{
				reducedPoints = HitPoints-1;
			}
		}

		base.ReceiveDamage(reducedPoints, damageType);

		CombatHandler.Instance.Events.NotifyDamageReceivedByAvatar(reducedPoints, damageType, this);
	}
	
	override public void HasDied()
	{
		base.HasDied();
		// The loss is reported only while the splash phase is not running.
		if(!GameStateHandler.Instance.SplashTime.Running)
		{
			CoreGameplay.Instance.Logic.Events.NotifyLoseEvent();
		}
	}
}
