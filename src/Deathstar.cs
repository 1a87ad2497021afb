/*
 * A combo block that, when flushed, gathers and reserves every other claimable block in its
 * column. It hands them, with the column's two lowest containers, to the DeathstarSharkEffect in
 * the scene. The effect reports back through NotifyEffectEnded, which calls EffectFinished if set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Deathstar : ComboBlockBehaviour
{
    public delegate void DeathstarCallback();

    public Deathstar(int providerIndex) : base(providerIndex)
    {

    }

    public DeathstarCallback EffectFinished
    {
        get;
        set;
    }

    protected override void BlockVisualFlushedBehaviour(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        base.BlockVisualFlushedBehaviour(block, source, indexOfSelection, sizeOfSelection);

        // The shark sweeps up the deathstar's column from its bottom cell and takes the blocks it passes.
        int x = block.BlockPositioner.BoardX;
        var blocks = new List<Block>();
        for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
        {
            Block other = CoreGameplay.Instance.Grid.GetBlock(x, y);
            // Skips itself and empty cells; reserving here keeps the blocks from being claimed by
            // another combo.
            if (other != block && Behaviours.CanBeDismantledByComboblock(other))
            {
                blocks.Add(other);
            }
        }
        Object.FindObjectOfType<DeathstarSharkEffect>().HandleEffect(CoreGameplay.Instance.Grid.GetContainer(x, 0), CoreGameplay.Instance.Grid.GetContainer(x, 1), blocks, this);
    }

    public void NotifyEffectEnded()
    {
        if (EffectFinished != null)
        {
            EffectFinished();
        }
    }
}
