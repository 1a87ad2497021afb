/*
 * Shifts the anchor sideways by the amount the screen aspect exceeds OriginAspectRatio; at 16:9
 * this is about 1.03, negated when Left is set.
 */
using UnityEngine;

public class EnemyAnchorPositioner : MonoBehaviour
{
	public bool Left;
	public float OriginAspectRatio = 3.0f/4.0f;

	// Use this for initialization
	void Start ()
	{
		gameObject.transform.localPosition = new Vector3( (Left?-1:1) * ( Screen.width/(float)Screen.height - OriginAspectRatio), 0, 0);
	}
}
