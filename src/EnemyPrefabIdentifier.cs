/*
 * Tags an enemy prefab with a Gender value and with the Enemy instance given to SetInfo.
 */
using UnityEngine;

public class EnemyPrefabIdentifier : MonoBehaviour
{
	public enum Gender
	{
		Male		= 0,
		Female		= 1,
		Kid			= 2,
		None		= 3
	};
	public Gender	Specification;

	public Enemy Enemy
	{
		get; private set;
	}
	public void SetInfo( Enemy enemy )
	{
		this.Enemy		= enemy;
	}
}
