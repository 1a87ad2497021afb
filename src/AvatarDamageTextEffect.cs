/*
 * Shows floating text for each avatar damage event: "-" followed by the amount, or "Dodged" when
 * the amount is zero or less.
 */
using UnityEngine;

public class AvatarDamageTextEffect : tk2dCombatTextEffect
{
	public override void Start()
	{
		base.Start();

		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
	}

	void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
	{
		PushTextEffect(pointsOfDamage > 0 ? "-" + pointsOfDamage : "Dodged");
	}
}
