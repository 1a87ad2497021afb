/*
 * Makes a sidekick that sits on the board as a block and attacks the current enemy once it settles
 * in row 0. The handler calls Update each frame. When the block is at the bottom and no other
 * sidekick is fighting, it dismantles the block, locks selection and raises the start-attack
 * event. That event drives the attack animation, which calls AttackNow until the attack power is
 * spent. While on the board, a resort that moves it down can flush the blocks beneath it, once per
 * large enough selection flush.
 */
using System.Collections.Generic;
using UnityEngine;

public class SidekickBehaviour : BlockBehaviour
{
    /// <summary>
    /// -1 means not yet computed. attackEnemy fills it from AttackDamage on first use, so the
    /// damage is fixed for the whole fight.
    /// </summary>
    private int m_attackPowerLeft = -1;
    private Block m_block;
    private Vector3 m_position;

	/// <summary>
	/// Starts true so the first fall can destroy blocks. A flushed selection of at least
	/// MatchNumber blocks sets it again.
	/// </summary>
	private bool m_abilityToDestroy = true;

    private bool m_currentlyAttacking;
    private int m_iProviderIndex;
    private bool m_attackEnded;

	private int m_savedBoardY;
	private SidekicksHandler m_handler;

    public SidekickBehaviour(int providerIndex)
        : base ()
    {
        Destroyable = false;
        SingleTab = false;
        Selectable = false;
        m_iProviderIndex = providerIndex;
    }

    public int AttackDamage
    {
        get
        {
            // The int cast drops any fraction, so a product of 10.5 becomes 10.
            return (int)(CoreGameplay.Instance.AvatarDataProvider.SidekickAttackStrength[m_iProviderIndex] * SidekicksHandler.Instance.SidekickDamageMultiplier);
        }
	}
    public bool WhistleUsed { get; set; }

    public int SidekickScoreValue { get; protected set; }

    public int ProviderIndex
    {
        get
        {
            return m_iProviderIndex;
        }
    }

    public GameObject GetPrefab()
    {
        return Resources.Load(Sidekicks.PathFor(CoreGameplay.Instance.AvatarDataProvider.SidekickTexture[m_iProviderIndex])) as GameObject;
    }

    public override void SetOnBlock(Block block)
    {
        base.SetOnBlock(block);
        m_block = block;

        // The saved row lets OnGridResortedEvent tell whether this block has moved.
        m_savedBoardY = block.BlockPositioner.BoardY;

        SidekicksHandler.Instance.Events.OnSidekickDamageMultiplierChanged += OnSidekickDamageMultiplierChanged;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent += OnGridResortedEvent;
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += OnSelectionFlushEvent;

		block.BlockVisual.SetVisual(Resources.Load(Sidekicks.PathFor(CoreGameplay.Instance.AvatarDataProvider.SidekickTexture[m_iProviderIndex])) as GameObject, false, true);
		OnSidekickDamageMultiplierChanged();

        SidekickScoreValue = CoreGameplay.Instance.AvatarDataProvider.SidekickScoreValue[m_iProviderIndex];
	}
    
