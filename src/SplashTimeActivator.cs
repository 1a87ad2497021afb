/*
 * Enables every object in ToActivate when splash time starts and disables them all on a win, with
 * both handlers subscribed in Start.
 */
using UnityEngine;

public class SplashTimeActivator : MonoBehaviour
{
	public GameObject[] ToActivate;
	
	void Start()
	{
		GameStateHandler.Instance.Events.SplashTimeStarted += SplashTimeStarted;
		CoreGameplay.Instance.Logic.Events.WinEvent += WinEvent;
	}
	
	void OnDestroy()
	{
	}
	
	private void WinEvent(int score)
	{
		// Hack, should rather not have listener in scene
		foreach (GameObject o in ToActivate)
		{
			o.SetActive(false);
		}
	}
	
	private void SplashTimeStarted()
	{
		foreach (GameObject o in ToActivate)
		{
			o.SetActive(true);
		}
	}
}
