/*
 * Plays a character animation each time damage is received: one for crit damage and another for
 * every other damage type.
 */
using UnityEngine;

public class ElectrocutedSwitcher : MonoBehaviour
{
    public string AnimationForCrit = "ElectrocutedCharacterAnimationRed";
    public string AnimationForFever = "ElectrocutedCharacterAnimationBlue";

    private Animation m_animation;

    // Use this for initialization
    void Awake ()
	{
        m_animation = gameObject.GetComponent<Animation>();
        CombatHandler.Instance.Events.DamageReceivedEvent += this.onDamageReceivedEvent;
	}

    private void onDamageReceivedEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy)
    {
        string strAnimationName = AnimationForFever;

        if (damageType == CombatHandler.DamageType.CritDamage)
        {
            strAnimationName = AnimationForCrit;
        }

        // An animation that is already playing is not restarted, so fast repeated hits don't reset
        // it.
        if (!m_animation.IsPlaying(strAnimationName))
        {
            m_animation.Play(strAnimationName);
        }
    }
}
