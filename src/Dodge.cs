/*
 * Sets the avatar's number of dodges for the item's quality, at the moment the item is
 * constructed.
 */
using static Items;

public class Dodge : GameItem
{
    Dodge(Items.Quality quality)
    {
        // A quality outside the three branches sets 0 dodges.
        int dodges = 0;

        // hard code for now
        if (quality == Items.Quality.Common)
            dodges = CoreGameplay.Instance.ItemBalancing.DodgeDodgesCommon;
        if (quality == Items.Quality.Rare)
            dodges = CoreGameplay.Instance.ItemBalancing.DodgeDodgesRare;
        if (quality == Items.Quality.Legend)
            dodges = CoreGameplay.Instance.ItemBalancing.DodgeDodgesLegend;

        CombatHandler.Instance.Avatar.SetDodge(dodges);
    }

    public static Dodge Create(Items.Quality quality)
    {
        return new Dodge(quality);
    }
}
