/*
 * Delays the avatar's block hits so they land on enemies after the enemy provider's attack delay,
 * measured on the logic clock. CombatHandler adds one entry per flushed block or custom damage and
 * calls UpdateQueue each frame. UpdateQueue applies due entries from the front, advances the move
 * count on finishers and swaps enemies. The queue also reports the total damage still pending,
 * which CombatHandler uses to decide whether to lock input.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarAttackQueue
{
    /// <summary>
    /// Kept in strike order: normal entries are appended with a time no earlier than those before
    /// them, and instant entries go to the front.
    /// </summary>
    readonly LinkedList<QueueElement> m_queue = new LinkedList<QueueElement>();

	private class QueueElement
	{
		public CombatHandler.DamageType DamageType;
		public float TimeToStrike { get; set; }
		public int BlockNumber { get; set; }
		public int SizeOfSelection { get; set; }
		public bool AttackFinisher { get; set; }
		public BlockBehaviour Source { get; set; }
        public BlockInformation BlockInformation { get; set; }
        public CombatHandler.DamageModifier DamageModifier { get; set; }
	}

	public void AddAttack(int blockNumber, int sizeOfSelection, bool isAttackFinisher,
		BlockInformation block, BlockBehaviour source,
        CombatHandler.DamageModifier modifier, CombatHandler.DamageType damageType,
        bool instant = false)
	{
		var queueElement = new QueueElement();		
		queueElement.TimeToStrike = CoreGameplay.Instance.CustomTime.Logic.Time + CoreGameplay.Instance.EnemyDataProvider.AttackDamageDelay;
		queueElement.BlockNumber = blockNumber;
		queueElement.SizeOfSelection = sizeOfSelection;
		queueElement.AttackFinisher = isAttackFinisher;
		queueElement.Source = source;
		queueElement.DamageModifier = modifier;
		queueElement.DamageType = damageType;
        queueElement.BlockInformation = block;

        if (!instant)
        {
            m_queue.AddLast(queueElement);
        }
        else
        {
            // One time unit in the past makes the entry due on the next UpdateQueue.
            queueElement.TimeToStrike = CoreGameplay.Instance.CustomTime.Logic.Time - 1;
            m_queue.AddFirst(queueElement);
        }
    }

	public void UpdateQueue()
	{
		float currentTime = CoreGameplay.Instance.CustomTime.Logic.Time;
		CombatHandler combat = CombatHandler.Instance;

		// Only the head is tested, which relies on the strike ordering of the list.
		while (m_queue.Count > 0 && m_queue.First.Value.TimeToStrike < currentTime)
		{
		    QueueElement element = m_queue.First.Value;
		    // Index 0 marks the first block of a selection and also all custom damage. The enemy
		    // list is swapped before such an entry lands.
		    if(element.BlockNumber == 0)
		    {
                combat.Enemies.SwapEnemy();
            }

            combat.Enemies.Current.ReceiveBlockDamage(element.BlockNumber, combat.Avatar, 
                element.BlockInformation, element.Source, element.DamageModifier, element.DamageType);
            
            if(element.AttackFinisher)
            {
                // Real selections have a size of at least one. Custom finishers use -1 and only
                // unlock input. During a global stun, a finisher lands without adding a move.
                if (element.SizeOfSelection > 0)
                {
                    if (CombatHandler.Instance.GlobalStunned == 0)
                    {
                        combat.Avatar.NumberOfMoves++;
                    }

                    combat.Enemies.Current.AvatarFinishedAttack(combat.Avatar);
                }
                else
                {
                    CombatHandler.Instance.UnlockInput();
                }
                
                combat.Enemies.SwapEnemy();
            }
            

		    m_queue.RemoveFirst();
		}

		// When nothing is pending, a current enemy that died more than 2 time units ago is swapped
		// out.
		if (m_queue.Count == 0 &&
            combat.Enemies.Current.IsDead() &&
            combat.Enemies.Current.TimeOfDeath + 2 < currentTime)
		{
			combat.Enemies.SwapEnemy();
		}
	}

	public int GetTotalDamageInQueue()
	{
		int damage = 0;
		var combat = CombatHandler.Instance;
		foreach(var p in m_queue)
		{
			// Each pending entry is priced with the avatar's damage behaviour, from its stored
			// block index, block information, source and modifier.
			int blockDamage = combat.Avatar.DamageBehaviour.GetDamageFor(p.BlockNumber, p.BlockInformation, p.Source, p.DamageModifier);
			damage += blockDamage;
		}

		return damage;
	}
}
