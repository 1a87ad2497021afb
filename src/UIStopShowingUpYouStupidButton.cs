/*
 * Deactivates its own object whenever it is enabled while a CoreGameplay instance exists.
 */
using UnityEngine;

public class UIStopShowingUpYouStupidButton : MonoBehaviour {

	public UIStopShowingUpYouStupidButton()
	{
	}

    void OnEnable()
	{
		if(CoreGameplay.Instance != null)
		{
			gameObject.SetActive(false);
		}
    }
}
