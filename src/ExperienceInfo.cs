/*
 * Holds experience progress. The serialized fields carry the server's values, and each Current
 * property reads them online or reads the local GameData offline. The derived properties cap the
 * next-level threshold and compute progress within the current level.
 */
using Priberen.MobileFramework;
using UnityEngine;

[System.Serializable]
public class ExperienceInfo
{
    public int Experience;
    public int Level;
    public int ExperienceNextLevel;
    public int ExperienceCurrentLevel;
    
    public int CurrentExperience { get { return OnlineRequestSwitch.UseOnlineRequest ? Experience : GameData.Instance.Experience; } }
    public int ExperienceLevel { get { return OnlineRequestSwitch.UseOnlineRequest ? Level : GameData.Instance.ExperienceLevel; } }
    public int CurrentNextLevelExperience { get { return OnlineRequestSwitch.UseOnlineRequest ? ExperienceNextLevel : GameData.Instance.ExperienceNextLevel; } }
    public int CurrentLevelExperience { get { return OnlineRequestSwitch.UseOnlineRequest ? ExperienceCurrentLevel : GameData.Instance.CurrentLevelExperience; } }

    public int ClampedExperienceNextLevel {
        get { 
            // The cap is MaxLevel times 3: with MaxLevel 10, a next-level threshold of 45 is read
            // as 30.
            var maxExperience = ClientHandlerInfo.Data.MaxLevel * 3;
            var clampedExperienceNextLevel = Mathf.Min(CurrentNextLevelExperience, maxExperience);
            return clampedExperienceNextLevel;
        }
    }

    public int ExperienceToNextLevel {
        get {
            return ClampedExperienceNextLevel - CurrentExperience;
        }
    }

    /// <summary>
    /// With current 25, level start 20 and capped next 30, this gives (25-20)/(30-20) = 0.5. If the
    /// level start equals the capped threshold, the division by zero yields infinity or NaN.
    /// </summary>
    public float PercentageOfLevel { 
        get {
            return ((float)CurrentExperience - (float)CurrentLevelExperience)/ // is currently reached
                ((float)ClampedExperienceNextLevel - (float)CurrentLevelExperience); // experience of the full level
        } 
    }
}
