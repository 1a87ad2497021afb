using System;
using UnityEngine;

/// <summary>
/// The world map's camera; it tells listeners whenever it has moved.
/// </summary>
public class WorldmapCamera : MonoBehaviour
{
	public static WorldmapCamera Instance { get; private set; }

	public static event Action<Transform> MovedEvent;

	private Vector3 m_lastPosition;

	private void Awake()
	{
		Instance = this;
		m_lastPosition = transform.position;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	private void LateUpdate()
	{
		if (transform.position == m_lastPosition)
			return;
		m_lastPosition = transform.position;
		if (MovedEvent != null)
			MovedEvent(transform);
	}
}
