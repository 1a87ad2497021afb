/*
 * Base for combo blocks: single-tap, selectable, and configured from one slot of
 * BlockDataProvider's parallel arrays.
 */
using UnityEngine;

public class ComboBlockBehaviour : BlockBehaviour
{
    private readonly int m_providerIndex;

    public ComboBlockBehaviour(int providerIndex)
        : base()
    {
        SingleTab = true;
        m_providerIndex = providerIndex;
        Selectable = true;
    }

    public override void Start(Block block)
    {
        base.Start(block);

        // A null block, as Behaviours.Apply passes without a container, skips the visual but still
        // loads score, damage and base score from the same slot.
        if (block != null)
        {
            block.BlockVisual.SetVisual(Behaviours.GetTexture(CoreGameplay.Instance.BlockDataProvider.Name[m_providerIndex]), false, true);
        }
        ScoreMultiplier = CoreGameplay.Instance.BlockDataProvider.ScoreMultiplier[m_providerIndex];
        DamageMultiplier = CoreGameplay.Instance.BlockDataProvider.DamageMultiplier[m_providerIndex];
        BaseScore = CoreGameplay.Instance.BlockDataProvider.BaseScore[m_providerIndex];
    }

}
