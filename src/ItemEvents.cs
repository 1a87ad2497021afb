/*
 * Event hub for item notifications. Each Notify method raises its event with the given arguments
 * only when at least one handler is subscribed, so a call with no listeners does nothing. Clear
 * drops every subscriber at once; ItemsHandler calls it when it is destroyed.
 */
using System;
using UnityEngine;

public class ItemEvents : MonoBehaviour
{
    public delegate void ColorKillerMissleLaunchHandler(Block target);

    public delegate void CritBlockHandler(CriticalDamage item);

    public event ColorKillerMissleLaunchHandler ColorKillerMissleLaunchEvent;

    public event CritBlockHandler CritBlockPlacedEvent;

    public event CritBlockHandler CritBlockFlushedEvent;

    /// <summary>
    /// Raised with the current munition first and the maximum second.
    /// </summary>
    public event Action<int, int> OnColorKillerMunitionChange;

    public event Action<int> JokerUsed;

    public event Action<GameItem> OnItemActivate;

    public void NotifyColorKillerMissleLaunch(Block target)
    {
        if (ColorKillerMissleLaunchEvent != null)
        {
            ColorKillerMissleLaunchEvent(target);
        }
    }

    public void NotifyCritBlockPlaced(CriticalDamage item)
    {
        if (CritBlockPlacedEvent != null)
        {
            CritBlockPlacedEvent(item);
        }
    }

    public void NotifyCritBlockFlushed(CriticalDamage item)
    {
        if (CritBlockFlushedEvent != null)
        {
            CritBlockFlushedEvent(item);
        }
    }

    public void NotifyColorKillerMunitionChange(int current, int max)
    {
        if (OnColorKillerMunitionChange != null)
        {
            OnColorKillerMunitionChange(current, max);
        }
    }

    public void NotifyJokerUsed(int usesLeft)
    {
        if (JokerUsed != null)
        {
            JokerUsed(usesLeft);
        }
    }

    public void NotifyItemActivate(GameItem item)
    {
        if (OnItemActivate != null)
        {
            OnItemActivate(item);
        }
    }

    /// <summary>
    /// Removes all handlers of all six events, so subscribers must register again after this call.
    /// </summary>
    public void Clear()
    {
        ColorKillerMissleLaunchEvent = null;
        CritBlockPlacedEvent = null;
        CritBlockFlushedEvent = null;
        OnColorKillerMunitionChange = null;
        JokerUsed = null;
        OnItemActivate = null;
    }
}
