// Stands in for NGUI 3.x (Tasharen Entertainment): UIPanel, UICamera. Nothing is drawn here, so panels keep
// their clipping values and have no draw calls to rebuild.
using UnityEngine;

public class UIPanel : UIRect
{
	public Vector4 baseClipRegion;

	public Vector2 clipSoftness;

	public void RebuildAllDrawCalls() { }

	public void Refresh() { }
}

public class UICamera : MonoBehaviour
{
}
