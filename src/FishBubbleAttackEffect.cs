/*
 * Start builds a DelayedAction on the logic clock and subscribes AttackStart to the visual flush
 * event. Each qualifying flushed block starts a TransferAction, which spawns a fish from the "FX"
 * pool at the block's position. Update drives the DelayedAction each frame. Each action moves its
 * fish along Curve from its source to PositionDst, then despawns it when finished.
 */
using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Each visually flushed block sends a fish from its place to the enemy; the flight lasts the
/// attack damage delay on the logic clock, so the fish lands when the damage strikes.
/// </summary>
public class FishBubbleAttackEffect : MonoBehaviour
{
	public GameObject FishPrefab;
	public GameObject PositionDst;
	public AnimationCurve Curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	private SpawnPool m_pool;

	public DelayedAction DelayHandler { get; private set; }

	public class TransferAction : DelayedAction.Action
	{
		private readonly FishBubbleAttackEffect m_effect;
		private readonly Vector3 m_source;

		public TransferAction(FishBubbleAttackEffect effect, Vector3 source)
		{
			m_effect = effect;
			m_source = source;
		}

		public Transform Transform { get; private set; }

		public event Action OnPreDespawn;

		public override void Start()
		{
			base.Start();
			Transform = m_effect.m_pool.Spawn(m_effect.FishPrefab.transform);
			Transform.parent = CoreGameplay.Instance.Anchor.transform;
			// Keeps the prefab's z, so only x and y come from the block.
			Transform.position = new Vector3(m_source.x, m_source.y, Transform.position.z);
		}

		public override void Update()
		{
			base.Update();
			// This is the fraction of the flight on the logic clock: with StartTime 2, Duration
			// 0.5 and time 2.25, f is 0.5.
			float f = (CoreGameplay.Instance.CustomTime.Logic.Time - StartTime) / Duration;
			// The destination is read every frame, so the fish follows a moving target.
			Vector3 dst = m_effect.PositionDst.transform.position;
			float x = (dst.x - m_source.x) * m_effect.Curve.Evaluate(f) + m_source.x;
			float y = (dst.y - m_source.y) * m_effect.Curve.Evaluate(f) + m_source.y;
			Transform.position = new Vector3(x, y, Transform.position.z);
		}

		public override void Finished()
		{
			base.Finished();
			// OnPreDespawn fires before the fish goes back to the pool, while its Transform is
			// still in place.
			if (OnPreDespawn != null)
				OnPreDespawn();
			Transform.parent = m_effect.m_pool.transform;
			m_effect.m_pool.Despawn(Transform);
		}
	}

	private void Start()
	{
		m_pool = PoolManager.Pools["FX"];
		DelayHandler = new DelayedAction(CoreGameplay.Instance.EnemyDataProvider.AttackDamageDelay);
		DelayHandler.CustomTime = CoreGameplay.Instance.CustomTime.Logic;
		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += AttackStart;
	}

	private void AttackStart(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		if (block == null || !CombatHandler.Instance.ShouldMakeAttackFeedback(block, source, indexOfSelection, sizeOfSelection, true))
			return;
		DelayHandler.Start(new TransferAction(this, block.transform.position));
	}

	private void Update()
	{
		DelayHandler.Update();
	}
}
