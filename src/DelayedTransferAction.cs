/*
 * Moves a pooled copy of a prefab from Source to Destination over the action's Duration, as an
 * action queued in DelayedAction. Start spawns the copy under the gameplay anchor at Source. Each
 * Update shapes x and y along their own curves. Finished moves the copy back under the pool and
 * despawns it.
 */
using UnityEngine;
using PathologicalGames;

public class DelayedTransferAction : DelayedAction.Action
{
    private readonly GameObject m_prefab;
    private readonly SpawnPool m_pool;

    private readonly AnimationCurve m_curveX;
    private readonly AnimationCurve m_curveY;

    private Transform m_transform;

    public DelayedTransferAction(Vector3 source, Vector3 destination, GameObject prefab, SpawnPool pool, AnimationCurve curveX, AnimationCurve curveY)
    {
        this.Source = source;
        Destination = destination;
        m_prefab = prefab;
        m_pool = pool;
        m_curveX = curveX;
        m_curveY = curveY;
    }

    public Vector3 Source { get; set; }

    public Vector3 Destination { get; set; }

    public override void Start()
    {
        base.Start();

        m_transform = m_pool.Spawn(m_prefab.transform);
        m_transform.parent = CoreGameplay.Instance.Anchor.transform;
        m_transform.position = Source;
    }

    public override void Update()
    {
        base.Update();

        // Progress runs from 0 at StartTime to 1 at StartTime + Duration. With Duration 0.5 and
        // 0.25 s elapsed, f is 0.5, and each curve maps that to the share of the distance covered.
        var f = (1f / Duration) * (Time.time - StartTime);

        var x = (Destination.x - Source.x) * m_curveX.Evaluate(f) + Source.x;
        var y = (Destination.y - Source.y) * m_curveY.Evaluate(f) + Source.y;
        // z keeps its spawned value, so only x and y animate.
        var z = m_transform.position.z;

        m_transform.position = new Vector3(x,y,z);
    }

    public override void Finished()
    {
        base.Finished();
        m_transform.parent = m_pool.transform;
        m_pool.Despawn(m_transform);
    }
}
