using UnityEngine;

/// <summary>
/// Holds the spline along the world map's path from level to level.
/// </summary>
public class WorldmapPathBuilder : MonoBehaviour
{
	public static WorldmapPathBuilder Instance { get; private set; }

	public CurvySpline Spline;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
