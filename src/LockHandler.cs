/*
 * Counts nested lock requests and fires callbacks on the edges: onLock when the count goes from 0
 * up, and onUnlock when it leaves 1 going down. onChange receives the new count after every set.
 * Missing callbacks become empty lambdas, so they are called without null checks.
 */
using System;

public class LockHandler
{
    private int m_lockState;
    private readonly Action m_lockHandler;
    private readonly Action m_unlockHandler;
    private readonly Action<int> m_onChange;    

    public LockHandler(Action onLock = null, Action onUnlock = null, Action<int> onChange = null)
    {
        m_lockHandler = onLock;
        m_unlockHandler = onUnlock;
        m_onChange = onChange;

        if (m_lockHandler == null)
        {
            m_lockHandler = () => {};
        }

        if (m_unlockHandler == null)
        {
            m_unlockHandler = () => { };
        }

        if (m_onChange == null)
        {
            m_onChange = locks => { };
        }
        
    }

    public bool Lock
    {
        get
        {
            return m_lockState > 0;
        }
        set
        {
            if (m_lockState == 1 && (value == false))
            {
                m_unlockHandler();
            }

            if (m_lockState == 0 && (value == true))
            {
                m_lockHandler();    
            }

            // Setting true twice and false once leaves a count of 1, so Lock stays true.
            m_lockState += value ? 1 : -1;

            m_onChange(m_lockState);
        }
    }
}
