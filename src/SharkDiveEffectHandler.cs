/*
 * Moves a shark up a column that has no plate: HandleWithoutPlate starts a Dive on the
 * DelayedAction, and the component's Update drives it. The Dive lifts the shark from below the
 * board to five rows above it, then destroys it and tells the deathstar the effect ended. Start
 * must run before HandleWithoutPlate.
 */
using UnityEngine;

/// <summary>
/// Splash time: a shark dives up one column without a plate (nothing is dismantled); when it has
/// left the board the deathstar is told the effect ended.
/// </summary>
public class SharkDiveEffectHandler : MonoBehaviour
{
	private class Dive : DelayedAction.Action
	{
		public int Column { get; set; }
		public Deathstar Source { get; set; }

		private GameObject m_shark;
		private float m_start;
		private float m_end;

		public override void Start()
		{
			base.Start();
			m_start = BlockPositioner.CalculateYPosition(Column, -CoreGameplay.Instance.VisualEffectProvider.SharkSpawnBelow);
			m_end = BlockPositioner.CalculateYPosition(Column, CoreGameplay.Instance.LevelDataProvider.Rows + 5);
			GameObject prefab = CoreGameplay.Instance.VisualEffectProvider.Shark;
			if (prefab != null)
			{
				m_shark = (GameObject)GameObject.Instantiate(prefab);
				m_shark.transform.parent = CoreGameplay.Instance.Anchor.transform;
			}
			// Places the shark at m_start at once rather than at the prefab's own position.
			Update();
		}

		public override void Update()
		{
			base.Update();
			if (m_shark == null)
				return;
			// Progress from elapsed time over Duration; half the Duration puts the shark midway.
			float f = Mathf.Clamp01((Time.time - StartTime) / Duration);
			m_shark.transform.position = new Vector3(BlockPositioner.CalculateXPosition(Column), Mathf.Lerp(m_start, m_end, f), m_shark.transform.position.z);
		}

		public override void Finished()
		{
			base.Finished();
			if (m_shark != null)
				GameObject.Destroy(m_shark);
			// Runs without a prefab too, so the effect still ends.
			Source.NotifyEffectEnded();
		}
	}

	private DelayedAction m_delayedHandler;

	private void Start()
	{
		// The rows the shark travels times the time per row; with 10 rows and SharkSpawnBelow 2,
		// that is 17 rows.
		m_delayedHandler = new DelayedAction((CoreGameplay.Instance.LevelDataProvider.Rows + CoreGameplay.Instance.VisualEffectProvider.SharkSpawnBelow + 5) * CoreGameplay.Instance.VisualEffectProvider.DeathStarDismantlingTime);
	}

	private void Update()
	{
		m_delayedHandler.Update();
	}

	public void HandleWithoutPlate(Deathstar deathStar, int column)
	{
		m_delayedHandler.Start(new Dive { Column = column, Source = deathStar });
	}
}
