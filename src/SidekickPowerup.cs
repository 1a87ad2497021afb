/*
 * Item whose whole effect is applied when it is created: its quality picks a visual layer and a
 * damage multiplier, which are written to the SidekicksHandler singleton. The returned object
 * holds no state, and a quality outside the three leaves the handler unchanged.
 */
using UnityEngine;

public class SidekickPowerup : GameItem
{
    public static GameItem Create(Items.Quality quality)
    {
        if (quality == Items.Quality.Common)
        {
            SidekicksHandler.Instance.AdditionalSidekickVisualLayer = CoreGameplay.Instance.VisualProvider.SidekickPowerupCommon;
            SidekicksHandler.Instance.SidekickDamageMultiplier = CoreGameplay.Instance.ItemBalancing.SidekickPowerupCommon;
        }
        if (quality == Items.Quality.Rare)
        {
            SidekicksHandler.Instance.AdditionalSidekickVisualLayer = CoreGameplay.Instance.VisualProvider.SidekickPowerupRare;
            SidekicksHandler.Instance.SidekickDamageMultiplier = CoreGameplay.Instance.ItemBalancing.SidekickPowerupRare;
        }
        if (quality == Items.Quality.Legend)
        {
            SidekicksHandler.Instance.AdditionalSidekickVisualLayer = CoreGameplay.Instance.VisualProvider.SidekickPowerupLegend;
            SidekicksHandler.Instance.SidekickDamageMultiplier = CoreGameplay.Instance.ItemBalancing.SidekickPowerupLegend;
        }

        return new SidekickPowerup();
    }
}
