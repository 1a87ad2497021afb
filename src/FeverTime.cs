/*
 * Tracks a fill level that rises with each combo and drains over time, and switches into a timed
 * fever mode once the level is full. Selection events from the gameplay logic go into whichever
 * state object is current: ComboState builds and drains the level, and FeverState breaks blocks
 * next to each flushed block and ends the fever on a timer. Every state change goes through
 * m_stateCurrent, which only exists once Start has run, so Start must come before Update or any
 * event. Each change to WaterHeight fires one notification, which listeners use to follow the
 * level.
 */
using System;
using System.Collections.Generic;
using Random = System.Random;
using Math = System.Math;

using UnityEngine;

using P31.ObjectBasedStates;

public class FeverTime
{
	/// <summary>
	/// Null until Start assigns the first ComboState; states replace it on the handler themselves.
	/// </summary>
	private State m_stateCurrent;
	
	/// <summary>
	/// Added as a component in Start and used as the damage source for fever neighbour dismantles,
	/// so those hits carry the fever damage and score multipliers.
	/// </summary>
	private Block m_blockPseudo;
	
	private float m_fWaterHeight;
	
	public FeverTime()
	{
		// The fever count starts very high, so in practice the limit in
		// ComboState.LastBlockFlushed only matters if something sets a lower value.
		NumberOfFeverTimesLeft = 1000000;
	}
	
	public bool Fever
	{
		get
		{
			// Compares the exact runtime type, so a subclass of FeverState would not count as
			// fever.
			return m_stateCurrent.GetType() == typeof(FeverState);
		}
	}
	
	public int NumberOfFeverTimesLeft
	{
		get;
		set;
	}
	
	public bool StopDrainingOfWater
	{
		get;
		set;
	}
	
	public bool DontFinishFever
	{
		get;
		set;
	}
	
	public float WaterHeight
	{
		get
		{
			return m_fWaterHeight;
		}
		private set
		{
			// Returns early when nothing changed, so repeated writes of the same height (for
			// example 0 on every frame during splash time) send no notification.
			if(m_fWaterHeight == value)
			{
				return;
			}
			
			m_fWaterHeight = value;
			GameStateHandler.Instance.Events.NotifyWaterHeightChange();
		}
	}
	
	public void Start()
	{
		m_stateCurrent = new ComboState();
		
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
		CoreGameplay.Instance.Logic.Events.SelectionLockChangeEvent += SelectionLockChangeEvent;
		
		// The Block component goes on the GameStateHandler's object, so its lifetime follows that
		// object.
		m_blockPseudo = GameStateHandler.Instance.gameObject.AddComponent<Block>();
		m_blockPseudo.Behaviour = new BlockBehaviour();
		
		m_blockPseudo.Behaviour.DamageMultiplier = CoreGameplay.Instance.ItemBalancing.FeverTimeDamageMultiplier;
		m_blockPseudo.Behaviour.ScoreMultiplier = CoreGameplay.Instance.ItemBalancing.FeverTimeScoreMultiplier;
	}
	
	private void SelectionLockChangeEvent(bool locked)
	{
		m_stateCurrent.Locked(locked);
	}
	
