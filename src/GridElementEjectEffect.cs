/*
 * Throws destroyed grid elements off the board. When a removal event reports an element marked as
 * destroyed, it delays that element's destruction by DestroyTime, nudges it forward and queues it
 * with a random velocity and spin. Each fixed step applies gravity, then moves and rotates every
 * queued element. Entries are dropped from the front while the front one is older than
 * DestroyTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridElementEjectEffect : MonoBehaviour
{
    public float Gravity;
    public float EjectForce;
    public float EjectRotationMin;
    public float EjectRotationMax;
    public float DestroyTime = 5.0f;

    private LinkedList<ElementEject> m_listEjects = new LinkedList<ElementEject>();

    private void Start()
    {
        CoreGameplay.Instance.Grid.Events.GridElementRemovedEvent += GridElementRemovedEvent;
    }

    private void GridElementRemovedEvent(GridElement element)
    {
        if (!element.IsDestroyed)
        {
            return;
        }
        // DestroyGridElement passes this value to Destroy only after the removal event, so the
        // object survives for the whole flight.
        element.DestroyTime = DestroyTime;
        Vector3 pos = element.gameObject.transform.position;
        element.gameObject.transform.position = new Vector3(pos.x, pos.y, pos.z - 0.1f);

        ElementEject eject = new ElementEject();
        eject.Effect = this;
        eject.EjectTime = Time.fixedTime;
        eject.Element = element;
        // Horizontal speed stays within ±10% of EjectForce; vertical speed lies between
        // -EjectForce and 0, and because the position subtracts it, the element first rises.
        eject.Velocity = new Vector2(Random.Range(-EjectForce * 0.1f, EjectForce * 0.1f), Random.Range(0, -EjectForce));
        eject.Rotation = Random.Range(EjectRotationMin, EjectRotationMax);
        m_listEjects.AddFirst(eject);
    }

    private void FixedUpdate()
    {
        foreach (ElementEject eject in m_listEjects)
        {
            eject.FixedUpdate();
        }

        while (m_listEjects.Count > 0 && m_listEjects.First.Value.EjectTime + DestroyTime < Time.fixedTime)
        {
            m_listEjects.RemoveFirst();
        }
    }

    private class ElementEject
    {
        public GridElementEjectEffect Effect { get; set; }
        public GridElement Element { get; set; }
        public Vector2 Velocity { get; set; }
        public float EjectTime { get; set; }
        public float Rotation { get; set; }

        public void FixedUpdate()
        {
            // A destroyed Unity object compares equal to null, so elements already gone are
            // skipped.
            if (Element == null)
            {
                return;
            }
            
            // With a positive Gravity the upward speed shrinks each step: starting at -0.15 with
            // Gravity 0.01, the element rises 0.14 on the first step, stops after 15 steps and
            // then falls.
            Velocity = new Vector2(Velocity.x, Velocity.y + Effect.Gravity);

            Vector3 pos = Element.gameObject.transform.position;
            Element.gameObject.transform.position = new Vector3(pos.x + Velocity.x, pos.y - Velocity.y, pos.z);

            Element.gameObject.transform.Rotate(0, 0, Rotation);
        }
    }
}
