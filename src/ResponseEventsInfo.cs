/*
 * Server event id list, compared against another copy to detect changes.
 */
using System;
using Priberen.MobileFramework;
using UnityEngine;

[Serializable]
public class ResponseEventsInfo : PMFNetResponseData
{
    public string[] Events = new string[0];

    /// <summary>
    /// Treats a null array on either side as changed, after logging an error. Otherwise the lists
    /// match only at equal length with equal entries in the same order, so ["a","b"] against
    /// ["b","a"] counts as changed.
    /// </summary>
    public bool HasChanged(ResponseEventsInfo other)
    {
        if (other.Events == null || Events == null)
        {
            Debug.LogError("The field in ResponseEventInfo is null!");
            return true;
        }

        if (Events.Length != other.Events.Length)
        {
            return true;
        }

        for (int i = 0; i < Events.Length; i++)
        {
            if (!Events[i].Equals(other.Events[i]))
            {
                return true;
            }
        }

        return false;
    }
}
