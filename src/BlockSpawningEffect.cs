/*
 * Animates a new block flying out of the bubble spawn source to its grid cell. Start records the
 * spawn time, derives a per-block delay from how far the block sits above row 0, shrinks the
 * detached visual to zero and tells the positioner to ignore offsets. FixedUpdate then moves the
 * visual: Y rises with YVelocity and falls under Gravity, while X and scale follow curves, until Y
 * passes below the block's own position and the effect finishes.
 */
using UnityEngine;

public class BlockSpawningEffect : AbstractBlockSpawnEffect
{
	public float YVelocity;
	public float Gravity;
	public float SpawnDelay;

	public AnimationCurve CurveX = AnimationCurve.Linear(0,0,1,1);
	public float CurveXTime = 0.5f;

	public AnimationCurve CurveScale = AnimationCurve.Linear(0,0,1,1);
	public float CurveScaleTime = 0.5f;


	private float m_delay;

	private Block m_block;
	private Transform m_spawnSource;
	
	private float m_fSpawnTime;
	private float m_velocity;
	private float m_position;

	public override float GetCurrentVelocity()
	{
		return m_velocity;
	}

	void Start()
	{
		Finished = false;

		m_block = gameObject.GetComponent<Block>();
		m_spawnSource = CoreGameplay.Instance.VisualProvider.BubbleSpawnSource.transform;

		m_fSpawnTime = CoreGameplay.Instance.CustomTime.Logic.Time;
		
		m_velocity = this.YVelocity;

		var distance = m_spawnSource.position.y - BlockPositioner.CalculateYPosition(0, 0);
		// distance minus (source Y minus block Y) reduces to block Y minus row-0 Y, so higher
		// blocks wait longer: with SpawnDelay 0.1, a block 2 units above row 0 waits 0.2.
		var myDistance = distance - (m_spawnSource.position.y - m_block.gameObject.transform.position.y);

		m_delay = myDistance * this.SpawnDelay;

		m_position = m_spawnSource.position.y;

		if (m_block.SpawnedInPlace)
		{
			Finished = true;
			m_block.NewlySpawned = false;
			return;
		}

		m_block.BlockVisual.DetachFromParent();

		if (m_block.BlockVisual.Current != null)
			m_block.BlockVisual.CurrentTransform.localScale = new Vector3(0,0,0);
			
		//this will place the block on the spawn position until its fully spawned
		m_block.BlockPositioner.IgnoreOffset = true;
	}
	
	void FixedUpdate()
	{
		if (Finished)
			return;

		if (m_block.BlockVisual.Current == null)
			return;

		var blockTransform = m_block.BlockVisual.CurrentTransform;
		var spawnSource = m_spawnSource;
		
		float timePassed = CoreGameplay.Instance.CustomTime.Logic.Time - m_delay - m_fSpawnTime;
		// Until its delay has passed, the visual is parked at the origin at zero scale, which
		// keeps it hidden.
		if (timePassed < 0)
		{
			blockTransform.position = new Vector3(0,0,0);
			blockTransform.localScale = new Vector3(0,0,0);
			return;
		}

		// Gravity and velocity are applied once per fixed step and are not scaled by time, so both
		// are in units per step.
		m_velocity -= this.Gravity;
		m_position += m_velocity;
		
		float curveXTime = (1 / this.CurveXTime) * timePassed;
		float x = curveXTime >= 1 
			? m_block.Transform.position.x
				: this.CurveX.Evaluate(curveXTime) * (m_block.Transform.position.x - spawnSource.position.x) + spawnSource.position.x;
		
		float curveScaleTime = (1 / this.CurveScaleTime) * timePassed;
		float scale = curveXTime >= 1
			? CoreGameplay.Instance.m_fBlockScale
				: this.CurveScale.Evaluate(curveXTime) * CoreGameplay.Instance.m_fBlockScale;

		float y = m_position;
		float z = m_block.Transform.position.z - 0.05f - curveScaleTime;

		// The frame that ends the effect still places the visual at the computed arc position;
		// after that the positioner takes over again.
		if (y < (m_block.Transform.position.y))
		{
			Finished = true;
			m_block.BlockPositioner.IgnoreOffset = false;
			m_block.NewlySpawned = false;
		}

		blockTransform.position = new Vector3(x, y, z);
		blockTransform.localScale = new Vector3(scale,scale,scale);
	}
}
