/*
 * Keeps a progress bar in step with the avatar. On every avatar damage event it resets the range
 * to run from zero to the maximum hit points and sets the value to the current hit points.
 */
using UnityEngine;

public class AvatarLifeBar : MonoBehaviour
{

    private dfProgressBar bar;

    void Start()
    {
        bar = GetComponent<dfProgressBar>();
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += SetNewHPValue;
    }

	public void SetNewHPValue(int damage, CombatHandler.DamageType damageType, Avatar avatar)
	{
		bar.MinValue = 0.0f;
		bar.MaxValue = avatar.MaxHitPoints;
	
		bar.Value = avatar.HitPoints;
	}
}
