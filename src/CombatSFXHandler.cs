/*
 * Plays combat sounds in response to CombatHandler events: enemy hits and deaths, avatar damage or
 * dodges, and barrel burn damage. Init builds the sounds and subscribes the three event handlers.
 * HPLowSFX and OnSidekickAttack are public triggers reachable through the static Instance.
 */
using UnityEngine;

public class CombatSFXHandler : MainGameSFXDistributorHandler.SFXHook
{
    public static CombatSFXHandler Instance { get; private set; }

    GameMainSFXFramework.SoundInstance m_damageSidekick;
    GameMainSFXFramework.SoundInstance[] m_enemyDies;
    GameMainSFXFramework.SoundInstance[] m_enemyHit;
    GameMainSFXFramework.SoundInstance m_avatarGetsDamage;
    GameMainSFXFramework.SoundInstance m_avatarDodges;
    GameMainSFXFramework.SoundInstance m_barrelDamage;

    bool m_avatarLowLifePlayed = false;
    GameMainSFXFramework.SoundInstance m_avatarLowLife;

    public CombatSFXHandler()
    {
        Instance = this;
    }

    public override void Init()
    {
        m_avatarLowLife = SFXHandler.Create("Sounds/SFX/Maingame/Life_Low");
        m_damageSidekick = SFXHandler.Create("Sounds/SFX/Maingame/Sidekick_Attack");
        m_avatarGetsDamage = SFXHandler.Create(HP.SFX.Maingame.BattleEnemyAttack);
        m_avatarDodges = SFXHandler.Create("Sounds/SFX/Maingame/Battle_Male_Dodge1");
        m_barrelDamage = SFXHandler.Create("Sounds/SFX/Maingame/Specialblock_Atomicbarrel_Dealdamage");

        // Indexed by (int)enemy.Spec, so the order male, female, kid must follow Spec values 0, 1
        // and 2. A Spec outside that range throws in EnemyDiedEvent.
        m_enemyDies = new GameMainSFXFramework.SoundInstance[]
        {
            SFXHandler.Create("Sounds/SFX/Maingame/Battle_Male_Die"),
            SFXHandler.Create("Sounds/SFX/Maingame/Battle_Female_Die"),
            SFXHandler.Create("Sounds/SFX/Maingame/Battle_Kid_Die")
        };

        m_enemyHit = new GameMainSFXFramework.SoundInstance[]
        {
            SFXHandler.Create(HP.SFX.Maingame.BattleMaleHit),
            SFXHandler.Create(HP.SFX.Maingame.BattleFemaleHit),
            SFXHandler.Create(HP.SFX.Maingame.BattleKidHit)
        };

        // Only the hit sounds get LockedTimeAfterPlay of 0.5f. The death and avatar sounds keep
        // their default.
        foreach (var item in m_enemyHit)
        {
            item.LockedTimeAfterPlay = 0.5f;
        }

        CombatHandler.Instance.Events.DamageReceivedEvent += DamageReceivedEvent;
        CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
        CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += DamageReceivedByAvatarEvent;
    }

    void DamageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
    {
        // BurnDamage always plays the barrel sound, whatever the amount. Other damage types play
        // the hit sound for positive damage and the dodge sound for zero or negative damage.
        if (damageType == CombatHandler.DamageType.BurnDamage)
        {
            m_barrelDamage.Play();
        }
        else
        {
            if (pointsOfDamage > 0)
            {
                m_avatarGetsDamage.Play();
            }
            else
            {
                m_avatarDodges.Play();
            }
        }
    }

    public void HPLowSFX()
    {
        // m_avatarLowLifePlayed is only ever set to true, so only the first call starts the loop.
        if (!m_avatarLowLifePlayed)
        {
            playLowLife(null);
            m_avatarLowLifePlayed = true;
        }
    }

    /// <summary>
    /// Passes itself to Play as the callback, so each time that callback fires the low-life sound
    /// starts again. This continues until splash time is running or the game is finished. The
    /// AudioSource argument is ignored.
    /// </summary>
    void playLowLife(AudioSource source)
    {
        if (!GameStateHandler.Instance.SplashTime.Running && !CoreGameplay.Instance.Logic.Events.GameFinished)
        {
            m_avatarLowLife.Play(1.0f, 0.0f, playLowLife);
        }
    }

    public override void Update()
    {
    }

    public void OnSidekickAttack()
    {
        m_damageSidekick.Play();
    }

    void EnemyDiedEvent(Enemy enemy, int number)
    {
        m_enemyDies[(int)enemy.Spec].Play();
    }

    void DamageReceivedEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Enemy enemy)
    {
        // Sidekick and crit damage stay silent here. Every other damage type plays the hit sound
        // that matches the enemy's Spec.
        switch (damageType)
        {
            case CombatHandler.DamageType.SidekickDamage:
                break;
            case CombatHandler.DamageType.CritDamage:
                break;
            default:
                m_enemyHit[(int)enemy.Spec].Play();
                break;
        }
    }
}
