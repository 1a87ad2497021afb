/*
 * Builds one Enemy per entry of the enemy data's HP array, fills its prefab and stats, and spawns
 * the first. SwapEnemy moves to the next enemy only after the current one is dead.
 */
using UnityEngine;

/// <summary>
/// List containing all the enemies. Also contains the index of the current one.
/// </summary>
public class EnemyList
{
	private	Enemy[]	enemies;
	private int currentEnemy;
	
	public int Count
	{
		get
		{
			return enemies.Length;
		}
	}
	public Enemy Current
	{
		get
		{
			return enemies[currentEnemy];
		}
	}
	public int CurrentIndex
	{
		get
		{
			return currentEnemy;
		}
	}
	
	public Enemy GetEnemy( int index )
	{
		return enemies [ index ];
	}
	
	public void Initialize(  )
	{
		EnemyDataProvider enemyDataProvider = CoreGameplay.Instance.EnemyDataProvider;
		
		enemies = new Enemy[enemyDataProvider.EnemyHP.Length];
		
		for(int i = 0; i < enemies.Length; ++i)
		{
			enemies[i] = new Enemy(i);
			enemies[i].Prefab = Enemies.GetPrefab(enemyDataProvider.EnemyType[i]);
			enemies[i].HitPoints = enemyDataProvider.EnemyHP[i];
			// A per-enemy attack rate or interval of zero falls back to the global value.
			enemies[i].AttackRate = enemyDataProvider.EnemyAttackRate[i] == 0? enemyDataProvider.GlobalEnemyAttackRate : enemyDataProvider.EnemyAttackRate[i];
			enemies[i].AttackStrength = enemyDataProvider.EnemyAttackStrength[i];
			enemies[i].AttackInterval = enemyDataProvider.EnemyAttackInterval[i] == 0? enemyDataProvider.GlobalEnemyAttackInterval : enemyDataProvider.EnemyAttackInterval[i];
		}
		
		Current.Spawn();
	}
	
	private bool m_bWon = false;
	/// <summary>
	/// Returns true while combat goes on, with the current enemy alive or the next one spawned, and
	/// false once the last is dead; only the first such call begins the splash time.
	/// </summary>
	public bool SwapEnemy()
	{
		if(!Current.IsDead())
			return true;
		
		if(currentEnemy+1 >= enemies.Length)
		{
			if(!m_bWon)
				GameStateHandler.Instance.SplashTime.BeginSplashes();
			m_bWon = true;
			return false;
		}
		
		currentEnemy++;
		Current.Spawn();
		
		CombatHandler.Instance.Events.NotifyNewEnemy(Current);
		
		return true;
	}
}
