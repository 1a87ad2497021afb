using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of the world map holding its levels: tile Tile of area Area. Renderers placed on it
/// from outside (friends' avatars) are kept with it.
/// </summary>
public class WorldmapTile : MonoBehaviour
{
	public int Area;
	public int Tile;

	private List<Renderer> m_renderers = new List<Renderer>();

	public void AddRenderers(Renderer[] renderers)
	{
		m_renderers.AddRange(renderers);
	}
}
