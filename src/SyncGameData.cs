/*
 * Payload for the sync call carrying client time and time zone data. Refresh must run before each
 * send so the values are current.
 */
using System;
using Priberen.MobileFramework;

public class SyncGameData : PMFNetRequestData
{
    public long TimestampUTC;
    public long OffsetUTC;
    public bool IsDaylightSavingTime;
    public string MessageCategory = string.Empty;
	
	public int ClientTime { get; private set; }
    
    public void Refresh()
    {
        RefreshTimeSyncData();
    }

    private void RefreshTimeSyncData()
    {
        ClientTime = PMFHelpers.SystemTimeStamp - 2;   // -2 seconds corrected.
        TimestampUTC = ClientTime;
        // Local UTC offset in seconds, for example 7200 at UTC+2.
        OffsetUTC = (int)DateTimeOffset.Now.Offset.TotalSeconds;
        IsDaylightSavingTime = DateTime.Now.IsDaylightSavingTime();
    }
}
