/*
 * Spawns sidekick behaviours onto colored blocks in the grid's top row, one per slot, and drives
 * them each frame. Start sets the slot count from the avatar's SidekickAttackStrength array. Every
 * slot spawns when the grid is initialized and inactive slots spawn after each resort, each spawn
 * using one unit of the slot's respawn budget. SidekickFinished frees a slot and clears the attack
 * lock set by SideKickStartsAttackEvent. Awake publishes the component as Instance and announces
 * it through OnCreation.
 */
using UnityEngine;
using System.Collections.Generic;

public class SidekicksHandler : MonoBehaviour
{
    public static SidekicksHandler Instance = null;

    public static event System.Action<SidekicksHandler> OnCreation;

    /// <summary>
    /// Column for a forced sidekick; -1 means the column is chosen at random.
    /// </summary>
    private int m_sidekickToForce = -1;

    private class SidekickSlot
    {
        public bool m_bSidekickActive;
        public SidekickBehaviour m_currentSidekick;
        public int m_index;
        public bool m_spawnNextSidekick = true;
        /// <summary>
        /// Spawns this slot may still make; it starts at the handler's SidekickRespawning value.
        /// </summary>
        public int m_respawning = 1;

        public SidekickSlot(int index)
        {
            m_index = index;
        }
    }

    private SidekickSlot[] m_slots = new SidekickSlot[0];

    private SidekicksEvents m_events = new SidekicksEvents();

    private LockHandler m_sidekickCurrentlyAttacking = new LockHandler();
    public bool SidekickCurrentlyAttacking { get { return m_sidekickCurrentlyAttacking.Lock; } }

    public GameObject AdditionalSidekickVisualLayer { get; set; }
    public int BubbleDestroy { get; set; }

    public void ForceSidekick(int x)
    {
        m_sidekickToForce = x;
    }

    private float m_sidekickDamageMultiplier = 1.0f;
    public float SidekickDamageMultiplier
    {
        get { return m_sidekickDamageMultiplier; }
        set
        {
            m_sidekickDamageMultiplier = value;
            Events.NotifySidekickDamageMultiplierChanged();
        }
    }

    public bool SidekickCurrentlyFighting { get; set; }
    
   private int m_globalRespawning = 1;
    /// <summary>
    /// The setter stores value + 1 and the getter returns that stored count. For example, setting 2
    /// gives every slot 3 spawns and the getter then reads 3. The constructor's 0 gives each slot a
    /// single spawn.
    /// </summary>
    public int SidekickRespawning
    {
        get { return m_globalRespawning; }
        set 
        { 
            m_globalRespawning = value + 1;
            foreach (var s in m_slots)
            {
                s.m_respawning = value + 1;
            }
        }
    }

    public SidekicksEvents Events { get { return m_events; } }

    public SidekicksHandler()
    {
        SidekickDamageMultiplier = 1.0f;
        SidekickRespawning = 0;
        OnCreation = null;
    }


    private void Start()
    {
        // Slots are created here, so a SidekickRespawning set earlier reaches them through the
        // stored count, not through the setter's loop over the then empty array.
        m_slots = new SidekickSlot[CoreGameplay.Instance.AvatarDataProvider.SidekickAttackStrength.Length];
        for (int i = 0; i < m_slots.Length; ++i)
        {
            m_slots[i] = new SidekickSlot(i);
            m_slots[i].m_respawning = SidekickRespawning;
        }

        // Any starting attack sets the shared lock until SidekickFinished clears it.
        Events.SideKickStartsAttackEvent += delegate(SidekickBehaviour behaviour) 
        {
            m_sidekickCurrentlyAttacking.Lock = true;
        };

        CoreGameplay.Instance.Logic.Events.GridInitializedEvent += GridInitializedEvent;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent += GridResortedEvent;
    }

    private void GridInitializedEvent()
    {
        prepareForce();

        foreach (var slot in m_slots)
        {
            spawnSidekick(slot, true);
        }
    }

    private void GridResortedEvent()
    {
        prepareForce();

        foreach (var slot in m_slots)
        {
            if (!slot.m_bSidekickActive)
            {
                spawnSidekick(slot);
            }
        }
    }

