/*
 * Draws the flying missiles for launch notifications coming through ItemsHandler's events. Each
 * notification adds a Missle that remembers where its target was. FixedUpdate moves every missile
 * along two per-axis curves from this object's position to that point. A missile's body goes back
 * to the FX pool when its flight time ends. Its smoke stays for LingerTime more before the oldest
 * missiles are removed from the front of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorKillerMissles : MonoBehaviour
{
    public GameObject MissleSmoke;
    public GameObject MissleObject;

    /// <summary>
    /// Sorting order given to the particle renderers of each smoke instance's children.
    /// </summary>
    public int RenderOrder = 4;
    public float TextureScale = 1f;
    /// <summary>
    /// Seconds the smoke stays after a missile's flight time has ended.
    /// </summary>
    public float LingerTime = 4f;

    /// <summary>
    /// Maps flight progress from 0 to 1 to the fraction of the way covered on each axis. The linear
    /// default makes a straight path, and different curves bend it.
    /// </summary>
    public AnimationCurve MissleCurveX = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve MissleCurveY = AnimationCurve.Linear(0, 0, 1, 1);

    // class stuff
    private PathologicalGames.SpawnPool m_pool;
    /// <summary>
    /// Filled in launch order, so the oldest missile is always at the front.
    /// </summary>
    private LinkedList<Missle> m_listMissles = new LinkedList<ColorKillerMissles.Missle>();

	// Use this for initialization
	private void Start ()
	{
        // Bodies and smoke are both spawned from and returned to the shared pool named FX.
        m_pool = PathologicalGames.PoolManager.Pools["FX"];
        ItemsHandler.Instance.Events.ColorKillerMissleLaunchEvent += ColorKillerMissleLaunchEvent;
	}

    void ColorKillerMissleLaunchEvent(Block target)
    {
        if (target == null)
            return;
        // A null target creates no missile.
        m_listMissles.AddLast(new Missle(this, target));
    }
	
	private void FixedUpdate ()
	{
        foreach (var missle in m_listMissles)
        {
            missle.Update();
        }

        // With a 1 s flight time and LingerTime 4, a missile is removed 5 s after it was born.
        // Update has already run for it, so its body is gone and Destroy only returns the smoke.
        while (m_listMissles.Count > 0 && (m_listMissles.First.Value.TimeOfBirth + CoreGameplay.Instance.ItemBalancing.ColorKillerMissleFlightTime + LingerTime < Time.time))
        {
            Missle killMissle = m_listMissles.First.Value;
            killMissle.Destroy();
            m_listMissles.RemoveFirst();
        }
	}

    /// <summary>
    /// One missile's state. Its pooled instances are spawned on the first Update, not in the
    /// constructor.
    /// </summary>
    private class Missle
    {
        // class stuff
        private Transform m_gameObject;
        private Transform m_smoke;
        private Vector3 m_destination;
        private Vector3 m_previous;
        private bool m_destroyed;
        private bool m_started;

        ColorKillerMissles handler;

        public Missle(ColorKillerMissles handler, Block target)
        {
            this.handler = handler;
            // The destination is fixed at launch, so any later movement of the target is not
            // followed.
            m_destination = target.transform.position;
            this.TimeOfBirth = Time.time;
        }

        public float TimeOfBirth { get; set; }

        public void Update()
        {
            // The first Update spawns the body and smoke. Both stay inactive until they are
            // positioned at the end of the call, so they never show at their spawn position.
            if (!m_started)
            {
                m_gameObject = handler.m_pool.Spawn(handler.MissleObject.transform, CoreGameplay.Instance.Anchor.transform);
                m_gameObject.gameObject.SetActive(false);

                m_smoke = handler.m_pool.Spawn(handler.MissleSmoke.transform, CoreGameplay.Instance.Anchor.transform);
                m_smoke.gameObject.SetActive(false);

                // hard assume at game object is going to spawn
                m_gameObject.transform.localScale = new Vector3(handler.TextureScale, handler.TextureScale, handler.TextureScale);
                m_smoke.transform.localScale = new Vector3(handler.TextureScale, handler.TextureScale, handler.TextureScale);

                foreach (Transform child in m_smoke.transform)
                {
                    if (child.gameObject.particleSystem != null)
                    {
                        child.gameObject.particleSystem.renderer.sortingOrder = handler.RenderOrder;
                    }
                }

                m_started = true;
            }

            Vector3 destination = m_destination;
            // The start point is read every frame, so moving the handler moves the whole path.
            Vector3 start = handler.gameObject.transform.position;

            // Progress is elapsed time over flight time. For example, 0.4 s into a 0.8 s flight
            // gives 0.5.
            float mixFactor = ((1f / CoreGameplay.Instance.ItemBalancing.ColorKillerMissleFlightTime) * (Time.time - TimeOfBirth));

            if (mixFactor >= 1)
            {
                // Only the body is despawned here. The smoke stays until Destroy, and progress is
                // clamped for this last placement.
                DestroyMissle();
                mixFactor = 1.0f;
            }

            // After the body is despawned, later calls return here and leave the smoke where it
            // was.
            if (m_gameObject == null)
                return;

            float nextX = (destination.x - start.x) * handler.MissleCurveX.Evaluate(mixFactor) + start.x;
            float nextY = (destination.y - start.y) * handler.MissleCurveY.Evaluate(mixFactor) + start.y;
            // Only x and y follow the curves. The body keeps its own depth.
            float nextZ = m_gameObject.position.z;

            m_gameObject.transform.position = new Vector3(nextX, nextY, nextZ);
            m_smoke.position = m_gameObject.position;

            // The heading comes from the step since the last frame. The body looks one step
            // further along it, and the two 90° turns line the sprite up with that heading.
            Vector3 directionVector = new Vector3(nextX - m_previous.x, nextY - m_previous.y);
            m_gameObject.LookAt(new Vector3(nextX + directionVector.x, nextY + directionVector.y, nextZ));
            m_gameObject.Rotate(new Vector3(0, 1, 0), 90);
            
            m_gameObject.Rotate(new Vector3(0, 0, 1), 90);

            m_previous = new Vector3(nextX, nextY, 0);

            if (!m_gameObject.gameObject.activeSelf)
                m_gameObject.gameObject.SetActive(true);
            if (!m_smoke.gameObject.activeSelf)
                m_smoke.gameObject.SetActive(true);
        }

        /// <summary>
        /// Safe to call again: after the first despawn the body is null and nothing happens.
        /// </summary>
        private void DestroyMissle()
        {
            if (m_gameObject == null)
                return;

            handler.m_pool.Despawn(m_gameObject, handler.m_pool.transform);
            m_gameObject = null;
        }

        /// <summary>
        /// The m_destroyed flag keeps the smoke from being despawned twice.
        /// </summary>
        public void Destroy()
        {
            if (m_destroyed)
                return;

            handler.m_pool.Despawn(m_smoke, handler.m_pool.transform);
            m_destroyed = true;
        }
    }
}
