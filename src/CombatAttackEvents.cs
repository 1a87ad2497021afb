/*
 * Re-raises four CombatHandler events as generic (sender, EventArgs) events, so listeners need not
 * know the combat signatures. Start adds the subscriptions, and OnDestroy removes them when
 * CombatHandler.Instance still exists. Damage events pass the enemy or avatar as the sender, the
 * dodge event passes null, and the EventArgs argument is null in all four.
 */
using UnityEngine;

public class CombatAttackEvents : MonoBehaviour {

	/// <summary>
	/// Listeners receive no damage amount or type; only the affected object arrives, as the sender.
	/// </summary>
	public delegate void EventHandler( object o, System.EventArgs e );

	public event EventHandler AvatarGetsDamageEvent;
	public event EventHandler EnemyGetsDamageEvent;
	public event EventHandler EnemyStartsAttack;
	public event EventHandler AvatarDodgedAttack;

	// Use this for initialization
	void Start () {
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
		CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
		CombatHandler.Instance.Events.EnemyStartsAttackEvent += EnemyStartsAttackEvent;
		CombatHandler.Instance.Events.AvatarDodgedAttackEvent+= AvatarDodgedAttackEvent;
	}

	void OnDestroy( )
	{
		// Unsubscribing is skipped when the combat handler no longer exists.
		if ( CombatHandler.Instance != null )
		{
			CombatHandler.Instance.Events.DamageReceivedByAvatarEvent -= DamageReceivedByAvatarEvent;
			CombatHandler.Instance.Events.DamageReceivedEvent -= DamageReceivedEvent;
			CombatHandler.Instance.Events.EnemyStartsAttackEvent -= EnemyStartsAttackEvent;
			CombatHandler.Instance.Events.AvatarDodgedAttackEvent-= AvatarDodgedAttackEvent;
		}
	}

	private void EnemyStartsAttackEvent(Enemy enemy)
	{
		if ( EnemyStartsAttack != null )
			EnemyStartsAttack( enemy, null );
	}

	private void DamageReceivedEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy )
	{
		if ( EnemyGetsDamageEvent != null )
		{
			EnemyGetsDamageEvent( enemy, null );
		}
	}

	private void DamageReceivedByAvatarEvent( int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar )
	{
		if ( AvatarGetsDamageEvent != null )
		{
			AvatarGetsDamageEvent( avatar, null );
		}
	}
	private void AvatarDodgedAttackEvent()
	{
		if ( AvatarDodgedAttack != null )
		{
			AvatarDodgedAttack( null, null );
		}
	}
}
