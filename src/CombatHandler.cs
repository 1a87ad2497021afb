/*
 * Runs the fight between the avatar and the enemy list and is reached through the static Instance
 * set in Awake. It turns flushed blocks and custom damage into attack-queue entries, drains that
 * queue and updates the current enemy each frame, and owns the shared event hub. After each block
 * hit it decides whether to lock block selection. That decision depends on whether pending damage
 * kills the current enemy and whether that enemy's next attack would kill the avatar. Start must
 * run before Update, because it creates the extra-move handler and initializes the avatar and
 * enemies.
 */
using UnityEngine;
using System;
using System.Linq;

public class CombatHandler : MonoBehaviour
{
	public static CombatHandler Instance;
	
	#region Variables
	/// <summary>
	/// Mirrors the block-selection lock, so LockInput and UnlockInput touch the selection only when
	/// the state actually changes.
	/// </summary>
	bool isInputLocked = false;
	readonly AvatarAttackQueue m_attackQueue = new AvatarAttackQueue();
	readonly Avatar m_avatar = new Avatar();
	readonly EnemyList m_enemyList = new EnemyList();
    readonly CombatEvents m_events = new CombatEvents();
    public MoreMoveOfferHandler MoreMoves { get; private set; }
	/// <summary>
	/// Zero means no global stun.
	/// </summary>
	int m_globalStun = 0;
    #endregion
    
	#region Properties

	public int GlobalStunned
	{
		get
		{
			return m_globalStun;
		}
		set
		{
			// Events fire only when the value crosses between zero and positive. Going from 0 to 2
			// reports a stun, 2 to 3 reports nothing, and 3 to 0 reports waking up.
			if(m_globalStun > 0 && value == 0)
			{
				Events.NotifyEnemyWakesUpOfStun();
			}

			if(m_globalStun == 0 && value > 0)
			{
				Events.NotifyEnemyStunned();
			}

			m_globalStun = value;
		}
	}

	public bool PreventEnemyDeath
	{
		get;
		set;
	}
    
	public Avatar Avatar 
	{
		get
		{
			return m_avatar;
		}
	}
	
	public EnemyList Enemies
	{
		get
		{
			return m_enemyList;
		}
	}
	
	public CombatEvents Events
	{
		get
		{
			return m_events;
		}
	}
	#endregion
	
    public void MakeDamage(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
		if(block != null)
		{
			// Single-tap and non-selectable blocks add no queued damage.
			if(block.Behaviour.SingleTab || !block.Behaviour.Selectable)
			{
				return;
			}
		}

        DamageType damageType = DamageType.DefaultDamage;
        
		// Starts from the dismantler's current information if it is a damage modifier, otherwise
		// null.
		var modifier = CoreGameplay.Instance.Logic.Dismantler.CurrentVisualFlushInformation as DamageModifier;
		var container = block.Container as GridElementContainer;
        foreach(GridElement  element in container.Elements)
        {
			// An ignore-damage consequence replaces any modifier with a fresh one whose multiplier
			// is 0. Fixed values from elements that follow are still added to it, and a positive
			// fixed value overrides multipliers.
			if(element.Consequence.IgnoreDamage)
			{
				modifier = CreateDismantlerInfo();
				modifier.DamageMultiplier = 0;
			}

            if (element.Consequence.DamageValue > 0)
            {
                if(modifier == null)
                {
                    modifier = CreateDismantlerInfo();
                }
            
                modifier.DamageValue += element.Consequence.DamageValue;
            }
        }

		if(GameStateHandler.Instance.FeverTime.Fever)
        {
            damageType = DamageType.FeverTimeDamage;
        }

		bool isCrit = false;
		if(block.Information.CriticalDismantled)
		{
			isCrit = true;
			damageType = DamageType.CritDamage;
		}
        
		// The block at index size minus one is the finisher. Critical blocks are queued as
		// instant, so they strike on the next update.
		m_attackQueue.AddAttack(indexOfSelection, sizeOfSelection, indexOfSelection == (sizeOfSelection-1), block.Information, source, modifier, damageType, isCrit);
		
		// The lock is recomputed only while a living current enemy exists.
		if(Enemies.CurrentIndex < Enemies.Count)
		{
			if(!Enemies.Current.IsDead())
			{
	    		CheckInputLock();
	        }
		}
    }
	
	public void MakeCustomDamage(int damage, DamageType damageType, bool attackFinisher = false, BlockBehaviour source = null, bool instant = false,
	                             float sourceX = 0, float sourceY = 0)
	{
		// The damage is stored as a fixed value, so no multipliers apply. Index 0 and size -1 mark
		// the entry as custom for the queue.
		var modifier = CreateDismantlerInfo();
		modifier.DamageValue = damage;

        m_attackQueue.AddAttack(0, -1, attackFinisher, null, source, modifier, damageType, instant);
        Events.NotifyCustomDamage(damage, instant, source, sourceX, sourceY);
    }

	public bool ShouldMakeAttackFeedback(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection, bool critIgnore = true)
    {
		if(block == null)
		{
			return false;
		}


		// Blocks before the match threshold give no feedback. With a match number of 3, indexes 0
		// and 1 return false.
		if(indexOfSelection < CoreGameplay.Instance.Logic.BlockSelection.MatchNumber-1)
		{
			return false;
		}

		if (GameStateHandler.Instance.SplashTime.Running)
		{
			return false;
		}

		if(block != null)
		{
			if(block.Behaviour.SingleTab || !block.Behaviour.Selectable)
			{
				return false;
			}
		}

		if(critIgnore)
		{
			if(block != null)
			{
				if(block.Information.CriticalDismantled)
				{
					return false;
				}
			}
		}

		var container = block.Container as GridElementContainer;
		foreach(GridElement  element in container.Elements)
		{
			if(element.Consequence.IgnoreDamage)
			{
				return false;
			}
		}

		return true;
    }

