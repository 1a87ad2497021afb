/*
 * Scene component that plays tutorial effects. It moves a finger prefab along board cells in a
 * looping swipe and lazily loads a damage prefab; both come from Resources under
 * GameMain/Tutorial/, using names set in the inspector. SwipeFingerAnimation turns cells into
 * positions and starts a path mover. Update advances that mover each frame until StopSwipe clears
 * it and hides the finger.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialGameplayEffectHandler : MonoBehaviour
{
	private const string RESOURCES_PATH = "GameMain/Tutorial/";

	[SerializeField]
	private string fingerPrefabName = null;

	[SerializeField]
	private string damagePrefabName = null;

	private GameObject damagePrefab;

	private Transform m_finger;

	public float SwipeDurationPerBubble = 0.75f;

	private float m_swipeDuration;

	private float m_moverStart;

	private PathMovementHandler m_movementHandler;

	public GameObject DamagePrefab
	{
		get
		{
			// Loaded on first access and cached afterwards.
			if (damagePrefab == null)
			{
				string path = RESOURCES_PATH + damagePrefabName;
				damagePrefab = (Resources.Load(path, typeof(GameObject)) as GameObject);
			}
			return damagePrefab;
		}
	}

	public static TutorialGameplayEffectHandler Find()
	{
		// Depends on an object named Game being present with this component somewhere beneath it.
		return GameObject.Find("Game").GetComponentInChildren<TutorialGameplayEffectHandler>();
	}

	private void Update()
	{
		if (m_movementHandler != null)
		{
			// Progress is elapsed time over the swipe duration, wrapped to 0..1 so the swipe
			// loops; with 9 cells (6.75 s), 8 s elapsed gives about 0.185.
			m_movementHandler.Update(1f / m_swipeDuration * (Time.time - m_moverStart) % 1f);
		}
	}

	public void SwipeFingerAnimation(int[][] path)
	{
		if (m_finger == null)
		{
			InstantiateFinger();
		}
		m_finger.gameObject.SetActive(value: true);
		// Parented to the gameplay anchor so it follows the board.
		m_finger.parent = CoreGameplay.Instance.Anchor.transform;
		m_moverStart = Time.time;
		List<float[]> list = new List<float[]>();
		foreach (int[] array in path)
		{
			list.Add(new float[2]
			{
				BlockPositioner.CalculateXPosition(array[0]),
				BlockPositioner.CalculateYPosition(array[0], array[1])
			});
		}
		m_movementHandler = PathMovementHandler.Create(m_finger, list.ToArray());
		// Duration scales with the cell count; a single cell takes 0.75 s.
		m_swipeDuration = SwipeDurationPerBubble * (float)list.Count;
	}

	private void InstantiateFinger()
	{
		string path = RESOURCES_PATH + fingerPrefabName;
		GameObject original = Resources.Load(path, typeof(GameObject)) as GameObject;
		GameObject gameObject = Object.Instantiate(original) as GameObject;
		m_finger = gameObject.transform;
	}

	public void StopSwipe()
	{
		m_movementHandler = null;
		// Requires a finger to exist, so it must follow a SwipeFingerAnimation call.
		m_finger.gameObject.SetActive(value: false);
	}
}
