using UnityEngine;

/// <summary>
/// Base of every point placed on the world map.
/// </summary>
public abstract class WorldmapPoint : MonoBehaviour
{
}
