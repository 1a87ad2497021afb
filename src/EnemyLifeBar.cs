/*
 * Keeps a progress bar showing the current enemy's hit points, resetting its range and value when
 * a new enemy arrives and whenever an enemy is reported damaged.
 */
using UnityEngine;

public class EnemyLifeBar : MonoBehaviour
{
	dfProgressBar bar;
	
	private void Start()
	{
		bar = GetComponent<dfProgressBar>();
		CombatHandler.Instance.Events.DamageReceivedEvent += SetNewHPValue;
		CombatHandler.Instance.Events.NewEnemyEvent += NextEnemy;
		
	}
	
	public void NextEnemy(Enemy enemy)
	{
		bar.MinValue = 0;
		bar.MaxValue = enemy.MaxHitPoints;
		bar.Value = enemy.HitPoints;
	}
	
	public void SetNewHPValue(int damage, CombatHandler.DamageType damageType, Enemy enemy)
	{
		bar.MinValue = 0;
		bar.MaxValue = enemy.MaxHitPoints;
		bar.Value = enemy.HitPoints;
		
	}	
}
