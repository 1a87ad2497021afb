// Stands in for Curvy 1.x (Fluffy Underware): CurvySpline. Its control points are its child transforms in order;
// TF runs from 0 at the first to 1 at the last, each segment taking an equal share, and points between two
// control points are interpolated linearly.
using System.Collections.Generic;
using UnityEngine;

public class CurvySpline : MonoBehaviour
{
	private List<Vector3> ControlPoints()
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < transform.childCount; ++i) points.Add(transform.GetChild(i).position);
		return points;
	}

	public Vector3 Interpolate(float tf)
	{
		List<Vector3> p = ControlPoints();
		if (p.Count == 0) return transform.position;
		if (p.Count == 1) return p[0];
		float f = Mathf.Clamp01(tf) * (p.Count - 1);
		int seg = Mathf.Min((int)f, p.Count - 2);
		return Vector3.Lerp(p[seg], p[seg + 1], f - seg);
	}

	// The TF of the point of the spline nearest to the given world position.
	public float GetNearestPointTF(Vector3 p)
	{
		List<Vector3> cp = ControlPoints();
		if (cp.Count < 2) return 0f;
		float bestTF = 0f;
		float bestDist = float.MaxValue;
		for (int i = 0; i < cp.Count - 1; ++i)
		{
			Vector3 d = cp[i + 1] - cp[i];
			float len2 = Vector3.Dot(d, d);
			float t = (len2 > 0f) ? Mathf.Clamp01(Vector3.Dot(p - cp[i], d) / len2) : 0f;
			float dist = (cp[i] + d * t - p).sqrMagnitude;
			if (dist < bestDist)
			{
				bestDist = dist;
				bestTF = (i + t) / (cp.Count - 1);
			}
		}
		return bestTF;
	}
}
