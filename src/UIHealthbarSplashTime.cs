/*
 * Drives a health-bar overlay for splash time. When splash time starts it shows the overlay at
 * zero fill, moves and unanchors the bar and plays its animation. Each frame the fill is splash HP
 * reached divided by the avatar's maximum HP.
 */
using UnityEngine;

public class UIHealthbarSplashTime : MonoBehaviour {
	public UISprite SplashtimeOverlay;
	
	// Use this for initialization
	void Start () {
		GameStateHandler.Instance.Events.SplashTimeStarted += OnSplashTimeStarted;
	}
	
	private void OnSplashTimeStarted()
	{
		SplashtimeOverlay.gameObject.SetActive(true);
		SplashtimeOverlay.fillAmount = 0.0f;
		
		gameObject.transform.position = new Vector3(0, 0, 0);
		gameObject.GetComponent<UISprite>().SetAnchor(null, 0, 0, 0, 0);
		
		gameObject.GetComponent<Animation>().Play("HealthbarSplashtime");
	}
	
	// Update is called once per frame
	void Update () {
		float currentHp = GameStateHandler.Instance.SplashTime.HPReached;
		SplashtimeOverlay.fillAmount = currentHp / CombatHandler.Instance.Avatar.MaxHitPoints;
	}
}
