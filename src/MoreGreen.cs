/*
 * Installs a grid color chooser that favors the yellow entry of AvailableBlockColors. The favored
 * chance is set by the item's quality.
 */
using UnityEngine;

public class MoreGreen : GameItem
{
    BlockColor m_colorSpawn;
    float m_fSpawnRate;

    private MoreGreen(Items.Quality quality)
    {
        foreach (var blockColor in CoreGameplay.Instance.Grid.AvailableBlockColors)
        {
            if (blockColor.Color == BlockColor.ColorTypes.Yellow)
            {
                m_colorSpawn = blockColor;
                break;
            }
        }

        // hard code for now
        if (quality == Items.Quality.Common)
            m_fSpawnRate = CoreGameplay.Instance.ItemBalancing.MoreGreenCommonRate;
        if (quality == Items.Quality.Rare)
            m_fSpawnRate = CoreGameplay.Instance.ItemBalancing.MoreGreenRareRate;
        if (quality == Items.Quality.Legend)
            m_fSpawnRate = CoreGameplay.Instance.ItemBalancing.MoreGreenLegendRate;

        // From now on, the grid asks GetRandomColor for colors.
        CoreGameplay.Instance.Grid.ColorChooser = GetRandomColor;
    }

    public static MoreGreen Create(Items.Quality quality)
    {
        return new MoreGreen(quality);
    }

    public BlockColor GetRandomColor()
    {
        float rand = Random.Range(0, 1f);

        // With a rate of 0.3 and 5 colors, yellow comes up 30% of the time. Each of the other 4
        // colors gets 17.5%.
        if (rand <= m_fSpawnRate)
            return m_colorSpawn;
        else
            //do not recursive into yourself
        {
            BlockColor color;

            do
            {
                // The favored color is rerolled, so this branch only returns the other entries,
                // with equal chance.
                color = CoreGameplay.Instance.Grid.AvailableBlockColors[Random.Range(0, CoreGameplay.Instance.Grid.AvailableBlockColors.Count)];
            }
            while (color == m_colorSpawn);
            
            return color;
        }
    }
}
