/*
 * Abstract world map tap target with a hit area size, a hit handler and a visibility check.
 */
using UnityEngine;

public abstract class WorldmapInputPoint : WorldmapPoint 
{
	public float InpuitRectSize;

	public abstract void Hit ();
	public abstract bool IsVisible();
}
