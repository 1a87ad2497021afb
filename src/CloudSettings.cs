using System;
using UnityEngine;

/// <summary>
/// Colours, speeds and number of the clouds over the world map.
/// </summary>
[Serializable]
public class CloudSettings
{
	public Color TopColor;
	public Color MiddleColor;
	public Color BottomColor;
	public float MinimalSpeed = 1f;
	public float MaximalSpeed = 2f;
	public int MaximalAmount = 5;

	public CloudSettings(Color top, Color middle, Color bottom)
	{
		TopColor = top;
		MiddleColor = middle;
		BottomColor = bottom;
	}
}
