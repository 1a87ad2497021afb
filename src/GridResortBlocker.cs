/*
 * Holds grid resorting and block selection off while effects run. LockResort sets both flags, and
 * FreeResort clears them at once or queues an absolute release time. Update must be called each
 * frame to apply the release times that are due.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridResortBlocker
{
    private List<float> m_releaseTimes = new List<float>();

    public GridResortBlocker()
    {
    }

    public void Start()
    {
    }

    public void LockResort()
    {
        CoreGameplay.Instance.Grid.ResortLock = true;
        CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
    }

    void FreeResortNow()
    {
        CoreGameplay.Instance.Grid.ResortLock = false;
        CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
    }

    public void FreeResort(float time = 0)
    {
        if (time == 0)
            FreeResortNow();
        else
        {
            m_releaseTimes.Add(Time.time + time);
            m_releaseTimes.Sort();
        }
    }

    public void Update()
    {
        // The locks are plain flags, so the earliest due release clears them even while later
        // releases are still queued.
        while (m_releaseTimes.Count > 0 && m_releaseTimes[0] < Time.time)
        {
            m_releaseTimes.RemoveAt(0);
            FreeResortNow();
        }
    }
}
