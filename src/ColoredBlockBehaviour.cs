/*
 * The ordinary coloured block, which matches by colour, with helpers that put such a block with a
 * given, named or random colour at a grid cell and that test whether a block is one.
 */
using UnityEngine;

public class ColoredBlockBehaviour : BlockBehaviour 
{
    public ColoredBlockBehaviour()
        : base()
    {
        RandomEditor = false;
        Destroyable = true;
        DamageMultiplier = 1f;
        ScoreMultiplier = 1f;
    }

    public bool RandomEditor
    {
        get;
        set;
    }

    public override bool IsMatchable(Block that, Block other)
    {
        return that.Color.IsMatchable(other.Color);
    }

    public static ColoredBlockBehaviour ApplyColor(int boardX, int boardY, BlockColor color)
    {
        var block = CoreGameplay.Instance.Grid.SetBlock(boardX, boardY, true);
        // If the block already carries a ColoredBlockBehaviour, the setter keeps that instance, so
        // the returned behaviour may not be the one created here.
        block.Behaviour = new ColoredBlockBehaviour();
        block.Color = color;

        return block.Behaviour as ColoredBlockBehaviour;
    }

    public static void ApplyColor(int boardX, int boardY, string name)
    {
        // Names must match TypeName exactly; an unknown name gets a random colour.
        foreach (BlockColor blockColor in CoreGameplay.Instance.Grid.AvailableBlockColors)
        {
            if (blockColor.TypeName.Equals(name))
            {
                ApplyColor(boardX, boardY, blockColor);
                return;
            }
        }

        ColoredBlockBehaviour.ApplyRandomColor(boardX, boardY);
    }

    public static ColoredBlockBehaviour ApplyRandomColor(int boardX, int boardY)
    {
        var color = CoreGameplay.Instance.Grid.ColorChooser();
        return ColoredBlockBehaviour.ApplyColor(boardX, boardY, color);
    }

    public static bool IsColoredBlock(Block b)
    {
        if (b == null) return false;
        // Exact type comparison, so behaviours derived from this class don't count.
        return b.Behaviour.GetType() == typeof(ColoredBlockBehaviour);
    }
}
