/*
 * Holds tuning values for the game items, mostly one value per Quality (Common, Rare, Legend) for
 * each item, plus two lookups keyed by quality. Factories and items read it through
 * CoreGameplay.Instance.ItemBalancing. For example, SidekickPowerup and SidekickRespawn copy their
 * values into SidekicksHandler when created, and StartItems reads the distribution arrays. Only
 * the start-item arrays get values in the constructor; every other number stays at its default of
 * zero until set through its setter.
 */
using UnityEngine;

public class ItemBalancing
{
    /// <summary>
    /// By default each quality places one start item of each of the three kinds.
    /// </summary>
    public ItemBalancing()
    {
        StartItemsDistCommon = new[] {1, 1, 1};
        StartItemsDistRare = new[] {1, 1, 1};
        StartItemsDistLegend = new[] {1, 1, 1};
    }

    #region StartItem

    /// <summary>
    /// Read by StartItems as three counts: index 0 for Deathstar, 1 for Darts, 2 for Cleaner. Each
    /// array needs at least three entries, because StartItems reads all three indexes.
    /// </summary>
    public int[] StartItemsDistCommon { get; set; }

    public int[] StartItemsDistRare { get; set; }

    public int[] StartItemsDistLegend { get; set; }

    #endregion

    #region JokerItem

    /// <summary>
    /// Returned by GetNumberOfJokerUses for the matching quality.
    /// </summary>
    public int JokerUsesCommon { get; set; }

    public int JokerUsesRare { get; set; }

    public int JokerUsesLegend { get; set; }

    #endregion

    #region ColorKiller

    public float ColorKillerMissleFlightTime { get; set; }

    public float ColorKillerLaunchInterval { get; set; }

    public float ColorKillerDamageCommonMultiplier { get; set; }

    public float ColorKillerDamageRareMultiplier { get; set; }

    public float ColorKillerDamageLegendMultiplier { get; set; }

    public int ColorKillerCommonMunition { get; set; }

    public int ColorKillerRareMunition { get; set; }

    public int ColorKillerLegendMunition { get; set; }

    #endregion

    #region More Green

    public float MoreGreenCommonRate { get; set; }

    public float MoreGreenRareRate { get; set; }

    public float MoreGreenLegendRate { get; set; }

    #endregion

    #region Sidekick Powerup

    /// <summary>
    /// Copied into SidekicksHandler.SidekickDamageMultiplier by SidekickPowerup.Create.
    /// </summary>
    public float SidekickPowerupCommon { get; set; }

    public float SidekickPowerupRare { get; set; }

    public float SidekickPowerupLegend { get; set; }

    #endregion

    #region Sidekick respawn

    /// <summary>
    /// Each quality has a pair. The first value goes to SidekicksHandler.SidekickRespawning and the
    /// BubbleDestroy value goes to SidekicksHandler.BubbleDestroy; both are set in
    /// SidekickRespawn.Create.
    /// </summary>
    public int SidekickRespawnCommon { get; set; }

    public int SidekickRespawnBubbleDestroyCommon { get; set; }

    public int SidekickRespawnRare { get; set; }

    public int SidekickRespawnBubbleDestroyRare { get; set; }

    public int SidekickRespawnLegend { get; set; }

    public int SidekickRespawnBubbleDestroyLegend { get; set; }

    #endregion

    #region Dodge item

    public float DodgeDodgeChance { get; set; }

    public int DodgeDodgesCommon { get; set; }

    public int DodgeDodgesRare { get; set; }

    public int DodgeDodgesLegend { get; set; }

    #endregion

    #region Critical damage dodge

    public float CriticalDamageMultiplierCommon { get; set; }

    public float CriticalDamageMultiplierRare { get; set; }

    public float CriticalDamageMultiplierLegend { get; set; }

    #endregion

    #region More move item

    public float MoreMoveExtraTimeAfterPopup { get; set; }

    public int MoreMoveNumberOfExtraMoves { get; set; }

    #endregion

    #region Burn block item

    public float BurnBlockDamage { get; set; }

    public float BurnBlockGridDamage { get; set; }

    #endregion

    #region SplashTime item

    public int SplashTimeHPPerSplash { get; set; }

    public int SplashTimeNumberOfSplashesAtOnce { get; set; }

    public float SplashTimeSplashDelay { get; set; }

    public float SplashTimeStartDelay { get; set; }

    #endregion

    #region Fever time

    public float FeverTimeComboIntervalTime { get; set; }

    public float FeverTimeFeverTime { get; set; }

    public float FeverTimeFeverMaxTime { get; set; }

    public int FeverTimeNumberOfCombosToFever { get; set; }

    public float FeverTimeExtraSecondsPerCombo { get; set; }

    public float FeverTimeTimeDelayAfterCombo { get; set; }

    public float FeverTimeDamageMultiplier { get; set; }

    public float FeverTimeScoreMultiplier { get; set; }

    #endregion
    public int[] SoftCurrencyComboMapping { get; set; }

    /// <summary>
    /// A quality outside the three named values yields one use instead of a configured count.
    /// </summary>
    public int GetNumberOfJokerUses(Items.Quality quality)
    {
        switch (quality)
        {
            case Items.Quality.Common:
                return JokerUsesCommon;
            case Items.Quality.Rare:
                return JokerUsesRare;
            case Items.Quality.Legend:
                return JokerUsesLegend;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Joker prefabs come from the visual provider, not from this class. An unknown quality yields
    /// null, so callers must handle a missing prefab.
    /// </summary>
    public GameObject GetJokerPrefab(Items.Quality quality)
    {
        switch (quality)
        {
            case Items.Quality.Common:
                return CoreGameplay.Instance.VisualProvider.BlockJokerCommon;
            case Items.Quality.Rare:
                return CoreGameplay.Instance.VisualProvider.BlockJokerRare;
            case Items.Quality.Legend:
                return CoreGameplay.Instance.VisualProvider.BlockJokerLegend;
            default:
                return null;
        }
    }
}