    void OnSelectionFlushEvent(List<Block> selection)
    {
        if (selection.Count >= CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
            m_abilityToDestroy = true;
    }

    /// <summary>
    /// After a resort that changed this block's row, flushes the BubbleDestroy blocks directly
    /// below it and resorts again. The flag is cleared before that resort, so if the resort raises
    /// this event again, nothing more is flushed. m_handler is set only by Update.
    /// </summary>
    void OnGridResortedEvent()
    {
		// Y position must have changed
        if (m_savedBoardY == m_block.BlockPositioner.BoardY)
            return;

		m_savedBoardY = m_block.BlockPositioner.BoardY;

        // not more than once after each flush
        if (!m_abilityToDestroy)
            return;

        // handler must exist
        if (m_handler == null)
            return;

        // With BubbleDestroy 2 and a new row of 5, rows 4 and 3 in this column are flushed.
        for (int i = 1; i <= m_handler.BubbleDestroy; i++)
        {
		    Block blockUnderMe = CoreGameplay.Instance.Grid.GetBlock(m_block.BlockPositioner.BoardX, m_savedBoardY - i);
		    CoreGameplay.Instance.Grid.FlushBlock(blockUnderMe, this);
        }

        m_abilityToDestroy = false;
		CoreGameplay.Instance.Grid.ResortBlocks();
    }

    private void OnSidekickDamageMultiplierChanged()
    {
		if (SidekicksHandler.Instance.AdditionalSidekickVisualLayer != null)
        {
			m_block.GetBlockVisualLayer(1).SetVisual(SidekicksHandler.Instance.AdditionalSidekickVisualLayer, false, true);
			m_block.GetBlockVisualLayer(1).CurrentTransform.localPosition = new Vector3(-0.06f, -0.03f, 0); // set offset because of incorrect pivot
        }
    }

    protected override void BlockFlushedBehaviour(Block block, int indexOfSelection, int sizeOfSelection)
    {
        base.BlockFlushedBehaviour(block, indexOfSelection, sizeOfSelection);

        // Unsubscribes once the block is flushed, so the removed block no longer reacts to
        // multiplier or resort events.
        SidekicksHandler.Instance.Events.OnSidekickDamageMultiplierChanged -= OnSidekickDamageMultiplierChanged;
        CoreGameplay.Instance.Logic.Events.GridResortedEvent -= OnGridResortedEvent;
    }

    public void Update(SidekicksHandler handler)
    {
		m_handler = handler;

        if (m_block != null)
        {
            // GetPosition returns this stored value, which the effect handler uses as the start
            // point of its move.
            m_position = m_block.Transform.position;
        }
        else
            return;
        
        if (m_currentlyAttacking == false)
        {
            if (m_block.BlockPositioner.BoardY != 0)   // erst wenn der Block ganz unten liegt
                return;

            // blocks waiting for continuation but do not continue 
            if (m_block.BlockPositioner.DstVisualY < m_block.BlockPositioner.VisualY)
                return;

            // Only one sidekick fights at a time. The others wait in row 0 until AttackNow clears
            // SidekickCurrentlyFighting.
            if (handler.SidekickCurrentlyFighting)
                return;

            CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(m_block, m_block.Behaviour, 0, -1, 0f, null, false);
            // Setting m_currentlyAttacking keeps this branch from running again on later Updates.
            m_currentlyAttacking = true;
            handler.SidekickCurrentlyFighting = true;

            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

            SidekicksHandler.Instance.Events.NotifySidekickStartsAttack(this);
        }
    }

    /// <summary>
    /// Returns true while attack power remains. On the first false result only, guarded by
    /// m_attackEnded, it reports the sidekick as finished and releases the fight and selection
    /// locks. dontEvenTry skips straight to that release.
    /// </summary>
    public bool AttackNow(bool dontEvenTry = false)
    {
        var retval = false;
        if (dontEvenTry == false)
            retval = attackEnemy();

        if (retval == false && m_attackEnded == false)
        {
            m_handler.SidekickFinished(m_iProviderIndex);
            m_handler.SidekickCurrentlyFighting = false;
            CoreGameplay.Instance.Logic.BlockSelection.Lock = false;

            m_attackEnded = true;
        }

        return retval;
    }

    /// <summary>
    /// Lets the current enemy start its pending attack once the sidekick is done.
    /// </summary>
    public void GoAway()
    {
        var enemy = CombatHandler.Instance.Enemies.Current;
        if (enemy != null && enemy.EnemyWishesToAttack)
            enemy.StartAttack();
    }

    /// <summary>
    /// Deals at most the enemy's current hit points and keeps the rest. With 10 power against 4 HP
    /// it deals 4 and keeps 6; with 3 against 5 it deals 3 and keeps 0. After a hit it asks the
    /// enemy list to swap and returns false if that fails. Otherwise it returns whether any power
    /// remains.
    /// </summary>
    private bool attackEnemy()
    {
        if (m_attackPowerLeft == -1)
            m_attackPowerLeft = AttackDamage;

        if (m_attackPowerLeft > 0)
        {
            if(CombatSFXHandler.Instance != null)
                CombatSFXHandler.Instance.OnSidekickAttack();

            var enemy = CombatHandler.Instance.Enemies.Current;
            var enemyHealth = enemy.HitPoints;
            if (m_attackPowerLeft >= enemyHealth)
            {
                enemy.ReceiveDamage(enemyHealth, CombatHandler.DamageType.SidekickDamage);
                m_attackPowerLeft -= enemyHealth;
            }
            else
            {
                enemy.ReceiveDamage(m_attackPowerLeft, CombatHandler.DamageType.SidekickDamage);
                m_attackPowerLeft = 0;
            }

            if (!CombatHandler.Instance.Enemies.SwapEnemy())
                return false;
        }

        return m_attackPowerLeft > 0;
    }

    public Vector3 GetPosition()
    {
        return m_position;
    }
}
