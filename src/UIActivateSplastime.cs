/*
 * When splash time starts, this unlocks combat input and activates every listed object. On destroy
 * it removes the Start subscription if the state handler still exists.
 */
using UnityEngine;

public class UIActivateSplastime : MonoBehaviour{

    public GameObject[] ToActivate;

    void Start()
    {
        GameStateHandler.Instance.Events.SplashTimeStarted += onSplashTimeStarted;
    }

    void OnDestroy()
    {
        if(GameStateHandler.Instance != null)
        {
            GameStateHandler.Instance.Events.SplashTimeStarted -= onSplashTimeStarted;
        }
    }
	void onSplashTimeStarted () {
        CombatHandler.Instance.UnlockInput();
        foreach(GameObject go in ToActivate)
        {
            go.SetActive(true);
        }
	}
}
