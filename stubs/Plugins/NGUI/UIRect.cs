// Stands in for NGUI 3.x (Tasharen Entertainment): UIRect, the base of widgets and panels, with its anchor points.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public Transform cachedTransform { get { return transform; } }

	public GameObject cachedGameObject { get { return gameObject; } }

	// Anchors every side to the object (none when null), offset by the given pixels.
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = (go != null) ? go.transform : null;
		leftAnchor.target = t; leftAnchor.absolute = left;
		bottomAnchor.target = t; bottomAnchor.absolute = bottom;
		rightAnchor.target = t; rightAnchor.absolute = right;
		topAnchor.target = t; topAnchor.absolute = top;
		UpdateAnchors();
	}

	// Nothing is laid out on a screen here, so anchoring moves nothing.
	public void UpdateAnchors()
	{
	}
}
