/*
 * Exposes one scene reference, EnemyVisualDestination, for other components to read.
 */
using UnityEngine;

public class EnemyEffectInformation : MonoBehaviour
{
	public GameObject EnemyVisualDestination;
}
