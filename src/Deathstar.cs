using UnityEngine;

/// <summary>
/// Lets listeners be told when the deathstar effect has finished.
/// </summary>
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
    }

    /// <summary>
    /// Safe to call with no listener attached.
    /// </summary>
    public void NotifyEffectEnded()
    {
        if (EffectFinished != null)
        {
            EffectFinished();
        }
    }
}
