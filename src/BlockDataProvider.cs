/*
 * Holds default settings for three block behaviours as parallel arrays, and each new instance
 * starts from the same fixed values.
 */
using UnityEngine;

public class BlockDataProvider
{
	public BlockDataProvider ()
	{
		Name = new Behaviours.BehaviourType[] {Behaviours.BehaviourType.Cleaner, Behaviours.BehaviourType.Darts, Behaviours.BehaviourType.Deathstar};
		// Entry i in each array pairs with Name[i], so Darts gets combo 4 and base score 2.
		SpawnAfterComboNumber = new int[] { 3, 4, 5 };
		DamageMultiplier = new float[]{ 1f, 2f, 3f };
		ScoreMultiplier = new float[]{ 1f, 2f, 3f };
		BaseScore = new int[]{ 1, 2, 3 };

	}


	public Behaviours.BehaviourType[] Name { get; set; }
	public int[] SpawnAfterComboNumber { get; set;}
	public float[] DamageMultiplier { get; set;}
	public float[] ScoreMultiplier { get; set;}
	public int[] BaseScore {get; set;}
}	
