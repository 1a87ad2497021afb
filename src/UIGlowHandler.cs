/*
 * When the avatar takes damage, this turns the glow object on if the avatar's HP ratio is at or
 * below ActivateHPPercentage. It turns the glow off when splash time starts.
 */
using UnityEngine;

public class UIGlowHandler : MonoBehaviour {
	
	public GameObject GlowToActivate;
	public float ActivateHPPercentage = 0.25f;
	
	void Start(){
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
        GameStateHandler.Instance.Events.SplashTimeStarted += SplashTimeStarted;
    }

	void OnDestory(){
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent -= DamageReceivedByAvatarEvent;
        GameStateHandler.Instance.Events.SplashTimeStarted -= SplashTimeStarted;
    }

	private void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar){
		// Example: 20 of 100 HP gives 0.2, which is at or below the default 0.25, so the glow
		// turns on.
		float percentage = (float)avatar.HitPoints / (float) avatar.MaxHitPoints;
		if (percentage <= ActivateHPPercentage && !GlowToActivate.activeInHierarchy){
			GlowToActivate.SetActive (true);
		}
	}

    private void SplashTimeStarted()
    {
        GlowToActivate.SetActive(false);
    }
}
