/*
 * Key strings grouped under Save. Consts are inlined where they are used, so renaming a member is
 * harmless, but editing a value changes the key itself.
 */
namespace HP
{
    public class Save
    {
        public const string UnlockedLevel = "UnlockedLevelID";
        public const string MusicVolume = "VolumeMusic";
        public const string SFXVolume = "VolumeSFX";
        public const string MasterVolume = "VolumeMaster";
        public const string Locale = "CurrentLocale";
        public const string LastLevelRewardClaimed = "RewardedLevel";
    }
}
