/*
 * Tournament rewards keyed by finishing position, with a consolation entry for positions that have
 * no specific reward.
 */
using System.Collections.Generic;
using System;
using Priberen.MobileFramework;

[Serializable]
public class TournamentReward
{
    public int HardCurrency;
    public int SoftCurrency;
}

[Serializable]
public class TournamentRewardsResponse : PMFNetResponseData
{
    const string CONSOLATION_REWARD_KEY = "Consolation";
    public Dictionary<string, TournamentReward> rewards;

    /// <summary>
    /// Position 3 is looked up as "3". A missing position falls back to the "Consolation" entry,
    /// and the indexer throws KeyNotFoundException if that entry is missing too.
    /// </summary>
    public TournamentReward GetRewardForPosition(int pos)
    {
        string posString = pos.ToString();
        if (rewards.ContainsKey(posString))
        {
            return rewards[posString];
        }
        return rewards[CONSOLATION_REWARD_KEY];
    }
}
