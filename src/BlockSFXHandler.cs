/*
 * Turns block events into sound effects. MainGameSFXDistributorHandler sets SFXHandler on this
 * hook and then calls Init, which creates every sound from a resource path and subscribes to the
 * gameplay logic's selection events. After that, Update runs every frame. Starting a selection
 * plays one tap sound, and each block in a flushed selection plays one burst or activation sound.
 * OnSpawnedBlock, OnLandedBlock and OnComboSpawn are public entry points, reachable through the
 * static Instance.
 */
using UnityEngine;

public class BlockSFXHandler : MainGameSFXDistributorHandler.SFXHook
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed handler.
    /// </summary>
    public static BlockSFXHandler Instance { get; private set; }

    GameMainSFXFramework.SoundInstance m_defaultTab;

    GameMainSFXFramework.SoundInstance m_sharkActivate;
    GameMainSFXFramework.SoundInstance m_blowfishActivate;
    GameMainSFXFramework.SoundInstance m_plugActivate;
    GameMainSFXFramework.SoundInstance m_burnActivate;
    GameMainSFXFramework.SoundInstance m_jokerTab;
    GameMainSFXFramework.SoundInstance m_jokerActivate;
    GameMainSFXFramework.SoundInstance m_critTab;
    GameMainSFXFramework.SoundInstance m_critBubbleTab;
    GameMainSFXFramework.SoundInstance m_critBubbleBurst;

    GameMainSFXFramework.SoundInstance m_killerBlockDies;

    GameMainSFXFramework.SoundInstance m_bubbleBurst;
    GameMainSFXFramework.SoundInstance m_bubbleSpawn;
    GameMainSFXFramework.SoundInstance m_bubbleLand;
    GameMainSFXFramework.SoundInstance m_sharkSpawn;
    GameMainSFXFramework.SoundInstance m_blowfishSpawn;
    GameMainSFXFramework.SoundInstance m_plugSpawn;
    GameMainSFXFramework.SoundInstance m_missleExplode;
    GameMainSFXFramework.SoundInstance m_barrelSinks;

    public BlockSFXHandler()
    {
        Instance = this;
    }

    /// <summary>
    /// Needs SFXHandler to be assigned before it runs, which AddHook in the distributor does, and
    /// needs CoreGameplay.Instance to exist for the subscriptions at the end.
    /// </summary>
    public override void Init()
    {
        m_defaultTab = SFXHandler.Create("Sounds/SFX/Maingame/Bubble_Tap");
        
        m_bubbleBurst = SFXHandler.Create("Sounds/SFX/Maingame/Bubble_Burst");
        m_bubbleSpawn = SFXHandler.Create("Sounds/SFX/Maingame/Bubble_Spawn");
        m_bubbleLand = SFXHandler.Create("Sounds/SFX/Maingame/Bubble_Fall");
        m_missleExplode = SFXHandler.Create("Sounds/SFX/Maingame/Item_Colorkiller_Missile_Explode");

        // These three, plus m_killerBlockDies below, are the sounds given LockAtPlay, and they are
        // the same four that Update releases each frame.
        m_bubbleBurst.LockAtPlay = true;
        m_bubbleSpawn.LockAtPlay = true;
        m_bubbleLand.LockAtPlay = true;

        

        m_sharkSpawn = SFXHandler.Create("Sounds/SFX/Maingame/Comboblock_Shark_Spawn");
        m_blowfishSpawn = SFXHandler.Create("Sounds/SFX/Maingame/Comboblock_Blowfish_Spawn");
        m_plugSpawn = SFXHandler.Create("Sounds/SFX/Maingame/Comboblock_Plugfish_Spawn");
        m_killerBlockDies = SFXHandler.Create("Sounds/SFX/Maingame/Specialblock_Killerblock_Die");
        m_killerBlockDies.LockAtPlay = true;
        m_burnActivate = SFXHandler.Create("Sounds/SFX/Maingame/Specialblocks_Pollutedcell_Activate");
        m_sharkActivate = SFXHandler.Create("Sounds/SFX/Maingame/Comboblock_Shark_Activate");
        m_blowfishActivate = SFXHandler.Create("Sounds/SFX/Maingame/Comboblock_Blowfish_Activate");
        m_plugActivate = SFXHandler.Create("Sounds/SFX/Maingame/Comboblock_Plugfish_Activate");

        m_jokerTab = SFXHandler.Create("Sounds/SFX/Maingame/Itemblock_Prism_Tap");
        m_jokerActivate = SFXHandler.Create("Sounds/SFX/Maingame/Itemblock_Prism_Activate");

        m_critTab = SFXHandler.Create("Sounds/SFX/Maingame/Itemblock_Criticaldamage_Tap");
        m_critBubbleTab = SFXHandler.Create("Sounds/SFX/Maingame/Itemblock_Crticaldamage_Bubbletap");
        m_critBubbleBurst = SFXHandler.Create("Sounds/SFX/Maingame/Itemblock_Criticaldamage_Lightning");

        m_barrelSinks = SFXHandler.Create("Sounds/SFX/Maingame/Specialblock_Atomicbarrel_Sink");

        // Selection starts drive the tap sounds and visual flushes drive the per-block burst
        // sounds.
        CoreGameplay.Instance.Logic.Events.NewSelectionEvent += NewSelectionEvent;
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
    }

    /// <summary>
    /// Calls ReleasePlay once per frame on each sound that Init marked with LockAtPlay.
    /// </summary>
    public override void Update()
    {
        m_bubbleBurst.ReleasePlay();
        m_bubbleSpawn.ReleasePlay();
        m_bubbleLand.ReleasePlay();
        m_killerBlockDies.ReleasePlay();
    }

    public void OnSpawnedBlock(Block block)
    {
        m_bubbleSpawn.Play();
    }

    public void OnLandedBlock(Block block)
    {
        m_bubbleLand.Play();
    }

    /// <summary>
    /// Compares exact runtime types, so a subclass of Deathstar, Darts or Cleaner plays nothing,
    /// and so does any other combo block.
    /// </summary>
    public void OnComboSpawn(BlockBehaviour comboblock)
    {
        if (comboblock.GetType() == typeof(Deathstar))
        {
            m_sharkSpawn.Play();
        }
        else if (comboblock.GetType() == typeof(Darts))
        {
            m_blowfishSpawn.Play();
        }
        else if (comboblock.GetType() == typeof(Cleaner))
        {
            m_plugSpawn.Play();
        }
    }

    /// <summary>
    /// The first matching check in the chain wins, so the order sets priority. For example, a
    /// rocket-dismantled block that also holds a burn grid element plays the missile explosion, not
    /// the burn activation.
    /// </summary>
    private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        // A null source skips this check and takes the normal path. Blocks flushed by a Deathstar
        // source play nothing here.
        if (source != null && source.GetType() == typeof(Deathstar))
        {
            return;
        }

        if (block.Information.RocketDismantle)
        {
            m_missleExplode.Play();
        }
        else if (block.Container.ContainsGridElement(typeof(BurnGridElement)))
        {
            m_burnActivate.Play();
        }
        else if (block.Behaviour.GetType() == typeof(Deathstar))
        {
            m_sharkActivate.Play();
        }
        else if (block.Behaviour.GetType() == typeof(Darts))
        {
            m_blowfishActivate.Play();
        }
        else if (block.Behaviour.GetType() == typeof(Cleaner))
        {
            m_plugActivate.Play();
        }
        else if (block.Behaviour.GetType() == typeof(KillerBlockBehaviour))
        {
            m_killerBlockDies.Play();
        }
        else if (block.Information.CriticalDismantled)
        {
            m_critBubbleBurst.Play();
        }
        else if (block.Information.JokerDismantled)
        {
            m_jokerActivate.Play();
        }
        else if (block.Behaviour.GetType() == typeof(BurnBehaviour))
        {
            m_barrelSinks.Play();
        }
        else
        {
            // Fallback for an ordinary block with no special state or behaviour.
            m_bubbleBurst.Play();
        }
    }

    /// <summary>
    /// Plays at most one tap sound for a new selection. Deathstar, Darts and Cleaner blocks produce
    /// none.
    /// </summary>
    private void NewSelectionEvent(Block block, int sizeOfSelection)
    {
        if (block.Behaviour.GetType() == typeof(Deathstar))
        {
            return;
        }

        if (block.Behaviour.GetType() == typeof(Darts))
        {
            return;
        }

        if (block.Behaviour.GetType() == typeof(Cleaner))
        {
            return;
        }

        // Joker comes first, so a Joker block whose container also holds a crit element still
        // plays the Joker tap.
        if (block.Behaviour.GetType() == typeof(Joker))
        {
            m_jokerTab.Play();
        }
        else if (block.Container.ContainsGridElement(typeof(CritBehaviour)))
        {
            m_critTab.Play();
        }
        else
        {
            // Scans the whole current selection. The first block with a crit element switches to
            // the crit bubble tap and ends the scan, so only one sound plays.
            bool containsCrit = false;

            foreach (Block blockInSelection in CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected)
            {
                if (blockInSelection.Container.ContainsGridElement(typeof(CritBehaviour)))
                {
                    // The first argument grows by 0.05 per selected block: a selection of 5 gives
                    // 1f + 5 * 0.05f = 1.25f. The default tap below uses the same formula.
                    m_critBubbleTab.Play(1f + sizeOfSelection * 0.05f);

                    containsCrit = true;
                    break;
                }
            }

            if (!containsCrit)
            {
                m_defaultTab.Play(1f + sizeOfSelection * 0.05f);    
            }            
        }
    }
}
