/*
 * Combines several contributions into one value. Each contributor registers an Accessor and sets
 * its Value, and Value folds DefaultValue with every live accessor through Adder. The result is
 * cached and recomputed only after a change is reported; ChangedEvent fires on each report.
 * Vector3StackedValue sums vectors starting from zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackedValue<T>
{
    private T m_value;
    private readonly List<Accessor<T>> m_accessors = new List<Accessor<T>>();
    private bool m_changed = true;

    public delegate T ValueAdder(T a, T b);
    public delegate void NotifyHandler();

    public event NotifyHandler ChangedEvent;

    public ValueAdder Adder { get; set; }
    public T DefaultValue { get; set; }

    public T Value
    {
        get
        {
            if (!m_changed)
            {
                return m_value;
            }

            m_value = DefaultValue;

            foreach (var accessor in m_accessors)
            {
                if(accessor == null) { continue; }

                // For Vector3StackedValue, accessors holding (1,0,0) and (0,2,0) give a Value of
                // (1,2,0).
                m_value = Adder(m_value, accessor.Value);
            }

            m_changed = false;

            return m_value;
        }
    }

    public Accessor<T> RegisterValue()
    {
        var accessor = new Accessor<T> {Handler = this};
        // Slots freed by Unregister are reused, so an accessor's ID is always its index in the
        // list.
        var nextID = findFreeID();

        if (nextID == -1)
        {
            this.m_accessors.Add(accessor);
            accessor.ID = this.m_accessors.Count - 1;
        }
        else
        {
            this.m_accessors[nextID] = accessor;
            accessor.ID = nextID;
        }
        
        return accessor;
    }

    public void Unregister(Accessor<T> accessor)
    {
        // The slot becomes null instead of being removed, which keeps the other accessors' IDs
        // valid; Value skips null slots.
        this.m_accessors[accessor.ID] = null;
        NotifyValueChange();
    }

    public void NotifyValueChange()
    {
        m_changed = true;

        if (ChangedEvent != null)
        {
            ChangedEvent();
        }
    }

    private int findFreeID()
    {
        for (int i = 0; i < m_accessors.Count; i++)
        {
            if (m_accessors[i] == null)
            {
                return i;
            }
        }

        return -1;
    }

    public class Accessor<U>
    {
        private U m_value;

        public StackedValue<U> Handler { get; set; }
        public int ID { get; set;}

        public U Value
        {
            get { return m_value; }
            set
            {
                // Setting an equal value is ignored, so no change is reported and the cache stays
                // valid.
                if (m_value.Equals(value))
                {
                    return;
                }

                m_value = value;

                Handler.NotifyValueChange();
            }
        }
    }
}


public class Vector3StackedValue : StackedValue<Vector3>
{
    public Vector3StackedValue()
    {
        DefaultValue = new Vector3(0, 0, 0);
        Adder = VectorAdd;
    }

    private Vector3 VectorAdd(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }
}
