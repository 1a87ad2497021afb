/*
 * A combo block that, when its visual is flushed, clears everything within 3 grid units by
 * GridFinder distance. Blocks it can claim are gathered and handed to a CleanerBubbleEffect found
 * in the scene. Without such an effect, they are dismantled in shuffled order with a 0.05 s
 * dismantle time, and then the special attack is finished. Containers in range whose block can't
 * be claimed, empty ones included, are flushed directly.
 */
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;
using System;
public class Cleaner : ComboBlockBehaviour
{
    private  CleanerBubbleEffect m_cleanerEffect;
    private float m_fRadius = 3f;
    private float m_fDismantleTime = 0.05f;

    public Cleaner(int providerIndex) : base(providerIndex)
    {
    }

    public override void SetOnBlock(Block block)
    {
        base.SetOnBlock(block);
        // Looked up once when attached; a null result switches to the shuffled fallback.
        m_cleanerEffect = Object.FindObjectOfType<CleanerBubbleEffect>();
    }

    protected override void BlockVisualFlushedBehaviour(Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        base.BlockFlushedBehaviour(block, indexOfSelection, sizeOfSelection);

        var resources = new List<Block>();
        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                var container = CoreGameplay.Instance.Grid.GetContainer(x, y);
                if (container.Block == block)
                {
                    continue;
                }
                var distance = CoreGameplay.Instance.Grid.GridFinder.GetDistance(block, container);
                if (distance <= m_fRadius)
                {
                    Block resource = container.Block;
                    // The check also reserves the block, so no other combo collects it too; null,
                    // indestructible or already reserved blocks go to FlushContainer instead.
                    if (Behaviours.CanBeDismantledByComboblock(resource))
                    {
                        resources.Add(resource);
                    }
                    else
                    {
                        CoreGameplay.Instance.Logic.Dismantler.FlushContainer(container, this, 0, true);
                    }
                }
            }
        }
        if(m_cleanerEffect!=null)
        {
            m_cleanerEffect.HandleEffect(resources, block);
        }
        else
        {
            GameUtils.ShuffleList(resources);
            foreach (Block resource in resources)
            {
                CoreGameplay.Instance.Logic.Dismantler.DismantleBlock(resource, block.Behaviour, 2, -1, m_fDismantleTime);
            }            
            CoreGameplay.Instance.Logic.Dismantler.FinishSpecialBlockAttack();         
        }
    }
}
