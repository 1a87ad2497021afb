/*
 * Pulls a cleaner's target blocks into the cleaner with a spiralling suck animation, then
 * dismantles them. HandleEffect wraps each block in a BlockMomentum, locks selection and grid
 * resorting when the first batch starts, and spawns a plug effect from the FX pool. FixedUpdate
 * steps every momentum; one that finishes dismantles its block and queues itself, and the queue is
 * applied at the start of the next step so the list is not changed while it is being iterated.
 * When the list empties, the locks are released, the special attack is finished and the grid
 * resorts.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class CleanerBubbleEffect : MonoBehaviour 
{
	public GameObject CleanerPlug;

	private SpawnPool m_pool;

	public AnimationCurve RotationalSpeed = AnimationCurve.Linear(0, 1f, 3, 0f);
	public float RotaionalSpeedMultiplier = 1;
	public AnimationCurve SuckSpeed = AnimationCurve.Linear(0, 0.01f, 1f, 0.001f);
	public float SuckSpeedMultiplier = 1;

	public AnimationCurve ScaleFromDistance = AnimationCurve.Linear(0, 0.0f, 1f, 1f);

	public float RotationMomentum = 0.1f;
	public float SuckMomentum = 0.0001f;
	public float ScaleMomentum = 0.01f;

	public float PlugSuckDuration = 0.47f;

	private List<BlockMomentum> m_list = new List<BlockMomentum>();
	private List<BlockMomentum> m_listToRemove = new List<BlockMomentum>();

	private class BlockMomentum
	{
		private GameObject m_visual;
		private Transform m_transform;
		private Block m_block;
		private Block m_cleaner;

		private Vector3 m_origin;

		private float m_fSuckMomentum;
		private float m_fRotationMomentum;
		private float m_fScaleMomentum = 1;

		private float m_fTimeSpent;
		private float m_prematureBurst;

		public BlockMomentum(Block block, Block cleaner)
		{
			m_cleaner = cleaner;
			m_block = block;

			m_visual = block.BlockVisual.Current;
			m_transform = m_visual.transform;

			m_block.BlockVisual.DetachFromParent();

			m_transform.position = new Vector3(m_block.Container.VisualX, m_block.Container.VisualY, m_transform.position.z);
			m_origin = cleaner.transform.position;
			// This random extra radius of 0 to 0.3 lets blocks finish at different distances from
			// the centre.
			m_prematureBurst = UnityEngine.Random.Range(0, 0.3f);
		}

		public void FixedUpdate(CleanerBubbleEffect handler)
		{
			if (Time.timeScale > 1) //!this aborts when entering the "effects" state!
			{
				finished(handler);
				return;
			}

			var distance = Vector2.Distance(m_transform.position, m_origin);
			// A block ends within 0.05 plus its random radius of the cleaner, or once more than 5
			// seconds of fixed steps have passed.
			if (distance <= 0.05f + m_prematureBurst || m_fTimeSpent > 5)
			{
				finished(handler);
				return;
			}

			var dir = new Vector2(m_origin.x - m_transform.position.x, m_origin.y - m_transform.position.y);
			dir.Normalize();

			//updates suck velocity from distance
			var suckVelocity = handler.SuckSpeed.Evaluate(distance) * handler.SuckSpeedMultiplier;
			// Each momentum chases its curve target by a fixed step per FixedUpdate. For example,
			// with SuckMomentum 0.0001, reaching a suck speed of 0.01 from 0 takes 100 steps.
			if (suckVelocity > m_fSuckMomentum)
				m_fSuckMomentum += handler.SuckMomentum;
			if (suckVelocity < m_fSuckMomentum)
				m_fSuckMomentum -= handler.SuckMomentum;

			dir = new Vector2(dir.x * m_fSuckMomentum, dir.y * m_fSuckMomentum);

			//updates block position
			m_transform.position = new Vector3(m_transform.position.x + dir.x,
			                                   m_transform.position.y + dir.y,
			                                   m_transform.position.z);


			//update rotational speed
			var rotationalSpeed = handler.RotationalSpeed.Evaluate(distance) * handler.RotaionalSpeedMultiplier;
			if (rotationalSpeed > m_fRotationMomentum)
				m_fRotationMomentum += handler.RotationMomentum;
			if (rotationalSpeed < m_fRotationMomentum)
				m_fRotationMomentum -= handler.RotationMomentum;
			
			// Rotating about the cleaner's position makes the approaching block orbit it, which
			// gives the spiral; the angle is in degrees per step.
			m_transform.RotateAround(m_origin, new Vector3(0,0, 1), m_fRotationMomentum);

			//update block scale
			var scale = handler.ScaleFromDistance.Evaluate(distance);
			var scaleIncome = CoreGameplay.Instance.m_fBlockScale;
			if (scale > m_fScaleMomentum)
				m_fScaleMomentum += handler.ScaleMomentum;
			if (scale < m_fScaleMomentum)
				m_fScaleMomentum -= handler.ScaleMomentum;
			
			// Scale momentum starts at 1 and is multiplied by the global block scale.
			m_transform.localScale = new Vector3(m_fScaleMomentum * scaleIncome, m_fScaleMomentum * scaleIncome, m_fScaleMomentum * scaleIncome);
			
			
			m_fTimeSpent += Time.fixedDeltaTime;
		}

		void finished(CleanerBubbleEffect handler)
		{
			// The block is dismantled only here, after its animation, with the cleaner's behaviour
			// as the source.
			CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(m_block, m_cleaner.Behaviour, 2, -1);

			handler.RemoveMomentum(this);
		}
	}

	// Use this for initialization
	void Start () 
	{
		m_pool = PoolManager.Pools["FX"];
	}

	public void HandleEffect(List<Block> blocksToDismantle, Block cleaner)
	{
		if (blocksToDismantle.Count == 0)
			return;

		// Locks are taken only when no animation is running, which pairs with the single release
		// when the list empties.
		if (m_list.Count == 0)
		{
			CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
			CoreGameplay.Instance.Grid.ResortBlocker.LockResort();
		}

		foreach (var bl in blocksToDismantle)
		{
			m_list.Add(new BlockMomentum(bl, cleaner));
		}

		if (m_pool != null)
		{
			var plugInstance = m_pool.Spawn(CleanerPlug.transform, CoreGameplay.Instance.Anchor.transform);
			plugInstance.position = cleaner.transform.position;
			var animation = plugInstance.GetComponentInChildren<Animation>();
			animation.Stop();
			animation.Play("PlugActivateAnimation");

			// The plug is returned to the pool after PlugSuckDuration seconds, however long the
			// blocks take.
			m_pool.Despawn(plugInstance, PlugSuckDuration, m_pool.transform);
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if (m_listToRemove.Count > 0)
		{
			foreach (var bl in m_listToRemove)
			{
				m_list.Remove(bl);
			}

			m_listToRemove.Clear();

			if (m_list.Count == 0)
			{
				CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
				CoreGameplay.Instance.Grid.ResortBlocker.FreeResort(0f);

				// Do this one as last
				CoreGameplay.Instance.Logic.Dismantler.FinishSpecialBlockAttack();
				CoreGameplay.Instance.Grid.ResortBlocks();
			}
		}

		foreach (var mom in m_list)
		{
			mom.FixedUpdate(this);
		}
	}

	void RemoveMomentum(BlockMomentum momentum)
	{
		m_listToRemove.Add(momentum);
	}
}
