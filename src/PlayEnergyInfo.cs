/*
 * Play energy state: online it reads the server fields, offline the local GameData, and
 * GetTimeLeft passes the recharge value to the data sync to get the seconds left.
 */
using Priberen.MobileFramework;
using System;

[System.Serializable]
public class PlayEnergyInfo
{
    public int PlayEnergy;
    public int MaxRecharge;
    public int MaxEnergy;
    public int RechargeTimeSeconds;

    public int TimeUntilRecharge = -1;

    public int CurrentEnergy { get { return OnlineRequestSwitch.UseOnlineRequest ? PlayEnergy : GameData.Instance.CurrentPlayEnergy; } }
    public int RechargeTimestamp { get { return OnlineRequestSwitch.UseOnlineRequest ? TimeUntilRecharge : GameData.Instance.RechargeEnergyTimestamp; } }
    public int GetTimeLeft()
    {
        return ClientHandler.Instance.DataSync.GetSecondsLeft(RechargeTimestamp);
    }
}
