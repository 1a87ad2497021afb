/*
 * Serializable containers for level balancing values, used as
 * GameBalancingDataObject.levelBalancing; the dictionaries start out empty.
 */
using System.Collections.Generic;

namespace HeroPuzzle.LevelBalancing
{
    [System.Serializable]
    public class SpecialBonusItem
    {
        public int SoftCurrency;
    }

    [System.Serializable]
    public class LevelBalancing
    {
        public float LossMultiplier;
        public LevelBonus LevelBonus = new LevelBonus();

        public int MaxLevel;

        public Dictionary<int, int> ComboBonus = new Dictionary<int, int>();
        public Dictionary<int, SpecialBonusItem> SpecialBonus = new Dictionary<int, SpecialBonusItem>();
        /// <summary>
        /// Maps a level to the value GameBalancing.GetUnlockRequirement returns for it; a level
        /// with no entry gives 0 there.
        /// </summary>
        public Dictionary<int, int> Unlocks = new Dictionary<int, int>();
    }

    [System.Serializable]
    public class LevelBonus
    {
        public int playedDiv;
        public int gain;
        public int min;
        public int gainLevelDiv;
    }

    public class UserLevelData
    {
        public LevelBalancing levelBalancing = new LevelBalancing();
        public List<int> timesWonPerLevel = new List<int>();
    }
}
