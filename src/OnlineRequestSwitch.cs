/*
 * Exposes a serialized flag statically through the instance set in Awake; reading it before Awake
 * runs fails.
 */
using UnityEngine;

public class OnlineRequestSwitch : MonoBehaviour
{
	[SerializeField]
	private bool useOnlineRequest = true;
	public static bool UseOnlineRequest
	{
		get
		{
			return instance.useOnlineRequest;
		}
	}

	private static OnlineRequestSwitch instance = null;
	private void Awake()
	{
		instance = this;
	}
}
