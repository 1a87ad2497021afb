/*
 * Dims a block's sprite while the current selection cannot be extended by this block, and restores
 * full color when the selection is flushed. It follows the game logic's selection events and the
 * block's visual changes. It remembers the last lock state so that a replaced sprite gets the same
 * tint.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockSelectionFadeout : MonoBehaviour {
    public float FadeAmount = 0.5f;
    private Block m_block;
    private tk2dSprite m_sprite;
    private bool m_fade = false;


	// Use this for initialization
	private void Start () {
        m_block = GetComponent<Block>();
        CoreGameplay.Instance.Logic.Events.NewSelectionEvent += BlockSelected;
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelelectionFlushed;
        CoreGameplay.Instance.Logic.Events.SelectionLockChangeEvent += SelectionLockChangeEvent;
        CoreGameplay.Instance.Logic.Events.RemoveLastConnectionEvent += RemoveLastConnectionEvent;
        m_block.BlockVisual.VisualChangedEvent += VisualChangedEvent;
        // Firing after subscribing gives VisualChangedEvent a chance to fetch the sprite before
        // the current lock is applied.
        m_block.BlockVisual.FireVisualEvent();
        SetLockVisual(CoreGameplay.Instance.Logic.BlockSelection.Lock);
	}

    private void OnDestroy() {
        CoreGameplay.Instance.Logic.Events.NewSelectionEvent -= BlockSelected;
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent -= SelelectionFlushed;
        CoreGameplay.Instance.Logic.Events.SelectionLockChangeEvent -= SelectionLockChangeEvent;
        CoreGameplay.Instance.Logic.Events.RemoveLastConnectionEvent -= RemoveLastConnectionEvent;
    }

    private void VisualChangedEvent(GameObject visual) {
        m_sprite = visual.GetComponent<tk2dSprite>();
        SetLockVisual(m_fade);
    }

    private void RemoveLastConnectionEvent(Block block) {
        // The removed block is ignored; the lock is recomputed against the selection's new last
        // block.
        BlockSelected(CoreGameplay.Instance.Logic.BlockSelection.Last, CoreGameplay.Instance.Logic.BlockSelection.Count);
    }

    private void SelectionLockChangeEvent(bool locked) {
        SetLockVisual(locked);
    }

    public void BlockSelected(Block block, int size) {
        // Dims when the selected block does not match this one, unless the selected block's
        // behaviour has SingleTab set.
        SetLockVisual(!block.IsMatchable(m_block) && !block.Behaviour.SingleTab);
    }

    public void SelelectionFlushed(List<Block> selection) {
        SetLockVisual(false);
    }

    public void SetLockVisual(bool locked) {
        // Without a sprite the lock state is not recorded either.
        if (m_sprite == null) {
            return;
        }
        if (locked) {
            // With the default FadeAmount of 0.5, the sprite is tinted to half brightness.
            m_sprite.color = new Color(FadeAmount, FadeAmount, FadeAmount);
        }
        else {
            m_sprite.color = new Color(1.0f, 1.0f, 1.0f);
        }
        m_fade = locked;
    }
}
