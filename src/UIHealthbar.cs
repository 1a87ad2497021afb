/*
 * Drives an HP bar for the avatar or the current enemy, chosen by IsAvatar. Combat events push
 * hp/maxHP into the slider at once, while a delayed sprite drains toward it afterwards, so a hit
 * leaves a trailing segment. The foreground sprite switches between the normal and low names at
 * LowValue. The enemy bar also hides when splash time starts.
 */
using UnityEngine;

public class UIHealthbar : MonoBehaviour
{
    public bool IsAvatar = true;

    public UISprite DelayedFilledSprite;

    private UISlider m_healthBar;
    public float LowValue = 0.25f;
    public string NormalProgressBar = "Progressbar_FillGreen";
    public string LowProgressBar = "Progressbar_FillRed";
    private string m_current;

    /// <summary>
    /// Time before which the delayed sprite stays still; each drop in HP pushes it forward.
    /// </summary>
    private float m_nextFlush;
    public float DelayTimeSinceLastTick = 1.0f;
    public float Speed = 0.02f;

    void Start()
    {
        m_healthBar = gameObject.GetComponent<UISlider>();
        if (IsAvatar)
        {
            CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += AvatarUpdate;
        }
        else
        {
            CombatHandler.Instance.Events.DamageReceivedEvent += SetNewHPValue;
            CombatHandler.Instance.Events.NewEnemyEvent += NextEnemy;
            CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
            GameStateHandler.Instance.Events.SplashTimeStarted += OnSplashTimeStarted;
        }
    }

    void Update()
    {
        if (Time.time < m_nextFlush)
            return;

        // After the delay the sprite drains at Speed per second, clamped at the slider value. A
        // drop from 0.8 to 0.5 at 0.02 trails for 15 s after the 1 s delay.
        DelayedFilledSprite.fillAmount -= Speed * Time.deltaTime;

        if (DelayedFilledSprite.fillAmount < m_healthBar.value)
        {
            DelayedFilledSprite.fillAmount = m_healthBar.value;
        }
    }

    void OnSplashTimeStarted()
    {
        gameObject.SetActive(false);
    }

    private void AvatarUpdate(int damage, CombatHandler.DamageType damageType, Avatar avatar)
    {
        PushNewValue(avatar.HitPoints, avatar.MaxHitPoints);
    }

    private void EnemyDiedEvent(Enemy enemy, int number)
    {
        // A dead enemy shows an empty bar with its own max HP.
        PushNewValue(0, enemy.MaxHitPoints);
    }

    private void NextEnemy(Enemy enemy)
    {
        PushNewValue(enemy.HitPoints, enemy.MaxHitPoints);
    }

    private void SetNewHPValue(int damage, CombatHandler.DamageType damageType, Enemy enemy)
    {
        PushNewValue(enemy.HitPoints, enemy.MaxHitPoints);
    }

    private void PushNewValue(int hp, int maxHP)
    {
        float newValue = (float)hp / (float)maxHP;

        m_healthBar.value = newValue;

        // Rising HP lifts the delayed sprite at once; a drop leaves it in place and restarts the
        // delay.
        if (newValue > DelayedFilledSprite.fillAmount)
        {
            DelayedFilledSprite.fillAmount = newValue;
        }
        else
        {
            m_nextFlush = Time.time + DelayTimeSinceLastTick;
        }
        ValueChanged();
    }

    private void ValueChanged()
    {
        string next;
        if (m_healthBar.value > LowValue)
        {
            next = NormalProgressBar;
        }
        else
        {
            next = LowProgressBar;
        }

        // The sprite name is only reassigned on change, and a null m_current forces the first
        // assignment.
        if (m_current == null || !next.Equals(m_current))
        {
            m_current = next;
            ((UISprite)m_healthBar.foregroundWidget).spriteName = m_current;
        }
    }
}
