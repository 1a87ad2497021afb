/*
 * Spawns a block in place by hiding its visual and then, after a start delay plus a random jitter,
 * showing it and playing an AnimationClip. Start sets the delay, with no start delay during splash
 * time, skips all of this for blocks spawned in place, and makes sure the visual has an Animation
 * component that holds the clip. FixedUpdate waits out the delay on the logic clock, shows the
 * visual, plays the clip and the spawn sound once, and then marks the block finished.
 */
using UnityEngine;

public class BlockSpawnsAtPositionEffect : AbstractBlockSpawnEffect 
{
	public float RandomDelay = 0.3f;
	public float StartDelay = 0.5f;

	public AnimationClip AnimationClip;

	private Block m_block;
	private float m_fSpawnTime;
	private float m_delay;

	private bool m_spawning;

	private Animation m_animation;


	public override float GetCurrentVelocity()
	{
		return 0;
	}

	void Start()
	{
		Finished = false;

		m_block = gameObject.GetComponent<Block>();
		m_fSpawnTime = CoreGameplay.Instance.CustomTime.Logic.Time;

		if (GameStateHandler.Instance.SplashTime.Running)
			StartDelay = 0;

		
		m_delay = StartDelay + Random.Range(0, RandomDelay);

		if (m_block.SpawnedInPlace)
		{
			Finished = true;
			m_block.NewlySpawned = false;
			return;
		}

		m_block.BlockVisual.DetachFromParent();
		
		if (m_block.BlockVisual.Current != null)
		{
			m_block.BlockVisual.CurrentTransform.localScale = new Vector3(1,1,1);
			m_block.BlockVisual.Current.SetActive(false);

			m_animation = m_block.BlockVisual.Current.GetComponent<Animation>();
			if (m_animation == null)
				m_animation = m_block.BlockVisual.Current.AddComponent<Animation>();

			if (m_animation.GetClip(AnimationClip.name) == null)
				m_animation.AddClip(AnimationClip, AnimationClip.name);
		}
	}

	void FixedUpdate()
	{
		if (Finished)
			return;

		if (m_block.BlockVisual.Current == null)
			return;

		// The wait uses the gameplay logic clock rather than Unity's time.
		if (CoreGameplay.Instance.CustomTime.Logic.Time < m_fSpawnTime + m_delay)
			return;

		if(!m_spawning)
		{
			if(BlockSFXHandler.Instance != null)
			{
				BlockSFXHandler.Instance.OnSpawnedBlock(m_block);
			}
			m_block.BlockVisual.Current.SetActive(true);
			m_animation.Play(AnimationClip.name);
		}
		m_spawning = true;

		if (m_animation.isPlaying)
		{
			Finished = true;
			m_block.NewlySpawned = false;
		}
	}
}
