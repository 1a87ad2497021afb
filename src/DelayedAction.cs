/*
 * Runs a queue of actions that each end a fixed delay after they start. Start stamps an action
 * with the current time (CustomTime when set, else Unity's game time) and the delay, runs its
 * Start, then appends it. Update ticks every queued action, then finishes and removes those whose
 * time is up, oldest first.
 */
using System.Collections.Generic;

public class DelayedAction
{
    private readonly float m_fDelay;

    public DelayedAction(float delay)
    {
        m_fDelay = delay;
    }

    private LinkedList<Action> m_listActions = new LinkedList<Action>();

    public LinkedList<Action> CurrentActions
    {
        get { return m_listActions; }
    }

    public MaingameTimeHandler.CustomTime CustomTime
    {
        get; set;
    }

    public void Start(Action action)
    {
        action.StartTime = (CustomTime == null ? UnityEngine.Time.time : CustomTime.Time);
        action.Duration = m_fDelay;
        action.Start();

        m_listActions.AddLast(action);
    }

    public void Update()
    {
        foreach (var action in m_listActions)
        {
            action.Update();
        }

        // Every action gets the same delay and is appended in start order, so only the front needs
        // checking. With a delay of 2, an action started at 10 finishes on the first Update at
        // time 12 or later.
        while (m_listActions.Count > 0 && (m_listActions.First.Value.StartTime + m_fDelay <= (CustomTime == null ? UnityEngine.Time.time : CustomTime.Time)))
        {
            var a = m_listActions.First.Value;
            a.Finished();
            m_listActions.RemoveFirst();
        }
    }

    public class Action
    {
        public float StartTime { get; set; }
        public float Duration { get; set; }

        public virtual void Start() { }

        public virtual void Update() { }

        public virtual void Finished() { }
    }
}
