/*
 * Marks a critical-damage cell whose visual follows the item's quality. It reacts to each flushed
 * selection of at least three blocks that includes its container's block. It then tags every
 * selected block, gives the selection a damage modifier carrying the item's multiplier and reports
 * the crit as used. Removed drops the flush listener.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CritBehaviour : GridElementBehaviour
{
    private readonly CriticalDamage m_item;
    private GridElement m_element;

    public CritBehaviour(CriticalDamage item)
    {
        m_item = item;	
    }

    public override void Start(GridElement element)
    {
        base.Start(element);
        m_element = element;
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;

        // Three separate checks; any other quality leaves the visual unchanged.
        if (m_item.Quality == Items.Quality.Common)
        {
            element.GridVisual.SetVisual(CoreGameplay.Instance.VisualProvider.GridCritCommon, false, false);
        }
        if (m_item.Quality == Items.Quality.Rare)
        {
            element.GridVisual.SetVisual(CoreGameplay.Instance.VisualProvider.GridCritRare, false, false);
        }
        if (m_item.Quality == Items.Quality.Legend)
        {
            element.GridVisual.SetVisual(CoreGameplay.Instance.VisualProvider.GridCritLegend, false, false);
        }
    }

    public override void Removed(GridElement element)
    {
        base.Removed(element);
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent -= SelectionFlushEvent;
    }

    private void SelectionFlushEvent(List<Block> selection)
    {
        // Selections of two or fewer blocks never trigger the crit.
        if (selection.Count < 3)
        {
            return;
        }

        bool contains = false;
        foreach (Block block in selection)
        {
            if (m_element.Container.Block == block)
            {
                contains = true;
                // Every block of the selection is tagged, not only the one on this cell.
                foreach (Block matchBlock in selection)
                {
                    matchBlock.Information.SetCriticalDismantled(this);
                }
                break;
            }
        }
        if (!contains)
        {
            return;
        }

        CombatHandler.DamageModifier dmgInfo = CombatHandler.Instance.CreateDismantlerInfo();
        dmgInfo.DamageMultiplier = m_item.DamageMultiplier;
		CoreGameplay.Instance.Logic.BlockSelection.FlushDismantlerInformation = dmgInfo;
        m_item.CritUsed();
    }

    public float GetDamageMultiplier()
    {
        return m_item.DamageMultiplier;
    }
}
