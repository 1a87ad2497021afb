/*
 * Stores a two-value pause state, registers itself with the core gameplay pause slot in Awake, and
 * notifies OnStateChange listeners only on real changes.
 */
using System;
using UnityEngine;

public class MainGamePauseHandler : MonoBehaviour
{
        
    public enum State
    {
        NoPause,
        Pause
    }

    private State m_state;

    public event Action<State> OnStateChange;

    void Awake()
    {
        CoreGameplay.Instance.Pause.Notify(this);
    }

    public void Set(State state)
    {
        if (state == m_state)
            return;

        m_state = state;

        if (OnStateChange != null)
            OnStateChange(m_state);

    }

    /// <summary>
    /// From NoPause this moves to pauseState; from Pause it always returns to NoPause.
    /// </summary>
    public void TogglePause(State pauseState)
    {
        if (m_state == State.NoPause)
            Set(pauseState);
        else
            Set(State.NoPause);
    }
}
