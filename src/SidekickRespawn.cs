/*
 * Item that, on creation, copies the respawn and bubble-destroy counts for its quality from
 * ItemBalancing into the SidekicksHandler singleton and then holds no state of its own. Each
 * branch sets both values, so the two always come from the same quality.
 */
using UnityEngine;

public class SidekickRespawn: GameItem
{
    public static GameItem Create(Items.Quality quality)
    {
        if (quality == Items.Quality.Common)
        {
            SidekicksHandler.Instance.SidekickRespawning = CoreGameplay.Instance.ItemBalancing.SidekickRespawnCommon;
            SidekicksHandler.Instance.BubbleDestroy = CoreGameplay.Instance.ItemBalancing.SidekickRespawnBubbleDestroyCommon;
        }
        if (quality == Items.Quality.Rare)
        {
            SidekicksHandler.Instance.SidekickRespawning = CoreGameplay.Instance.ItemBalancing.SidekickRespawnRare;
            SidekicksHandler.Instance.BubbleDestroy = CoreGameplay.Instance.ItemBalancing.SidekickRespawnBubbleDestroyRare;
        }
        if (quality == Items.Quality.Legend)
        {
            SidekicksHandler.Instance.SidekickRespawning = CoreGameplay.Instance.ItemBalancing.SidekickRespawnLegend;
            SidekicksHandler.Instance.BubbleDestroy = CoreGameplay.Instance.ItemBalancing.SidekickRespawnBubbleDestroyLegend;
        }
        return new SidekickRespawn();
    } 
}
