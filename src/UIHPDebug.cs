/*
 * Each frame this writes a debug readout into its label. For the avatar it shows current and max
 * HP. For the current enemy it shows either attack strength or HP, chosen by ShowAttack. Nothing
 * is written while the chosen character is null.
 */
using UnityEngine;

public class UIHPDebug : MonoBehaviour
{
    public bool IsAvatar;
    public bool ShowAttack;
    UILabel m_label;

    void Start()
    {
        m_label = gameObject.GetComponent<UILabel>();
    }


    void Update()
    {
        if (IsAvatar)
        {
            Avatar a = CombatHandler.Instance.Avatar;
            if (a == null)
                return;
            SetHPVsMaxHPLabel(a);
        }
        else
        {
            Enemy e = CombatHandler.Instance.Enemies.Current;
            if (e == null)
                return;
            if (ShowAttack)
            {
                m_label.text = ":av:" + e.AttackStrength;
            }
            else
            {
                SetHPVsMaxHPLabel(e);
            }
        }
    }

    /// <summary>
    /// Both numbers use the localized number format, separated by " / ".
    /// </summary>
    void SetHPVsMaxHPLabel(GameCharacter c)
    { 
            string s1 = LocText.Instance.GetFormattedNumber(c.HitPoints);
            string s2 = LocText.Instance.GetFormattedNumber(c.MaxHitPoints);
            m_label.text = s1 + " / " + s2;
    }
}
