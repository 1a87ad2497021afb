/*
 * Sends a shark up a column from below the start cell, dismantling the given blocks as it passes
 * them. HandleEffect locks selection and resorting and hands a Shark action to a DelayedAction,
 * which Start builds from the row count plus the spawn offset plus 5, times the dismantling time.
 * On each Update the shark rises one cell distance per DeathStarDismantlingTime. Finished destroys
 * the shark, notifies the Deathstar, finishes the attack and releases the locks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DeathstarSharkEffect : MonoBehaviour 
{
	public class Shark : DelayedAction.Action
	{
		public GridElementContainer StartEl { get; set; }
		public GridElementContainer NextEl { get; set; }
		public List<Block> ToDestroy { get; set; }
		public Deathstar Source { get; set; }

		private float m_fDistance;

		private GameObject m_shark;
		private GameObject m_prefab;

		private float m_anchor;

		public override void Start ()
		{
			base.Start ();

			// The gap between the two cells sets the step size; the shark starts SharkSpawnBelow
			// steps under the start cell.
			m_fDistance = NextEl.VisualY - StartEl.VisualY;

			m_prefab = CoreGameplay.Instance.VisualEffectProvider.Shark;
			m_shark = (GameObject)GameObject.Instantiate(m_prefab);

			m_shark.transform.parent = CoreGameplay.Instance.Anchor.transform;

			m_anchor = StartEl.VisualY - m_fDistance * CoreGameplay.Instance.VisualEffectProvider.SharkSpawnBelow;
			m_shark.transform.position = new Vector3(StartEl.VisualX, m_anchor, m_prefab.transform.position.z);
		}

		public override void Update ()
		{
			base.Update ();

			var elapsed = Time.time - StartTime;
			// Position rises linearly, one cell distance every DeathStarDismantlingTime seconds:
			// with a time of 0.2 and a distance of 1, after 0.4 s the shark is 2 above its anchor.
			var position = m_anchor + ((1 / CoreGameplay.Instance.VisualEffectProvider.DeathStarDismantlingTime) * elapsed * m_fDistance);
			
			m_shark.transform.position = new Vector3(StartEl.VisualX, position, m_prefab.transform.position.z);

			// At most one block is dismantled per frame; the break also stops the loop after
			// RemoveAt has shifted the indices.
			for (int i = 0; i < ToDestroy.Count; i++)
			{
				var block = ToDestroy[i];
				if (block.BlockPositioner.VisualY < position) 
				{
					CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(block, Source, 2, -1);
					ToDestroy.RemoveAt(i);
					break;
				}
			}
		}

		public override void Finished ()
		{
			base.Finished ();
			
			GameObject.Destroy(m_shark);
			
			this.Source.NotifyEffectEnded();
			
			CoreGameplay.Instance.Logic.Dismantler.FinishSpecialBlockAttack();
			CoreGameplay.Instance.Grid.ResortBlocker.FreeResort(0f);
			CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
			
			CoreGameplay.Instance.Grid.ResortBlocks();
		}
	}

	private DelayedAction m_delayedHandler;
	
	void Start () 
	{
		m_delayedHandler = new DelayedAction((CoreGameplay.Instance.LevelDataProvider.Rows + CoreGameplay.Instance.VisualEffectProvider.SharkSpawnBelow + 5) * CoreGameplay.Instance.VisualEffectProvider.DeathStarDismantlingTime);
	}

	void Update () 
	{
		m_delayedHandler.Update();
	}

	public void HandleEffect (GridElementContainer start, GridElementContainer next, List<Block> blocks, Deathstar behaviour)
	{
		CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
		CoreGameplay.Instance.Grid.ResortBlocker.LockResort();

		var action = new Shark();
		action.StartEl = start;
		action.NextEl = next;
		action.ToDestroy = blocks;
		action.Source = behaviour;

		m_delayedHandler.Start(action);
	}
}
