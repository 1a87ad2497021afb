/*
 * Plays a pooled explosion effect at a joker block when a selection reaches it. Joker blocks are
 * treated as special fields and get no standard feedback. The effect is returned to the FX pool
 * once its clip has played.
 */
using PathologicalGames;
using UnityEngine;

public class JokerSelectEffect : ConditionalSelectEffectHandler
{
	public GameObject JokerActivateEffect;
	public string JokerActivateAnimation = "ColorXplosionAnimation";
	private SpawnPool m_fxpool = null;

	public override void Start()
	{
		base.Start();
		m_fxpool = PoolManager.Pools["FX"];
	}

	public override bool CheckField(Block block)
	{
		// The type check is exact, so subclasses of Joker don't count.
		return block.Behaviour.GetType() == typeof(Joker);
	}

	public override bool ShouldShow(Block block, int index)
	{
		return block.Behaviour.GetType() != typeof(Joker);
	}

	public override void NewSelectionEvent(Block block, int sizeOfSelection)
	{
		base.NewSelectionEvent(block, sizeOfSelection);

		if (block.Behaviour.GetType() == typeof(Joker))
		{
			Transform t = m_fxpool.Spawn(JokerActivateEffect.transform, CoreGameplay.Instance.Anchor.transform);
			t.position = block.transform.position;

			Animation anim = t.gameObject.GetComponentInChildren<Animation>();
			AnimationClip c = anim.GetClip(JokerActivateAnimation);
			anim.Play(c.name);

			// The despawn is delayed by the clip's length, so the effect stays until its animation
			// ends.
			m_fxpool.Despawn(t, c.length, m_fxpool.transform);
		}
	}
}
