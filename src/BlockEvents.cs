/*
 * Per-block event hub living on the same GameObject as Block. Each Notify method raises its event
 * only when it has subscribers; the selection and destination events pass data read from the
 * block's positioner at call time. Clear drops every subscriber at once.
 */
using UnityEngine;

public class BlockEvents : MonoBehaviour {
	public delegate void BlockSelectionChangedHandler(bool selected);
	public delegate void BlockFlushedHandler();
    public delegate void BlockVisuelFlushedHandler();
    public delegate void BlockDstPositionChange(BlockPositioner positioner);

    public event BlockSelectionChangedHandler BlockSelectionEvent;
	public event BlockFlushedHandler BlockFlushedEvent;
    public event BlockVisuelFlushedHandler BlockVisualFlushedEvent;
    public event BlockDstPositionChange BlockDstPositionChangeEvent;
	
	private Block m_block;
	
	// Use this for initialization
	private void Awake () {
		// Cached in Awake, which Unity runs before any Start, so notifications sent from other
		// components' Start already find the block.
		m_block = GetComponent<Block>();
	}

	public void NotifyBlockSelectionChange() {
        if (BlockSelectionEvent != null) {
            BlockSelectionEvent(m_block.BlockPositioner.Selected);
        }
	}

    public void NotifyBlockFlushed() {
        if (BlockFlushedEvent != null) {
            BlockFlushedEvent();
        }
	}

    public void NotifyBlockVisualFlushed() {
        if (BlockVisualFlushedEvent != null) {
            BlockVisualFlushedEvent();
        }
    }

    public void NotifyBlockDstPositionChange() {
        if (BlockDstPositionChangeEvent != null) {
            BlockDstPositionChangeEvent(m_block.BlockPositioner);
        }
    }

    /// <summary>
    /// This also removes handlers other components added, such as BlockFalling's destination
    /// handler.
    /// </summary>
    public void Clear() {
        BlockSelectionEvent = null;
        BlockFlushedEvent = null;
        BlockVisualFlushedEvent = null;
        BlockDstPositionChangeEvent = null;
    }
}
