/*
 * A combo block whose visual flush runs only the base BlockFlushedBehaviour and adds no effect of
 * its own.
 */
using UnityEngine;

public class Darts : ComboBlockBehaviour
{
    public Darts(int providerIndex) : base(providerIndex)
    {

    }

    protected override void BlockVisualFlushedBehaviour(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        base.BlockFlushedBehaviour(block, indexOfSelection, sizeOfSelection);

    }
}
