// Stands in for NGUI 3.x (Tasharen Entertainment): UIPlayAnimation, which plays a clip of its target Animation.
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;

	public void Play(bool forward)
	{
		if (!enabled || target == null) return;
		if (string.IsNullOrEmpty(clipName)) target.Play();
		else target.Play(clipName);
	}
}
