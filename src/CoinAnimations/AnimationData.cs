using System;
using UnityEngine;

namespace CoinAnimations
{
    /// <summary>
    /// Which coin animation the debrief plays.
    /// </summary>
    public enum Type
    {
        Reward,
        ConsolationPrize
    }

    /// <summary>
    /// Where coins start (the reward icon), the label that counts down, and the emission settings.
    /// </summary>
    [Serializable]
    public struct AnimationData
    {
        public GameObject rewardIcon;
        public UILabel rewardLabel;
        public float coinRate;
        public float waitTimeToStart;
    }
}
