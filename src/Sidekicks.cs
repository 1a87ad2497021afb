using System;
using UnityEngine;

/// <summary>
/// That is a class for only defining the prefab names 
/// AND the score values.
/// 
/// There is no more need for a central sidekick enum and 
/// we don't have to redeclare every sidekick in every constant definition.
/// 
/// The names still have to match the names in the sidekick.xml and the sidekickconfiguration.xml on the server though! 
/// </summary>
public class Sidekicks
{
    /// <summary>
    /// Used as a level bound for sidekick views; levels run 0 to 2, matching the _00, _01 and _02
    /// suffixes on the type names.
    /// </summary>
    public const int MaxSidekickViewLevel = 2;

    /// <summary>
    /// Definition the Types are the names of the 
    /// sidekicks in the sidekick setup xml and
    /// in the asset list.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Member names must match the sidekick names in the setup data exactly, because GetType
        /// parses them by name; renaming one makes it parse as Unknown.
        /// </summary>
        SK_ape_00,
        SK_ape_01,
        SK_ape_02,
        SK_bird1_00,
        SK_bird1_01,
        SK_bird1_02,
        SK_bird2_00,
        SK_bird2_01,
        SK_bird2_02,
        SK_cat_00,
        SK_cat_01,
        SK_cat_02,
        SK_cat2_00,
        SK_cat2_01,
        SK_cat2_02,
        SK_chameleon_00,
        SK_chameleon_01,
        SK_chameleon_02,
        SK_dog_00,
        SK_dog_01,
        SK_dog_02,
        SK_dog2_00,
        SK_dog2_01,
        SK_dog2_02,
        SK_goat_00,
        SK_goat_01,
        SK_goat_02,
        SK_pitbull_00,
        SK_pitbull_01,
        SK_pitbull_02,
        SK_robot_00,
        SK_robot_01,
        SK_robot_02,
        SK_tucan_00,
        SK_tucan_01,
        SK_tucan_02,
        SK_caterpillar_00,
        SK_caterpillar_01,
        SK_caterpillar_02,
        SK_turtle1_00,
        SK_fish1_00,
        SK_hedgehog1_00,
        SK_kangaroo1_00,
        SK_owl1_00,
        SK_pig1_00,
        SK_pitbull2_00,
        SK_koala1_00,
        SK_meerkat1_00,
        SK_test,
        /// <summary>
        /// Pinned far above the real members so that appending new sidekicks never collides with
        /// it.
        /// </summary>
        Unknown = 10000,
    }
    /// <summary>
    /// Created once when the class is first used and shared by every damage calculation.
    /// </summary>
    static SidekickBalancingIO m_staticBalanceData = new SidekickBalancingIO("SidekickData");
    public static SidekickBalancingIO BalanceData { get { return m_staticBalanceData; } }

    /// <summary>
    /// Defines for each sidekick type a name of the 
    /// asset that stores the prefab.
    /// </summary>
    public static string PathFor(Type type)
    {
        // Each enum member needs a case here; a missing one falls to the default, logs an error
        // and shows the dog prefab instead.
        switch (type)
        {
            case Type.SK_ape_00:
                return "GameMain/Blocks/SidekickApe";
            case Type.SK_ape_01:
                return "GameMain/Blocks/SidekickApe_01";
            case Type.SK_ape_02:
                return "GameMain/Blocks/SidekickApe_02";
            case Type.SK_bird1_00:
                return "GameMain/Blocks/SidekickBird1_00";
            case Type.SK_bird1_01:
                return "GameMain/Blocks/SidekickBird1_01";
            case Type.SK_bird1_02:
                return "GameMain/Blocks/SidekickBird1_02";
            case Type.SK_bird2_00:
                return "GameMain/Blocks/SidekickBird2_00";
            case Type.SK_bird2_01:
                return "GameMain/Blocks/SidekickBird2_01";
            case Type.SK_bird2_02:
                return "GameMain/Blocks/SidekickBird2_02";
            case Type.SK_cat_00:
                return "GameMain/Blocks/SidekickCat_00";
            case Type.SK_cat_01:
                return "GameMain/Blocks/SidekickCat_01";
            case Type.SK_cat_02:
                return "GameMain/Blocks/SidekickCat_02";
            case Type.SK_cat2_00:
                return "GameMain/Blocks/SidekickCat2_00";
            case Type.SK_cat2_01:
                return "GameMain/Blocks/SidekickCat2_01";
            case Type.SK_cat2_02:
                return "GameMain/Blocks/SidekickCat2_02";
            case Type.SK_caterpillar_00:
                return "GameMain/Blocks/SidekickCaterpillar_00";
            case Type.SK_caterpillar_01:
                return "GameMain/Blocks/SidekickCaterpillar_01";
            case Type.SK_caterpillar_02:
                return "GameMain/Blocks/SidekickCaterpillar_02";
            case Type.SK_chameleon_00:
                return "GameMain/Blocks/SidekickChameleon_00";
            case Type.SK_chameleon_01:
                return "GameMain/Blocks/SidekickChameleon_01";
            case Type.SK_chameleon_02:
                return "GameMain/Blocks/SidekickChameleon_02";
            case Type.SK_dog_00:
                return "GameMain/Blocks/SidekickDog_00";
            case Type.SK_dog_01:
                return "GameMain/Blocks/SidekickDog_01";
            case Type.SK_dog_02:
                return "GameMain/Blocks/SidekickDog_02";
            case Type.SK_dog2_00:
                return "GameMain/Blocks/SidekickDog2_00";
            case Type.SK_dog2_01:
                return "GameMain/Blocks/SidekickDog2_01";
            case Type.SK_dog2_02:
                return "GameMain/Blocks/SidekickDog2_02";
            case Type.SK_fish1_00:
                return "GameMain/Blocks/SidekickFish_00";
            case Type.SK_goat_00:
                return "GameMain/Blocks/SidekickGoat_00";
            case Type.SK_goat_01:
                return "GameMain/Blocks/SidekickGoat_01";
            case Type.SK_goat_02:
                return "GameMain/Blocks/SidekickGoat_02";
            case Type.SK_hedgehog1_00:
                return "GameMain/Blocks/SidekickHedgehog_00";
            case Type.SK_kangaroo1_00:
                return "GameMain/Blocks/SidekickKangaroo_00";
            case Type.SK_koala1_00:
                return "GameMain/Blocks/SidekickKoala_00";
            case Type.SK_meerkat1_00:
                return "GameMain/Blocks/SidekickMeerkat_00";
            case Type.SK_owl1_00:
                return "GameMain/Blocks/SidekickOwl_00";
            case Type.SK_pig1_00:
                return "GameMain/Blocks/SidekickPig_00";
            case Type.SK_pitbull_00:
                return "GameMain/Blocks/SidekickPitbull_00";
            case Type.SK_pitbull_01:
                return "GameMain/Blocks/SidekickPitbull_01";
            case Type.SK_pitbull_02:
                return "GameMain/Blocks/SidekickPitbull_02";
            case Type.SK_pitbull2_00:
                return "GameMain/Blocks/SidekickPitbull2_00";
            case Type.SK_robot_00:
                return "GameMain/Blocks/SidekickRobot";
            case Type.SK_robot_01:
                return "GameMain/Blocks/SidekickRobot_01";
            case Type.SK_robot_02:
                return "GameMain/Blocks/SidekickRobot_02";
            case Type.SK_tucan_00:
                return "GameMain/Blocks/SidekickTucan_00";
            case Type.SK_tucan_01:
                return "GameMain/Blocks/SidekickTucan_01";
            case Type.SK_tucan_02:
                return "GameMain/Blocks/SidekickTucan_02";
            case Type.SK_turtle1_00:
                return "GameMain/Blocks/SidekickTurtle_00";
            default:
                Debug.LogError ("For sidekick: " + type + ", no prefab is defined");
                return "GameMain/Blocks/SidekickDog_00";
        }
    }

    /// <summary>
    /// Convert the sidekick names from string to its enum representation. 
    /// </summary>
    public static Type GetType(string type)
    {
        // Enum.Parse throws on null, empty or unknown names, and the match is case-sensitive, so
        // any of these ends as Unknown with a warning.
        try
        {
            // A numeric string such as "5" also parses, even when no member has that value.
            return (Type)Enum.Parse(typeof(Type), type);
        }
        catch (Exception e)
        {
            Debug.LogWarning("The sidekicktype: " + type +
                " is not known. " + e.Message);
            return Type.Unknown;
        }
    }

    public static bool IsAKnownType(string type)
    {
        return (GetType(type) != Type.Unknown);
    }

    public static int GetAttackValue()
    {
        // Only the length of PlayerSidekicks counts here; which sidekicks the player owns does not
        // change the value.
        RsSidekickShopInfo shopInfo = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData;
        
        int sidekicksCount = shopInfo.PlayerSidekicks.Length;
        if (sidekicksCount == 0)
        {
            // no sidekicks, current score does not change
            return 0;
        }

        // With one sidekick this returns BaseDamage, and every further sidekick adds
        // DamagePerAdditionalSidekick.
        return GetDamage(sidekicksCount);
    }

    /// <summary>
    /// The current score or sidekick attack is calculated from the respective values of the player's sidekicks.
    /// To obtain the score after one of the player's sidekicks expires, we need to recalculate the current score
    /// using the formula and values we use for determining the sidekick attack (or score).
    /// </summary>
    /// <returns>
    /// Sidekick score like if there was the previous number of sidekicks
    /// </returns>
    public static int GetDamageForPreviousNumberOfSidekicks()
    {
        RsSidekickShopInfo shopInfo = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData;
        
        // Counts one sidekick fewer than the player owns, so one owned sidekick gives 0 and so
        // does none.
        int sidekicksCount = shopInfo.PlayerSidekicks.Length - 1;
        if (sidekicksCount <= 0)
        {
            return 0;
        }

        return GetDamage(sidekicksCount);
    }

    /// <summary>
    /// Callers must pass a count of at least 1; a count of 0 would subtract one per-sidekick step
    /// from the base.
    /// </summary>
    private static int GetDamage(int sidekicksCount)
    {
        int baseDamage = m_staticBalanceData.Data.BaseDamage;
        int damagePerAdditionalSidekick = m_staticBalanceData.Data.DamagePerAdditionalSidekick;

        // Example: base 10, 5 per additional sidekick, 3 sidekicks gives 10 + 5 * 2 = 20.
        int damage = baseDamage + (damagePerAdditionalSidekick * (sidekicksCount - 1));
        return damage;
    }
    
    /// <summary>
    /// Score and attack share one formula, so a change to either changes both.
    /// </summary>
    public static int GetScoreValue()
    {
        return GetAttackValue();
    }

    public static string GetName(string sidekickID)
    {
        // Every "_00" in the ID is removed, e.g. "SK_dog_00" becomes "sidekick/SK_dog"; "_01" and
        // "_02" stay.
        string name = "sidekick/" + sidekickID.Replace("_00", string.Empty);
        return name;
    }
}
