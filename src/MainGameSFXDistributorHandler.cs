/*
 * Owns one GameMainSFXFramework shared by three sound hooks. Start registers the hooks, locks
 * registration, then calls Init on each in order. Update ticks the framework before each hook's
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainGameSFXDistributorHandler
{
    /// <summary>
    /// Base class for sound hooks. AddHook sets Distributor and SFXHandler before Init is called.
    /// </summary>
    public abstract class SFXHook
    {
        public MainGameSFXDistributorHandler Distributor { get; set; }
        public GameMainSFXFramework SFXHandler { get; set; }

        public abstract void Init();
        public abstract void Update();
    }

    private GameMainSFXFramework m_sfxHandler = new GameMainSFXFramework();
    private List<SFXHook> m_hooks = new List<SFXHook>();
    private bool m_started;

    private void Hooks()
    {
        AddHook(new BlockSFXHandler());
        AddHook(new IrregularSFXHandler());
        AddHook(new CombatSFXHandler());
    }

    private void AddHook(SFXHook hook)
    {
        // A hook added after Start is rejected with an error log and is never initialized or
        // updated.
        if (m_started)
        {
            Debug.LogError("You're connecting a SFX Hook to late!");

            return;
        }

        m_hooks.Add(hook);

        hook.Distributor = this;
        hook.SFXHandler = m_sfxHandler;
    }

    public void Start()
    {
        Hooks();
        m_started = true;

        foreach (SFXHook hook in m_hooks)
        {
            hook.Init();
        }
    }

    public void Update()
    {
        m_sfxHandler.Update();

        foreach (SFXHook hook in m_hooks)
        {
            hook.Update();
        }
    }
}