	private void AvatarAttackFinishedEvent()
	{
		// Size -1 makes the queue unlock input for this finisher instead of adding a move.
		m_attackQueue.AddAttack(0, -1, true, null, null, null, DamageType.AttackFinisher);
	}

	void Awake()
	{
		// A second instance only logs a message and then takes over Instance.
		if(Instance != null)
		{
			Debug.Log("The combat handler is already instanciated.");
		}

		Instance = this;
		// Every new enemy unlocks input.
		Events.NewEnemyEvent += UnlockInput;
	}
    
	public void Start()
	{
		MoreMoves = new MoreMoveOfferHandler();
        Avatar.Initialize();
		Enemies.Initialize();
        
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += MakeDamage;
		CoreGameplay.Instance.Logic.Events.AvatarAttackFinishedEvent += AvatarAttackFinishedEvent;
    }
	
    public void Update()
    {
		// Queued hits land before the current enemy updates.
		m_attackQueue.UpdateQueue();
    	Enemies.Current.Update();
    }

	#region CreateClasses
	public enum DamageType
	{
		DefaultDamage,
        FeverTimeDamage,
        CritDamage,
        BurnDamage,
        SidekickDamage,
		CheatDamage,
		AttackFinisher
	}

	public class DamageModifier : BlockDismantler.IAdditionalInformation
	{
		public DamageModifier()
		{
			DamageMultiplier = 1;
			DamageValue = 0;
		}

		public float DamageMultiplier
		{
			get; set;
		}

		public float DamageValue
		{
			get;set;
		}
	}

	public DamageModifier CreateDismantlerInfo()
	{
		return new DamageModifier();
	}

	#endregion
	#region delegates
	void OnDestroy()
	{
		Events.NewEnemyEvent -= UnlockInput;

		Instance = null;

		// Drops every event subscriber so nothing keeps calling into this destroyed handler's
		// listeners.
		Events.Clear();
	}

	void LockInput()
	{		
		if(!isInputLocked)
		{
		    CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
		    isInputLocked = true;
		}
	}
	
	public void UnlockInput()
	{
	    if(isInputLocked)
	    {
		    CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
		    isInputLocked = false;            
		}
	}
    
	void UnlockInput(Enemy e)
	{
		UnlockInput();
	}
    #endregion

    void CheckInputLock()
    {
        // The pending total includes the entry MakeDamage has just queued.
        int damage = m_attackQueue.GetTotalDamageInQueue();
		if(EnemyWillDieOnAttack(Enemies.Current, damage))
		{
			CheckInputLockForLastEnemy();
		}
		else
		{
			CheckLockInputForEnemyAttack();
		}
    }

    void CheckInputLockForLastEnemy()
    {
        // If pending damage kills the current enemy, input stays locked only for the last enemy,
        // so the player can keep selecting against the ones that follow.
        if(IsTheLastEnemy(Enemies.CurrentIndex))
        {
            LockInput();
        }
        else
        {
            UnlockInput();
        }
    }

    void CheckLockInputForEnemyAttack()
    {
        if (NextEnemyAttackWillKillThePlayer(Enemies.Current))
        {
			// More than one dodge left keeps input open even when the next hit would be lethal.
			if(Avatar.NumberOfDodges > 1)
			{
				UnlockInput();
			}
			else
			{
				CheckLockInputForExtreMovesConsumed();
			}
        }
        else
        {
            UnlockInput();
        }
    }

	/// <summary>
	/// With one dodge or fewer, input is locked unless extra moves are consumed and a global stun
	/// is active.
	/// </summary>
	void CheckLockInputForExtreMovesConsumed()
	{
		if(MoreMoves.IsConsumed())
		{
			CheckLockInputForExtraMoves();
		}
		else
		{
			LockInput();
		}
	}

	void CheckLockInputForExtraMoves()
	{
		if(GlobalStunned > 0)
		{
			UnlockInput();
		}
		else
		{
			LockInput();
		}
	}

	bool EnemyWillDieOnAttack(Enemy e, int damage)
	{
		// Equal damage counts as a kill, so 5 damage against 5 HP returns true.
		return damage >= e.HitPoints;
	}

    bool IsTheLastEnemy(int enemyIndex)
    {
        return enemyIndex + 1 == Enemies.Count;
    }

    bool NextEnemyAttackWillKillThePlayer(Enemy e)
    {
        // When the current enemy is the last one and already dead, no attack is expected.
        if((Enemies.CurrentIndex + 1) == Enemies.Count && Enemies.Current.IsDead())
        {
            return false;
        }

		// Zero moves still count as one. An attack strength of 3 with 2 moves gives 6, which is
		// lethal against 5 HP.
		int damageMultiplier = Avatar.NumberOfMoves > 0 ? Avatar.NumberOfMoves : 1;
		int damageOfNextAttack = Avatar.GetEnemyDamage(e, damageMultiplier);
		int hpOfAvatar = Avatar.HitPoints;

		return damageOfNextAttack >= hpOfAvatar;
    }
}
