/*
 * Exposes a scene-set availability flag statically through the instance that Awake assigns.
 */
using UnityEngine;

public class InternetReachability : MonoBehaviour
{
	public static InternetReachability instance = null;
	public bool isAvailable = true;

	public static bool IsAvailable
	{
		get { return instance.isAvailable; }
		set { instance.isAvailable = value; }
	}

	private void Awake()
	{
		instance = this;
	}
}
