/*
 * Draws a lightning strip from a critically dismantled block to the enemy dummy whenever a flushed
 * block is shown. The strip is a pooled instance placed at the midpoint, stretched to the distance
 * and turned toward the enemy. It plays its named animation and is returned to the pool when the
 * clip ends.
 */
using UnityEngine;

public class CritElementDamageEffectHandler : MonoBehaviour
{
    public GameObject Lightning;
    public GameObject EnemyDummy;
    public float DistanceScale = 0.5f;
    public string AnimationStr = "CriticalDamageChainAnimation";

    private PathologicalGames.SpawnPool m_pool;
    private Transform m_enemy;

	// Use this for initialization
	void Start ()
	{
        m_enemy = EnemyDummy.transform;
        m_pool = PathologicalGames.PoolManager.Pools["FX"];
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
	}

    private void SelectionVisualFlushEvent(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        if (!block.Information.CriticalDismantled)
            return;

        // only show once per match #Desginentscheidung
        if (sizeOfSelection != -1 && !CombatHandler.Instance.ShouldMakeAttackFeedback(block, source, indexOfSelection, sizeOfSelection))
            return;

        // spawn object
        Transform notch = m_pool.Spawn(Lightning.transform);

        // For example, an enemy 3 right and 4 up of the block gives a length of 5. The strip is
        // centered 1.5 and 2 from the block and scaled to 2.5 with DistanceScale 0.5.
        Vector3 vectordiff = new Vector3(m_enemy.position.x - block.BlockPositioner.VisualX,
            m_enemy.position.y - block.BlockPositioner.VisualY, 0);
        float length = Mathf.Sqrt((vectordiff.x * vectordiff.x) + (vectordiff.y * vectordiff.y));

        notch.position = new Vector3(vectordiff.x * 0.5f + block.BlockPositioner.VisualX,
            vectordiff.y * 0.5f + block.BlockPositioner.VisualY, 0);

        notch.localScale = new Vector3(length * DistanceScale, notch.localScale.y, 1);

        notch.LookAt(new Vector3(m_enemy.position.x, m_enemy.position.y, 0));
        // After looking at the enemy, the strip is turned 90° so that its length points along the
        // line.
        notch.Rotate(new Vector3(0, 1, 0), 90);
        

        // hard hard assumption, there is exact 1 Animation!
        Animation anim = notch.gameObject.animation;
        AnimationClip clip = anim.GetClip(AnimationStr);

        notch.animation.Play(AnimationStr);

        // The despawn is delayed by the clip length, so the strip is returned as the animation
        // ends.
        m_pool.Despawn(notch, clip.length);
    }
}
