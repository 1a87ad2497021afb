/*
 * Sidekick shop state: owned sidekicks, the shop catalogue, friend sidekicks and the hire and
 * wake-up trades. The PlayerSidekicks and ActiveSidekickType properties read server data when
 * OnlineRequestSwitch.UseOnlineRequest is set, and GameData otherwise. Ownership checks, random
 * picks and unlocking all work through those properties. Ownership and the catalogue together
 * decide which sidekicks may be drawn next, using weighted chances.
 */
using System;
using System.Collections.Generic;
using Priberen.MobileFramework;
using UnityEngine;

[Serializable]
public class RsSidekickShopInfo : PMFNetResponseData
{
    [Serializable]
    public class Sidekick : PMFNetResponseData
    {
        public string SidekickId;
        public int Level;
        public int Cooldown;
        public string Rarity;
        public int Chance;

    }
    
    public string ActiveSidekick;
    public long ActiveFriend;
    public int CooldownTime;

    public Sidekick[] Sidekicks = new Sidekick[0];
    public ShopSidekick[] ShopSidekicks = new ShopSidekick[0];

    /// <summary>
    /// Every ownership query goes through this switch, so offline play sees GameData's list even
    /// when Sidekicks holds other entries.
    /// </summary>
    public Sidekick[] PlayerSidekicks
    {
        get { return OnlineRequestSwitch.UseOnlineRequest ? this.Sidekicks : GameData.Instance.PlayerSidekicks; }
    }

    public string ActiveSidekickType
    {
        get { return OnlineRequestSwitch.UseOnlineRequest ? ActiveSidekick : GameData.Instance.ActiveSidekick; }
    }


    public Dictionary<long, Sidekick> FriendSidekicks = new Dictionary<long, Sidekick>();

    public ResponseTrade HireTrade = new ResponseTrade();
    public ResponseTrade WakeupTrade = new ResponseTrade();

    /// <summary>
    /// Returns a fresh Sidekick with only SidekickId copied from a uniformly chosen owned entry, or
    /// null when nothing is owned. Range's int form excludes its upper bound, so the index stays
    /// within the array.
    /// </summary>
    public Sidekick GetRadomOwnedSidekick() {
        if (PlayerSidekicks == null || PlayerSidekicks.Length == 0) {
            return null;
        }
        Sidekick sk = new Sidekick();
        int num = UnityEngine.Random.Range(0,PlayerSidekicks.Length);
        sk.SidekickId = PlayerSidekicks[num].SidekickId;
        return sk;
    }

    /// <summary>
    /// Builds an array one slot longer from the current owned list, puts sk last, and stores the
    /// result in Sidekicks.
    /// </summary>
    public void UnlockSidekick(Sidekick sk) {
        Sidekick[] tempSidekicks = new Sidekick[PlayerSidekicks.Length + 1];
        PlayerSidekicks.CopyTo(tempSidekicks,0);
        tempSidekicks[PlayerSidekicks.Length] = sk;
        Sidekicks = tempSidekicks;
    }

    /// <summary>
    /// Linear scan that compares ids with ordinal string equality.
    /// </summary>
    public bool IsOwned(string sidekickName) {

        foreach (Sidekick sk in PlayerSidekicks) {
            if (sk.SidekickId == sidekickName) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first catalogue entry with this id, or null.
    /// </summary>
    public ShopSidekick GetShopSidekick(string id)
    {
        foreach (ShopSidekick sk in ShopSidekicks)
        {
            if (sk.SidekickId == id)
            {
                return sk;
            }
        }
        return null;
    }

    /// <summary>
    /// Weighted draw among catalogue sidekicks that are not owned, have UnlockLevel 0, and either
    /// have no prerequisite or an owned one. Example: chances 10 and 30 give a total of 40, and the
    /// draw takes num from 1 to 40. The running sum picks the first entry whose cumulative total
    /// reaches num, following the dictionary's enumeration order.
    /// </summary>
    public string _getRandomQualifiedSidekick()
    {
        int maxNumber = 0;
        Dictionary<string, int> Calc = new Dictionary<string, int>();

        foreach (ShopSidekick sk in ShopSidekicks)
        {
            if (!IsOwned(sk.SidekickId) && sk.UnlockLevel == 0)
            {
                if (String.IsNullOrEmpty(sk.Prerequisite) || IsOwned(sk.Prerequisite))
                {
                    maxNumber += sk.Chance;
                    Calc[sk.SidekickId] = sk.Chance;
                }
            }
        }

        // With no qualifying sidekick the total is 0, so Range(1, 1) yields 1, the loop has
        // nothing to sum, and the method returns null.
        int num = UnityEngine.Random.Range(1, maxNumber + 1);
        maxNumber = 0;

        foreach (var kvp in Calc)
        {
            maxNumber += kvp.Value;
            if (maxNumber >= num)
            {
                return kvp.Key;
            }
        }
        return null;
    }
}