	private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		if (IsFeatureActive())
		{
		    // Only blocks flushed with no source behaviour and not marked SingleTab count here;
		    // when the last index of the selection is reached, the state is told the whole
		    // selection has finished.
		    if (source == null && !block.Behaviour.SingleTab)
		    {
		        m_stateCurrent.BlockFlushed(block, this);
		
		        if (indexOfSelection == sizeOfSelection - 1)
		        {
		            m_stateCurrent.LastBlockFlushed(this);
		        }
		    }
    	}
	}
	
	private void SelectionFlushEvent(List<Block> selection)
	{
		if (IsFeatureActive())
		{
		    if (CoreGameplay.Instance.Logic.BlockSelection.CurrentFlushInformation.BlocksFlushed)
		    {
		        m_stateCurrent.ComboMade(this);
		
		        // Visual flushes skip SingleTab blocks, so a selection led by a SingleTab block
		        // finishes here. Reads selection[0], so it relies on a non-empty selection
		        // whenever BlocksFlushed is true.
		        if (selection[0].Behaviour.SingleTab)
		        {
		            m_stateCurrent.LastBlockFlushed(this);
		        }
		    }
		}
	}

    /// <summary>
    /// With no ClientHandler the feature is always on; otherwise it starts at level 3.
    /// </summary>
    private bool IsFeatureActive()
    {
        if (ClientHandler.Instance == null)
        {
            return true;
        }
        return ClientHandler.Instance.MainGameClient.LevelToLoad >= 3;
    }

    public void Update()
	{
		m_stateCurrent.Update(this);
	}
	
	#region states
	/// <summary>
	/// All handlers do nothing by default, so each state overrides only the events it reacts to.
	/// </summary>
	private class State
	{
		public State()
		{
		}
		
		public virtual void Update(FeverTime handler)
		{
		}
		
		public virtual void ComboMade(FeverTime handler)
		{
		}
		
		public virtual void BlockFlushed(Block block, FeverTime handler)
		{
		}
		
		public virtual void LastBlockFlushed(FeverTime handler)
		{
		}
		
		public virtual void Locked(bool locked)
		{
		}
	}
	
	private class ComboState : State
	{
		/// <summary>
		/// Kept as a float so Update can drain it by fractions; it ranges from 0 up to
		/// FeverTimeNumberOfCombosToFever.
		/// </summary>
		private float m_iNumberOfCombos;
		
		/// <summary>
		/// Logic time before which draining is held off; each combo or finished selection pushes it
		/// forward.
		/// </summary>
		private float m_nextDescend;
		
		public ComboState()
		{
		}
		
		public override void ComboMade(FeverTime handler)
		{
			base.ComboMade(handler);
			
			m_iNumberOfCombos++;
			m_nextDescend = CoreGameplay.Instance.CustomTime.Logic.Time + CoreGameplay.Instance.ItemBalancing.FeverTimeTimeDelayAfterCombo;
			// Height is the fraction of combos reached, for example 3 of 5 needed gives 0.2 * 3 =
			// 0.6.
			handler.WaterHeight = 1f / CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever * m_iNumberOfCombos;
		
			// The counter is capped only after the height is set, so one frame can show a height
			// above 1.
			if(m_iNumberOfCombos >= CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever)
			{
				m_iNumberOfCombos = CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever;
			}
		}
		
		public override void LastBlockFlushed(FeverTime handler)
		{
			base.LastBlockFlushed(handler);
		
			m_nextDescend = CoreGameplay.Instance.CustomTime.Logic.Time + CoreGameplay.Instance.ItemBalancing.FeverTimeTimeDelayAfterCombo;
			// Fever starts only after a selection finishes with the counter full, not at the
			// moment the combo is made.
			if (m_iNumberOfCombos >= CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever)
			{
				m_iNumberOfCombos = CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever;
				handler.WaterHeight = 1f / CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever * m_iNumberOfCombos;
			
				if(handler.NumberOfFeverTimesLeft > 0)
				{
					handler.m_stateCurrent = new FeverState();
					handler.NumberOfFeverTimesLeft--;
				}
				else
				{
					// With no fevers left, a fresh ComboState replaces this one, which resets the
					// counter and the level to 0.
					handler.m_stateCurrent = new ComboState();
					handler.WaterHeight = 0;
				}
			}
		}
		
		public override void Update(FeverTime handler) 
		{
			base.Update(handler);
			// While splash time runs, the level is forced to 0 every frame and does not drain.
			if(GameStateHandler.Instance.SplashTime.Running)
			{
				m_iNumberOfCombos = 0;
				handler.WaterHeight = 0;
				return;
			}
			
			// Draining waits while the selection is locked, while the delay has not passed, and
			// while StopDrainingOfWater is set.
			if (!CoreGameplay.Instance.Logic.BlockSelection.Lock && m_nextDescend < CoreGameplay.Instance.CustomTime.Logic.Time && !handler.StopDrainingOfWater)
			{
				// Removes one combo per FeverTimeComboIntervalTime seconds, for example interval 2
				// and a 0.02 s frame give 0.01 per frame.
				m_iNumberOfCombos -= 1f / CoreGameplay.Instance.ItemBalancing.FeverTimeComboIntervalTime * CoreGameplay.Instance.CustomTime.Logic.DeltaTime;
				if(m_iNumberOfCombos < 0f)
				{
					m_iNumberOfCombos = 0;
				}
				handler.WaterHeight = 1f / CoreGameplay.Instance.ItemBalancing.FeverTimeNumberOfCombosToFever * m_iNumberOfCombos;
			}
		}
	}
	
	private class FeverState : State
	{
		/// <summary>
		/// Field initialisers read logic time when the state is constructed, which is the moment
		/// fever begins.
		/// </summary>
		private float m_fFeverStart = CoreGameplay.Instance.CustomTime.Logic.Time;
		private bool m_stopFevertime;
		
		/// <summary>
		/// Fever length in seconds counted from m_fFeverStart; flushed blocks and lock periods make
		/// it longer.
		/// </summary>
		public float m_fEndTime = CoreGameplay.Instance.ItemBalancing.FeverTimeFeverTime;
		
		/// <summary>
		/// Starts at the fever start, so an unlock with no earlier lock in this state adds all the
		/// time since fever began.
		/// </summary>
		private float m_fLockStart = CoreGameplay.Instance.CustomTime.Logic.Time;
		
		public FeverState()
		{
			GameStateHandler.Instance.Events.NotifyFeverTimeStarted();
		}
		
		public override void BlockFlushed(Block block, FeverTime handler)
		{
			base.BlockFlushed(block, handler);
			
			// Breaks every destroyable neighbour of a flushed block, in shuffled order, with the
			// pseudo block's behaviour as the source.
			List<Block> neighbours = CoreGameplay.Instance.Grid.GetNeighbours(block);
			
			GameUtils.ShuffleList(neighbours);
			
			foreach (Block neighbour in neighbours)
			{
				if (neighbour.Behaviour.Destroyable)
				{
                    // A critical hit spreads to each neighbour, which gets the same critical
                    // source and damage multiplier before it is dismantled.
                    if (block.Information.CriticalDismantled)
                    {
                        neighbour.Information.SetCriticalDismantled(block.Information.CritDismantledWith);
                        neighbour.Information.AdditionalDamageMultiplier = block.Information.CritDismantledWith.GetDamageMultiplier();
                        CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(neighbour, handler.m_blockPseudo.Behaviour, 0, -1, 0f, null, true);
                    }
                    else
                    {
                        CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(neighbour, handler.m_blockPseudo.Behaviour, 3, -1, 0f, null, true);
                    }
				}
			}
			
			// Every block flushed during fever adds extra seconds, subject to the cap in Update.
			m_fEndTime += CoreGameplay.Instance.ItemBalancing.FeverTimeExtraSecondsPerCombo;
		}
		
		public override void Update(FeverTime handler)
		{
			base.Update(handler);
			if(GameStateHandler.Instance.SplashTime.Running)
			{
				stopFeverTime(handler);
				return;
			}
			// The end check is skipped while the selection is locked or DontFinishFever is set;
			// locked time is added back to the length through Locked.
			if (CoreGameplay.Instance.Logic.BlockSelection.Lock || handler.DontFinishFever)
			{
				return;
			}
			
			float runningTime = CoreGameplay.Instance.CustomTime.Logic.Time - m_fFeverStart;
			// For example a base of 10 s plus four flushes at 0.5 s gives 12, and with a max of 15
			// the fever ends after 12 s of running time.
			float maxTime = Mathf.Min(m_fEndTime, CoreGameplay.Instance.ItemBalancing.FeverTimeFeverMaxTime);
			
			if(runningTime > maxTime)
			{
				// If blocks are still selected, ending waits for that selection to finish through
				// LastBlockFlushed.
				if(CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count > 0)
				{
					m_stopFevertime = true;
					return;
				}
				stopFeverTime(handler);
			}
		}
		
		public override void LastBlockFlushed(FeverTime handler)
		{
			base.LastBlockFlushed (handler);

			if(m_stopFevertime)
			{
				stopFeverTime(handler);
			}
		}
		
		private void stopFeverTime(FeverTime handler)
		{
			handler.m_stateCurrent = new ComboState();
			// Goes back to a fresh ComboState with an empty level before the end is announced.
			handler.WaterHeight = 0;
			GameStateHandler.Instance.Events.NotifyFeverTimeEnded();
		}
		
		public override void Locked(bool locked)
		{
			base.Locked (locked);
			
			if(locked)
			{
				m_fLockStart = CoreGameplay.Instance.CustomTime.Logic.Time;
			}
			else
			{
				// Adds how long the lock lasted, which extends the fever by time that could not be
				// played.
				m_fEndTime += CoreGameplay.Instance.CustomTime.Logic.Time - m_fLockStart;
			}
		}
	}
	#endregion
}
