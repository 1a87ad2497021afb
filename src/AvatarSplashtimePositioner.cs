/*
 * Plays the AvatarSplashtimeAnimation clip on this object's Animation component whenever splash
 * time starts.
 */
using UnityEngine;

public class AvatarSplashtimePositioner : MonoBehaviour
{
	void Start()
	{
		GameStateHandler.Instance.Events.SplashTimeStarted += OnSplashTimeStarted;
	}
	
	private void OnSplashTimeStarted()
	{
		gameObject.GetComponent<Animation>().Play("AvatarSplashtimeAnimation");
	}
}
