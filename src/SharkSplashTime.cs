/*
 * Runs the end-of-level shark sequence as a chain of state objects. A request from BeginSplashes
 * is only acted on once logic time is not paused. Starting locks selection and sets a hit-point
 * target from the avatar. The states then wait for a start delay, break every SingleTab block in
 * batches, and finally send sharks into randomly chosen ready columns until that target is
 * reached, after which the win event fires. Each state moves the sequence forward by replacing
 * m_state on the handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharkSplashTime
{
	/// <summary>
	/// Null until the sequence begins; each state swaps itself for the next one.
	/// </summary>
	private State m_state;
	
	/// <summary>
	/// May be null if no such component is found, and SpawnShark takes a different path in that
	/// case.
	/// </summary>
	private SharkDiveEffectHandler m_sharkEffectHandler;

	public bool Running
	{
		get; 
		private set;
	}
	
	public int HPToReach
	{
		get;
		private set;
	}
	
	public int HPReached
	{
		get;
		private set;
	}
	
	public int CurrentNumberOfSplashes
	{
		get;
		private set;
	}

	#region methods

    private bool m_begin;

    /// <summary>
    /// Only sets a flag after notifying listeners; Update does the real start.
    /// </summary>
    public void BeginSplashes()
    {
        GameStateHandler.Instance.Events.NotifyJustBeforeSplashtime();
        m_begin = true;
    }

    private void actuallyBegin()
    {
        // If the game has already finished, the start is refused and m_begin stays set.
        if (Running || CoreGameplay.Instance.Logic.Events.GameFinished)
        {
            return;
        }

        m_sharkEffectHandler = GameObject.Find("FeedbackEffects").GetComponentInChildren<SharkDiveEffectHandler>();

        CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

        GameStateHandler.Instance.Events.NotifySplashTimeStarted();

        // The avatar's hit points at the start become the total the sharks must reach.
        HPToReach = CombatHandler.Instance.Avatar.HitPoints;
        HPReached = 0;

        m_state = new SplashTimeStartDelay();

        Running = true;
        m_begin = false;
    }

	public void Update()
	{
		if(!Running)
        {
            // Waits while logic time is paused, for example with TimeScale 0.
            if (m_begin && CoreGameplay.Instance.CustomTime.Logic.TimeScale > 0)
            {
                actuallyBegin();
            }
            else
            {
                return;
            }
		}
		
		if(m_state != null)
		{
			m_state.Update(this);
		}
	}

    #endregion
	
	#region states
	private class State
	{
		public State()
		{
		}
		
		public virtual void Update(SharkSplashTime handler)
		{	
		}	
	}

    private class SplashTimeStartDelay : State
    {
        /// <summary>
        /// Uses Unity time rather than the logic clock, so logic time scaling does not shorten or
        /// lengthen this delay.
        /// </summary>
        private float m_startTime = Time.time;

        public SplashTimeStartDelay()
		{
		}

        public override void Update(SharkSplashTime handler)
        {
            base.Update(handler);

            // Moves on only after the delay has passed and nothing is selected.
            if (Time.time > m_startTime + CoreGameplay.Instance.ItemBalancing.SplashTimeStartDelay &&
                CoreGameplay.Instance.Logic.BlockSelection.Count == 0)
            {
                handler.m_state = new SingleTabBlockDetection();
            }
        }
    }
	
	private class SingleTabBlockDetection : State
	{
		public SingleTabBlockDetection()
		{
			// Collects every SingleTab block on the board at construction, then shuffles them so
			// batches come out in random order.
			for(int column = 0; column < CoreGameplay.Instance.LevelDataProvider.Columns; column++)
			{
				for(int row = 0; row < CoreGameplay.Instance.LevelDataProvider.Rows; row++)
				{
					Block block = CoreGameplay.Instance.Grid.GetBlock(column, row);
					if(block != null && block.Behaviour.SingleTab)
					{
						m_allBlocksToDismantle.Add(block);
					}
				}
			}
			GameUtils.ShuffleList(m_allBlocksToDismantle);
		}
		
		private List<Block> m_allBlocksToDismantle = new List<Block>();
		private bool m_bDismantling;
		
		public override void Update (SharkSplashTime handler)
		{
			base.Update(handler);
			
			if(m_bDismantling)
			{
				// The next batch waits until the grid has settled and the selection lock is back
				// at 1.
				if(CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false) && CoreGameplay.Instance.Logic.BlockSelection.LockValue == 1)
				{
					m_bDismantling = false;
				}
			}
			else
			{
				if(m_allBlocksToDismantle.Count > 0)
				{
					// Takes up to SplashTimeNumberOfSplashesAtOnce blocks off the end of the list
					// per batch, stopping early if it runs out.
					for(int i = 0; i < CoreGameplay.Instance.ItemBalancing.SplashTimeNumberOfSplashesAtOnce; i++)
					{
						if(m_allBlocksToDismantle.Count == 0)
						{
							break;
						}
					
						Block blockToDismantle = m_allBlocksToDismantle[m_allBlocksToDismantle.Count - 1];
						
						m_allBlocksToDismantle.RemoveAt(m_allBlocksToDismantle.Count - 1);
						
						CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(blockToDismantle, null, 0, -1, 0f, null, true);
					}
					
					m_bDismantling = true;					
				}
				else
				{
					// When none are left, shark spawning begins.
					handler.m_state = new SharkSpawn();
				}
			}
		}
	}
	
	/// <summary>
	/// Tracks one column through a cycle of resorting and waiting for a shark effect.
	/// </summary>
	private class ColumnHandler
	{
		public ColumnHandler(int column)
		{
			m_column = column;
		}
		
		private int m_column;
		private bool m_resorted;
		private bool m_effectFinished = true;
		
		/// <summary>
		/// Has side effects: once the previous effect has finished, the first call resorts the
		/// column and returns false, and later calls return true once the column's blocks are in
		/// place.
		/// </summary>
		public bool CanSharkSpawn()
		{
			if(m_effectFinished)
			{
				if(!m_resorted)
				{
					CoreGameplay.Instance.Grid.ResortColumn(m_column);
					m_resorted = true;
					return false;
				}
				else
				{
					if(CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(m_column, false, true))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			else
			{
				return false;
			}
		}
		
		public void SpawnShark(SharkSplashTime handler)
		{
			Deathstar deathStar;
			
			if(handler.m_sharkEffectHandler == null)
			{
				// With no effect handler, a real block is created at row 0 of the column, made a
				// Deathstar and dismantled straight away.
				Block block = CoreGameplay.Instance.Grid.SetBlock(m_column, 0, true);
				deathStar = Behaviours.Apply(block.Container, Behaviours.BehaviourType.Deathstar) as Deathstar;
				CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(block, deathStar, 0, -1, 0f, null, true);
			}
			else
			{
				deathStar = Behaviours.Apply(null, Behaviours.BehaviourType.Deathstar) as Deathstar;
				// Score is added at a point above the top row (Rows + 1) since no block exists for
				// this shark.
				ScoreHandler.Instance.AddScore(deathStar.BaseScore,
									new Vector3(BlockPositioner.CalculateXPosition(m_column),
												BlockPositioner.CalculateYPosition(m_column, CoreGameplay.Instance.LevelDataProvider.Rows + 1)));
				handler.m_sharkEffectHandler.HandleWithoutPlate(deathStar, m_column);
			}
			m_effectFinished = false;
			m_resorted = false;
			// The column is blocked until the Deathstar reports its effect finished, and must then
			// be resorted again before the next shark.
			deathStar.EffectFinished = () => {m_effectFinished = true;};
		}
	}
	
	private class SharkSpawn : State 
	{
	    /// <summary>
	    /// One handler per grid column, created at construction.
	    /// </summary>
	    private ColumnHandler[] m_columns = new ColumnHandler[CoreGameplay.Instance.LevelDataProvider.Columns];
        /// <summary>
        /// The first shark can come on the first frame after this state is created.
        /// </summary>
        private float m_nextSpawn = CoreGameplay.Instance.CustomTime.Logic.Time;
		
		public SharkSpawn()
		{
			for(int i = 0; i < m_columns.Length; i++)
			{
				m_columns[i] = new ColumnHandler(i);
			}
		}
		
		public override void Update (SharkSplashTime handler)
		{
			base.Update (handler);
            if (m_nextSpawn < CoreGameplay.Instance.CustomTime.Logic.Time && IsSharkAbleToSawn())
			{
				// Once the target is reached, the win waits until every column has finished its
				// effect and settled.
				if(!AreThereMoreSharks(handler))
				{
					foreach(ColumnHandler column in m_columns)
					{
						if(!column.CanSharkSpawn())
						{
							return;
						}
					}
					CoreGameplay.Instance.Logic.Events.NotifyWinEvent(ScoreHandler.Instance.Score);
					return;
				}
				#region shark spawn
				List<ColumnHandler> columnsCanSpawn = new List<ColumnHandler>();
				foreach(ColumnHandler column in m_columns)
				{
					if(column.CanSharkSpawn())
					{
						columnsCanSpawn.Add(column);
					}
				}
				handler.CurrentNumberOfSplashes++;
				// Random.Range with int bounds excludes the upper one, so any ready column can be
				// picked.
				columnsCanSpawn[Random.Range(0, columnsCanSpawn.Count)].SpawnShark(handler);
				
				
				// Adds to the previous spawn time rather than to now, keeping a fixed rhythm; a
				// late frame lets the next spawn come sooner.
				m_nextSpawn += CoreGameplay.Instance.ItemBalancing.SplashTimeSplashDelay;

                handler.HPReached += CoreGameplay.Instance.ItemBalancing.SplashTimeHPPerSplash;
                // For example a target of 100 with 30 per splash gives 30, 60, 90, then 120 capped
                // to 100 after four sharks.
                if (handler.HPToReach < handler.HPReached)
                {
                    handler.HPReached = handler.HPToReach;
                }
				#endregion
			}
		}
		
		private bool AreThereMoreSharks(SharkSplashTime handler)
		{
			return handler.HPToReach > handler.HPReached;
		}
		
		private bool IsSharkAbleToSawn()
		{
			foreach(ColumnHandler column in m_columns)
			{
				if(column.CanSharkSpawn())
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion
}
