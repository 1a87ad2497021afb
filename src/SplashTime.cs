/*
 * Runs a splash sequence that first breaks existing SingleTab blocks and then, in rounds, damages
 * the avatar and fires missiles that create new special blocks. Grid-resort and block-settled
 * events drive it by calling startNextSplash and splash, and the DelayedAction spaces out missile
 * landings. A round can only begin when the grid has settled and the queue is empty. Once the
 * avatar's hit points reach 0, the win event fires the next time the grid has fully settled.
 */
using UnityEngine;

using System.Collections.Generic;

using P31.ObjectBasedStates;
using P31.MeteorRush.Data.Level;

public class SplashTime
{
    #region vars
	/// <summary>
	/// False while the SingleTab blocks from before the first round are broken one at a time; true
	/// from the first round on, after which queued blocks break all at once.
	/// </summary>
	private bool m_bOldComboblocksAway;

	/// <summary>
	/// Set while a round's delayed actions are pending, so a second round cannot start until
	/// SplashStarter finishes.
	/// </summary>
	private bool m_bSplashing;

	private bool m_bFinishGame;

	private DelayedAction m_delayHandler;

	private SplashState m_state;

	/// <summary>
	/// Queue of SingleTab blocks waiting to be dismantled, consumed from the front.
	/// </summary>
	private LinkedList<Block> m_listToSplash = new LinkedList<Block>();
    #endregion

    #region properties
    public bool Running
	{
		get;
		private set;
	}
    #endregion

    #region methods
		public void BeginSplashes()
	{
		if (Running || CoreGameplay.Instance.Logic.Events.GameFinished)
		{
			return;
		}

		Running = true;

		// The event handlers are added only here, and the Running check above keeps them from
		// being added twice.
		CoreGameplay.Instance.Logic.Events.GridResortedEvent += GridResortedEvent;
		CoreGameplay.Instance.Grid.Events.BlockReachedPositionEvent += BlockReachedPositionEvent;
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;

		
		SplashState previousState = m_state;
		SplashState queueState = new QueueSplashState(this);
		// Constructing QueueSplashState can itself replace m_state when nothing is selected; this
		// check keeps that replacement instead of overwriting it with the queue state.
		if (m_state == previousState)
		{
			m_state = queueState;
		}
	}
	
	private void SelectionFlushEvent(List<Block> selection)
	{
		if(m_state != null)
		{
			m_state.SelectionFlush(this);
		}
	}

	private void updateListToSplash()
	{
		List<Block> splashBlocks = getAllSplashBlocksOnBoard();

		GameUtils.ShuffleList(splashBlocks);

		foreach (Block splashBlock in splashBlocks)
		{
			m_listToSplash.AddLast(splashBlock);
		}
	}

    public void Update()
    {
        if (!Running)
        {
            return;
        }
		
		// The delay handler only exists after UseComboBlocksAtBeginState has run.
		if(m_delayHandler != null)
		{
			m_delayHandler.Update();
		}
    }

