/*
 * Plays the avatar's damage animation from its first frame each time CombatHandler reports damage
 * to the avatar, including the zero-damage reports that follow a dodge.
 */
using UnityEngine;

public class AvatarAnimationHandler : MonoBehaviour
{
	public Animation AvatarAnimation;
	public string GetsDamageAnimation = null;
	public string IdleAnimation = null;

	void Start()
	{
		CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
	}

	private void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
	{
		setAnimation(AvatarAnimation, GetsDamageAnimation);
	}

	void setAnimation(Animation animation, string name)
	{
		if(animation == null)
			return;

		if(name == null)
			return;
		
		// Skips clip names the Animation component does not contain.
		if(!animation[name])
			return;
		
		animation.Rewind();
		animation.Play(name);
	}
}
