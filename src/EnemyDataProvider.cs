/*
 * Holds enemy settings as per-enemy arrays sized for a single enemy, plus global timing values,
 * all filled with fixed defaults by the constructor.
 */
using System;
using UnityEngine;

public class EnemyDataProvider
{
		public EnemyDataProvider ()
		{
				// EnemyType and EnemyAttackInterval get one default element each: the enum's zero
				// value and 0.
				EnemyType = new Enemies.Type[1];
				EnemyHP = new int[] {1000000};
				EnemyAttackRate = new float[] {1.0f};
				EnemyAttackStrength = new float[] {1000f};
				EnemyAttackInterval = new int[1];
				EnemyScoreValue = new int[] {1};
				AttackDamageDelay = 1.0f;
				GlobalEnemyAttackRate = 1.0f;
				GlobalEnemyAttackInterval = 1;
				GlobalAttackStartDelay = 1.0f;
		}

		public Enemies.Type[] EnemyType { get; set;}
		public int[] EnemyHP { get; set;}
		public float[] EnemyAttackRate { get; set;}
		public float[] EnemyAttackStrength { get; set;}
		public int[] EnemyAttackInterval { get; set;}
		public int[] EnemyScoreValue { get; set;}
	
		public float AttackDamageDelay { get; set;}
	
		public float GlobalEnemyAttackRate { get; set;}
		public int GlobalEnemyAttackInterval { get; set;}
		public float GlobalAttackStartDelay { get; set;}
}