	private void BlockReachedPositionEvent(GridElementContainer container)
	{
		startNextSplash();
		splash();
		
		// The win is sent only after a round has left the avatar at 0 hit points and every block
		// is in place.
		if(CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false) && m_bFinishGame)
		{
			CoreGameplay.Instance.Logic.Events.NotifyWinEvent(ScoreHandler.Instance.Score);
		}
	}

	private void GridResortedEvent()
	{
		if (!Running)
		{
		    return;
		}
		
		startNextSplash();
		splash();
	}
	
	private void splash()
	{		
		if(!m_bOldComboblocksAway)
		{
			// In the first phase only one block is broken per call, so the next one waits for the
			// following settle or resort event.
			if (m_listToSplash.Count > 0 && CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false))
			{
                Block block = m_listToSplash.First.Value;
				m_listToSplash.RemoveFirst();
				CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(block, null, 0, -1, 0f, null, false);
			}
		}
		else if (CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false))
		{
			for(LinkedListNode<Block> node = m_listToSplash.First; node != null; node = node.Next)
			{
				CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(node.Value, null, 0, -1, 0f, null, false);
			}
			m_listToSplash.Clear();
		}
	}
	
	private void startNextSplash()
	{
		if(m_delayHandler == null)
		{
			return;
		}

        // Rounds stop once the avatar is out of hit points.
        if (CombatHandler.Instance.Avatar.HitPoints <= 0)
        {
            return;
        }

        if (!m_bSplashing && CoreGameplay.Instance.Grid.GridFinder.AreAllBlocksOnTheirPosition(false) && m_listToSplash.Count == 0)
		{
			m_bOldComboblocksAway = true;
			m_bSplashing = true;

            // Each missile deals SplashTimeHPPerSplash damage up front and schedules a
            // SplashAction on a random container; the loop stops early if the avatar dies
            // mid-round.
            for (int i = 0; i < CoreGameplay.Instance.ItemBalancing.SplashTimeNumberOfSplashesAtOnce; i++)
            {
                if (CombatHandler.Instance.Avatar.HitPoints <= 0)
                {
                    break;
                }

				CombatHandler.Instance.Avatar.ReceiveDamage(CoreGameplay.Instance.ItemBalancing.SplashTimeHPPerSplash, CombatHandler.DamageType.DefaultDamage);
				GridElementContainer container = CoreGameplay.Instance.Grid.GridFinder.GetRandomContainer();

				GameStateHandler.Instance.Events.NotifySplashTimeMissleLaunch(container);
				
				SplashAction action = new SplashAction();
                action.Destination = container;
                m_delayHandler.Start(action);
            }
            // Scheduled after the round's missiles so that the round is closed out by it.
            SplashStarter error = new SplashStarter();
            error.Handler = this;
            m_delayHandler.Start(error);
		}
	}

	private List<Block> getAllSplashBlocksOnBoard()
	{
		List<Block> splashBlocks = new List<Block>();

		for (int i = 0; i < CoreGameplay.Instance.LevelDataProvider.Columns; i++)
		{
		    for (int j = 0; j < CoreGameplay.Instance.LevelDataProvider.Rows; j++)
		    {
                Block block = CoreGameplay.Instance.Grid.GetBlock(i, j);

                if (block != null && block.Behaviour.SingleTab)
                {
                    splashBlocks.Add(block);
                }
		    }
		}

		return splashBlocks;
	}

    #endregion

    #region states
	private class SplashAction : DelayedAction.Action
    {
        public SplashAction()
        {
        }

		public GridElementContainer Destination
		{
			get;
			set;
		}
		
		public override void Start ()
		{
			base.Start ();
		}
		
		public override void Finished ()
		{
			base.Finished ();
			Destination.CreateBlock();
			// Random.Range with int bounds gives 0, 1 or 2, so each of the three behaviours is
			// equally likely.
			int random = Random.Range(0, 3);
			if(random == 0)
			{
				Behaviours.Apply(Destination, Behaviours.BehaviourType.Deathstar);
			}
			if(random == 1)
			{
				Behaviours.Apply(Destination, Behaviours.BehaviourType.Darts);
			}
			if(random == 2)
			{
				Behaviours.Apply(Destination, Behaviours.BehaviourType.Cleaner);
			}
        }
    }
	
	private class SplashStarter : DelayedAction.Action
	{
		public SplashStarter()
		{
		}
		
		public SplashTime Handler
		{
			get;
			set;
		}
		
		public override void Finished()
		{
			base.Finished();
			// Queues the SingleTab blocks on the board, breaks them if the grid is settled, and
			// clears m_bSplashing so the next round can start.
			Handler.updateListToSplash();
			Handler.splash();
			Handler.m_bSplashing = false;
			
			if(CombatHandler.Instance.Avatar.HitPoints <= 0)
			{
				Handler.m_bFinishGame = true;
			}
		}
	}

    private class SplashState
    {
        public SplashState()
        {
        }

        public virtual void SelectionFlush(SplashTime handler)
        {
        }
    }
	
	private class QueueSplashState : SplashState
	{
        public QueueSplashState(SplashTime handler)
		{
            // If nothing is selected at construction, the state moves on at once; otherwise it
            // waits for the current selection to flush.
            if (CoreGameplay.Instance.Logic.BlockSelection.Count == 0)
            {
                handler.m_state = new UseComboBlocksAtBeginState(handler);
            }
		}	

        public override void SelectionFlush(SplashTime handler)
        {
            base.SelectionFlush(handler);
            handler.m_state = new UseComboBlocksAtBeginState(handler);
        }
	}
	
	private class UseComboBlocksAtBeginState : SplashState
	{
        public UseComboBlocksAtBeginState(SplashTime handler)
        {
            GameStateHandler.Instance.Events.NotifySplashTimeStarted();

            // The delay handler is created here, so startNextSplash does nothing before this state
            // has been entered.
            handler.m_delayHandler = new DelayedAction(CoreGameplay.Instance.ItemBalancing.SplashTimeSplashDelay);

            handler.updateListToSplash();
            handler.startNextSplash();
            handler.splash();

            // Selection is locked only after the first dismantle has been started.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
        }
	}

    #endregion
}
