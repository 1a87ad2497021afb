/*
 * Event hub for combat, with one delegate type and event per occurrence: damage to an enemy or the
 * avatar, enemy death, a new enemy, an enemy attack, a dodge, custom damage and stun changes.
 * Producers call the Notify methods, which invoke an event only when it has subscribers, so
 * raising an event with no listeners does nothing. Clear drops every subscriber at once. It runs
 * when CombatHandler is destroyed, so subscriptions do not carry over to the next instance.
 */
using System;
using UnityEngine;

public class CombatEvents
{
	public delegate void DamageReceivedHandler(int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy);

	public delegate void DamageReceivedByAvatarHandler(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar);

	public delegate void EnemyDiedHandler(Enemy enemy, int number);

	public delegate void NewEnemyHandler(Enemy enemy);

	public delegate void EnemyStartsAttackHandler(Enemy enemy);

	public delegate void AvatarDodgedAttack();

	/// <summary>
	/// sourceX and sourceY pass through unchanged from MakeCustomDamage, where they default to 0.
	/// </summary>
	public delegate void CustomDamageHandler(int damage, bool instant, BlockBehaviour source, float sourceX, float sourceY);

	public event DamageReceivedHandler DamageReceivedEvent;
	public event DamageReceivedByAvatarHandler DamageReceivedByAvatarEvent;
    public event EnemyDiedHandler EnemyDiedEvent;
	public event NewEnemyHandler NewEnemyEvent;
	public event EnemyStartsAttackHandler EnemyStartsAttackEvent;
	public event AvatarDodgedAttack AvatarDodgedAttackEvent;
	public event CustomDamageHandler CustomDamageEvent;
	public event Action OnEnemyGetsStunned;
	public event Action OnEnemyWakesUpOfStun;

	public void NotifyDamageReceived(int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy)
	{		
		// Zero or negative damage and damage to an already dead enemy are not reported. The other
		// Notify methods forward their arguments without filtering.
		if (pointsOfDamage <= 0 ||
			enemy.IsDead())
			return;
		
		if (DamageReceivedEvent != null)
			DamageReceivedEvent(pointsOfDamage, damageType, enemy);
	}
		
	public void NotifyEnemyDeath(Enemy enemy, int number)
	{
		if (EnemyDiedEvent != null)
			EnemyDiedEvent(enemy, number);
	}

	public void NotifyNewEnemy(Enemy enemy)
	{
		if(NewEnemyEvent != null)
			NewEnemyEvent(enemy);
	}
	
	/// <summary>
	/// Fires for zero damage too, which is how dodges reach the text and animation listeners.
	/// </summary>
	public void NotifyDamageReceivedByAvatar(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
	{
		if (DamageReceivedByAvatarEvent != null)
			DamageReceivedByAvatarEvent(pointsOfDamage, damageType, avatar);
	}

	public void NotifyEnemyStartsAttack(Enemy enemy)
	{
		if(EnemyStartsAttackEvent != null)
			EnemyStartsAttackEvent(enemy);
	}

	public void NotifyAvatarDodgedAttack()
	{
		if(AvatarDodgedAttackEvent != null)
			AvatarDodgedAttackEvent();
	}

	public void NotifyCustomDamage(int damage, bool instant, BlockBehaviour source, float sourceX, float sourceY)
	{
		if(CustomDamageEvent != null)
		{
			CustomDamageEvent(damage, instant, source, sourceX, sourceY);
		}
	}

	public void NotifyEnemyStunned()
	{
		if(OnEnemyGetsStunned != null)
		{
			OnEnemyGetsStunned();
		}
	}

	public void NotifyEnemyWakesUpOfStun()
	{
		if(OnEnemyWakesUpOfStun != null)
		{
			OnEnemyWakesUpOfStun();
		}
	}

    internal void Clear()
    {
        DamageReceivedEvent = null;
        DamageReceivedByAvatarEvent = null;
        EnemyDiedEvent = null;
        NewEnemyEvent = null;
        EnemyStartsAttackEvent = null;
        AvatarDodgedAttackEvent = null;
        CustomDamageEvent = null;
        OnEnemyGetsStunned = null;
        OnEnemyWakesUpOfStun = null;
    }
}
