/*
 * Shows this object only while the avatar has dodges. It hides at start when there are none, shows
 * when a nonzero count is set, and hides after a hit brings the count to 0.
 */
using UnityEngine;

public class PermaDodgeEffectHandler : MonoBehaviour {
    // Use this for initialization
    void Start () 
    {
        if (CombatHandler.Instance.Avatar.NumberOfDodges == 0)
            gameObject.SetActive(false);

        CombatHandler.Instance.Avatar.OnDodgeSet += OnDodgeSet;
        CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
    }

    private void OnDodgeSet()
    {
        if (CombatHandler.Instance.Avatar.NumberOfDodges != 0)
            gameObject.SetActive(true);
    }
	
	private void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar ) 
    {
        // The count is checked after each hit on the avatar, so the object hides as soon as the
        // last dodge is gone.
        if (CombatHandler.Instance.Avatar.NumberOfDodges == 0)
            gameObject.SetActive(false);
    }
}
