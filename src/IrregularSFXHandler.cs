/*
 * Plays one-off and irregular main-game sounds: game state changes such as fever time, splash time
 * and the countdown, item and sidekick events, and special block effects. Init creates the sounds
 * and subscribes to events from the sidekick, game state, item and core logic handlers, mostly
 * through lambdas that just play a sound. The other effects are public methods reachable through
 * the static Instance. Update releases every sound that Init marked with LockAtPlay.
 */
using UnityEngine;

public class IrregularSFXHandler : MainGameSFXDistributorHandler.SFXHook
{
    public static IrregularSFXHandler Instance { get; private set; }
    

    private GameMainSFXFramework.SoundInstance m_sidekickReachesBottom;

    GameMainSFXFramework.SoundInstance m_fishesFly;

    GameMainSFXFramework.SoundInstance m_countdown;
    GameMainSFXFramework.SoundInstance m_fevertimeStart;
    GameMainSFXFramework.SoundInstance m_fevertimeEnd;
    GameMainSFXFramework.SoundInstance m_splashtimeStart;
    GameMainSFXFramework.SoundInstance m_missleLaunch;
    GameMainSFXFramework.SoundInstance m_whistle;

    GameMainSFXFramework.SoundInstance m_iceBreak;
    GameMainSFXFramework.SoundInstance m_killerblockSpread;
    GameMainSFXFramework.SoundInstance m_platingKill;
    GameMainSFXFramework.SoundInstance m_burncellSpread;
    GameMainSFXFramework.SoundInstance m_sharkSwim;

    public IrregularSFXHandler()
    {
        Instance = this;
    }

    public override void Init()
    {
        m_sidekickReachesBottom = SFXHandler.Create("Sounds/SFX/Maingame/Sidekick_Activate");

        m_fishesFly = SFXHandler.Create(HP.SFX.Maingame.BattleDamageiconsFly);
        // m_fishesFly and the four special block sounds below get LockAtPlay, and Update releases
        // all five each frame.
        m_fishesFly.LockAtPlay = true;

        m_countdown = SFXHandler.Create("Sounds/SFX/Maingame/Maingame_Countdown_Start");
        m_whistle = SFXHandler.Create("Sounds/SFX/Maingame/Item_Whistle_Activate");
        m_fevertimeStart = SFXHandler.Create("Sounds/SFX/Maingame/Fevertime_Activate");
        m_fevertimeEnd = SFXHandler.Create("Sounds/SFX/Maingame/Fevertime_End");
        m_splashtimeStart = SFXHandler.Create("Sounds/SFX/Maingame/Splashtime_Start");
        m_missleLaunch = SFXHandler.Create("Sounds/SFX/Maingame/Item_Colorkiller_Missile_Launch");

        m_iceBreak = SFXHandler.Create("Sounds/SFX/Maingame/Specialblock_Ice_Break");
        m_iceBreak.LockAtPlay = true;

        m_killerblockSpread = SFXHandler.Create("Sounds/SFX/Maingame/Specialblock_Killerblock_Duplicate");
        m_killerblockSpread.LockAtPlay = true;

        m_platingKill = SFXHandler.Create("Sounds/SFX/Maingame/Specialblock_Plating_Break");
        m_platingKill.LockAtPlay = true;

        m_burncellSpread = SFXHandler.Create("Sounds/SFX/Maingame/Specialblocks_Pollutedcell_Spawn");
        m_burncellSpread.LockAtPlay = true;

        m_sharkSwim = SFXHandler.Create(HP.SFX.Maingame.ComboblockSharkSwim);

        // Init needs the SidekicksHandler, GameStateHandler, ItemsHandler and CoreGameplay
        // instances to exist before the distributor starts.
        SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += SideKickStartsAttackEvent;
        GameStateHandler.Instance.Events.FeverTimeStarted += () => { m_fevertimeStart.Play(); };
        GameStateHandler.Instance.Events.FeverTimeEnded += () => { m_fevertimeEnd.Play(); };
        GameStateHandler.Instance.Events.SplashTimeStarted += () => { m_splashtimeStart.Play(); };
        // The missile launch sound ignores the target block the event passes in.
        ItemsHandler.Instance.Events.ColorKillerMissleLaunchEvent += (Block dst) => { m_missleLaunch.Play(); };

        CoreGameplay.Instance.Logic.Events.GridInitializedEvent += () => { m_countdown.Play(); };
        // Only sidekicks spawned with WhistleUsed set play the whistle. Other spawns are silent.
        SidekicksHandler.Instance.Events.SidekickSpawnedEvent += (SidekickBehaviour sidekick) => 
        {
            if (sidekick.WhistleUsed)
            {
                m_whistle.Play();
            }
        };
    }

    void SideKickStartsAttackEvent(SidekickBehaviour sidekick)
    {
        m_sidekickReachesBottom.Play();
    }

    public void OnFishesFly()
    {
        m_fishesFly.Play();
    }

    /// <summary>
    /// The caller's delay is passed as Play's second argument, with 1f first. OnIceBreak uses the
    /// same pattern.
    /// </summary>
    public void OnSharkSwim(float delay)
    {
        m_sharkSwim.Play(1f, delay);
    }

    public void OnIceBreak(float delay)
    {
        m_iceBreak.Play(1f, delay);
    }

    public void OnKillerblockSpread()
    {
        m_killerblockSpread.Play();
    }

    public void OnPlatingKill()
    {
        m_platingKill.Play();
    }

    public void OnBurnCellSpread()
    {
        m_burncellSpread.Play();
    }

    public override void Update()
    {
        m_fishesFly.ReleasePlay();

        m_iceBreak.ReleasePlay();
        m_killerblockSpread.ReleasePlay();
        m_platingKill.ReleasePlay();
        m_burncellSpread.ReleasePlay();
    }
}
