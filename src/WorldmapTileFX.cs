using UnityEngine;

/// <summary>
/// The sky, fog, clouds and weather of one world map tile.
/// </summary>
public class WorldmapTileFX : MonoBehaviour
{
	[HideInInspector]
	public int Area;
	[HideInInspector]
	public int Tile;
	[HideInInspector]
	public float AnimationStartPosition;

	[Tooltip("Where in the area (0..100 % of the camera's way through it) the blend to this tile starts.")]
	public float StartAnimationAtCamZPercentage = 75f;
	public WorldmapParticle WeatherParticleSystem;
	public Material HeroSkyMaterial;
	public CloudSettings CloudsSettings = new CloudSettings(Color.white, Color.white, Color.white);
	public float FogDensity;
}
