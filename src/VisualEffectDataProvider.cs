/*
 * Inspector-set values for block effects: dismantling durations, a shark spawn threshold, killer
 * block animation names with minimum and maximum idle animation times, and burn block delays. The
 * class holds only data.
 */
using UnityEngine;

/**
 * This Class is used to configure the various animations
 */
public class VisualEffectDataProvider : MonoBehaviour {
	  // --------------------------
	  // Blocks
	  // --------------------------
	  public GameObject Shark;
	  public float DartDismantlingTime = 0.1f;
	  public float DeathStarDismantlingTime = 0.1f;
	  public int SharkSpawnBelow = 4;

	  public string KillerBlockSpreadAnimation = "KillerBlockSpreadAnimation";
	  public string KillerBlockIdleAnimation = "KillerblockIdleAnimation";
	  public string KillerBlockKillAnimation = "KillerblockKillAnimation";

	  public float KillerBlockIdleAnimationMinTime = 2f;
	  public float KillerBlockIdleAnimationMaxTime = 3f;

	  public float BurnBlockMultipleDelay = 0.5f;
	  public float BurnEffectToDamageDelay = 0.8f;
}
