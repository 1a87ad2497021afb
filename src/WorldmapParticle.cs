using UnityEngine;

/// <summary>
/// A weather particle system of one world map tile.
/// </summary>
public class WorldmapParticle : MonoBehaviour
{
	public int Area;
	public int Tile;
}