    public void Update()
    {
        foreach (var slot in m_slots)
        {
            if (slot.m_currentSidekick != null)
            {
                slot.m_currentSidekick.Update(this);
            }
        }
    }

    private void prepareForce()
    {
        // if we should force a sidekick, commit it
        if (m_sidekickToForce != -1 && m_slots.Length == 0)
        {
            // With a forced column and no slots, one slot is created with fixed avatar sidekick
            // data so the forced sidekick can be spawned.
            CoreGameplay.Instance.AvatarDataProvider.SidekickAttackStrength = new int[] { 3 };
            CoreGameplay.Instance.AvatarDataProvider.SidekickScoreValue = new int[] { 3 };
            CoreGameplay.Instance.AvatarDataProvider.SidekickTexture = new Sidekicks.Type[] { Sidekicks.Type.SK_bird2_02 };
            m_slots = new SidekickSlot[1];
            m_slots[0] = new SidekickSlot(0);
            m_slots[0].m_respawning = SidekickRespawning;
        }
    }

    private void spawnSidekick(SidekickSlot slot, bool initialize = false)
    {
        if (!slot.m_spawnNextSidekick)
        { 
            return; 
        }
        
        if (GameStateHandler.Instance.SplashTime.Running)
        {
            return;
        }

        // A slot with no spawns left stops here. The unit is taken before the block search and
        // given back when no candidate is found.
        if (slot.m_respawning > 0)
        {
            slot.m_respawning--;
        }
        else
        {
            return;
        }

        Block block;
        if (m_sidekickToForce == -1)
        {
            List<Block> blocks = new List<Block>();
            for (int i = 0; i < CoreGameplay.Instance.LevelDataProvider.Columns; ++i)
            {
                // we never want to have sidekicks in the middle of the level when initializing it
                if (initialize && i == 3)
                {
                    continue;
                }

                Block candidate = CoreGameplay.Instance.Grid.GetBlock(i, CoreGameplay.Instance.LevelDataProvider.Rows - 1);
                if (candidate == null)
                {
                    continue;
                }
                if (!ColoredBlockBehaviour.IsColoredBlock(candidate))
                {
                    continue;
                }

                // After initialization, only blocks marked NewlySpawned qualify, so a resort
                // places sidekicks only on fresh top-row blocks.
                if (!initialize && !candidate.NewlySpawned)
                {
                    continue;
                }

                blocks.Add(candidate);
            }
            
            if (blocks.Count <= 0)
            {
                slot.m_respawning++;
                return;
            }

            block = blocks[Random.Range(0, blocks.Count)];
        }
        else
        {
            // The forced path skips all candidate checks and sets a block directly at the forced
            // column in the top row.
            block = CoreGameplay.Instance.Grid.SetBlock(m_sidekickToForce, CoreGameplay.Instance.LevelDataProvider.Rows - 1, true);
        }


        slot.m_currentSidekick = new SidekickBehaviour(slot.m_index);
        // A sidekick spawned at grid initialization is marked as not whistle-used; later spawns
        // are marked used.
        slot.m_currentSidekick.WhistleUsed = !initialize;
        block.Behaviour = slot.m_currentSidekick;
        slot.m_bSidekickActive = true;

        Events.NotifySidekickSpawned(slot.m_currentSidekick);
    }

    public void SidekickFinished(int index)
    {
        // The index is the slot index the sidekick was created with, so it must lie within
        // m_slots.
        m_slots[index].m_currentSidekick = null;
        m_slots[index].m_bSidekickActive = false;

        // allow this sidekick slot to spawn the next sidekick
        m_slots[index].m_spawnNextSidekick = true;

        // allow all other slots to spawn sidekick again too (only one slot can be in attack state at a time!)
        m_sidekickCurrentlyAttacking.Lock = false;
    }

    private void Awake()
    {
        // A second instance only logs and then takes over Instance.
        if (Instance != null)
        {
            Debug.Log("The sidekickshandler is already instanciated.");
        }
        Instance = this;
        if (OnCreation != null)
        {
            OnCreation.Invoke(this);
        }
    }

    private void OnDestroy()
    {
        Instance = null;
        Events.Clear();
        OnCreation = null;
    }
}
