/*
 * Holds a block's grid cell and the world position and scale derived from it, and pushes them to
 * the block's transforms. Cells map onto a triangle lattice: columns are 1.5 units apart, rows two
 * triangle heights apart, and odd columns sit one triangle height higher; the grid's scale and
 * offset apply after that. SetPosition sets the start and target heights, BlockFalling rewrites
 * VisualY as the block falls, and Update applies the current value together with the summed
 * position offsets.
 */
using UnityEngine;

public class BlockPositioner {
	public BlockPositioner(Block block) {
		m_block = block;
	}
	
	/// <summary>
	/// Height of an equilateral triangle with side 1, about 0.866.
	/// </summary>
	public static readonly float EqTriangleHeight = Mathf.Sqrt(3.0f) / 2.0f;
	
	public bool IgnoreOffset {
		get;
		set;
	}
	
    public float VisualScale {
        get { return m_fVisualScale; }
    }

    public int BoardX {
        get { return m_iDstX; }
    }

    public int BoardY {
        get { return m_iDstY; }
    }

    public float DstVisualY {
        get { return m_fDstVisualY; }
    }

	public float VisualY {
        get { return m_fVisualY; }
        set { m_fVisualY = value; }
	}

	public float VisualX {
        get { return m_fVisualX; }
	}
	
	public bool Selected {
        get { return m_bSelected; }
		set {
			// Setting the same value raises no selection event.
			if (m_bSelected == value) { return; }
			m_bSelected = value;
			m_block.Events.NotifyBlockSelectionChange();
		}
	}
	
	public bool Selectable {
        get { return m_bSelectable; }
		set {
			m_bSelectable = value;
		}
	}
	
	public bool OnPosition {
        get { return m_bOnPosition; }
		set {
			// Only a change to true notifies the grid; a change to false is silent.
			if (value == m_bOnPosition) { return; }
			m_bOnPosition = value;
			if (m_bOnPosition) {
				CoreGameplay.Instance.Grid.Events.NotifyBlockReachedPosition(m_block.Container);
			}
		}
	}

    public void SetPosition(int x, int y, int previousY, bool spawned) {
        // A block may only fall or stay put, so the new row may not be above the previous one.
        if (y > previousY) {
            throw new System.Exception("previousY has to be bigger than y (" + y + " -> " + previousY + ") for " + m_block);
        }
        m_iDstX = x;
        m_iDstY = y;

        // m_iDstX must already be set because getYFor uses it to shift odd columns; the visual
        // starts at the previous row so the block falls to the new one.
        m_fVisualY = getYFor(previousY);
        m_fDstVisualY = getYFor(y);
        m_fVisualX = CalculateXPosition(x);
        m_fVisualScale = CalculateVisualScale();

        updatePosition();
        updateScale();

        m_block.Events.NotifyBlockDstPositionChange();
		// A block that was not spawned is never on position here; BlockFalling marks it on
		// landing.
		OnPosition = spawned ? m_block.SpawnedInPlace : false;
	}
	
	private void updatePosition() {
		float xOffset = 0.0f;
		float yOffset = 0.0f;
		// Offsets add up here, and scales multiply in updateScale, across every registered entry.
		foreach (BlockPositionOffset offset in m_block.Information.PositionOffset.Values) {
			xOffset += offset.GetCurrentOffsetX();
			yOffset += offset.GetCurrentOffsetY();
		}
		// The summed offset goes only to the visual child; the block root always follows the
		// falling position.
		if (!IgnoreOffset) {
			Transform currentTransform = m_block.BlockVisual.CurrentTransform;
			if (m_block.BlockVisual.Current != null && !m_block.BlockVisual.Detached) {
				currentTransform.localPosition = new Vector3(xOffset, yOffset, 0.0f);
			}
		}
        m_block.Transform.position = new Vector3(m_fVisualX, m_fVisualY, m_block.Transform.position.z);
	}
	
	private void updateScale() {
		float xScale = 1.0f;
		float yScale = 1.0f;
		foreach (BlockPositionOffset offset in m_block.Information.PositionOffset.Values) {
			xScale *= offset.GetCurrentScaleX();
			yScale *= offset.GetCurrentScaleY();
		}
		if (!IgnoreOffset) {
			Transform currentTransform = m_block.BlockVisual.CurrentTransform;
			if (m_block.BlockVisual.Current != null && !m_block.BlockVisual.Detached) {
				currentTransform.localScale = new Vector3(xScale, yScale, 1.0f);
			}
		}
        m_block.Transform.localScale = new Vector3(m_fVisualScale, m_fVisualScale, m_fVisualScale);
	}

    public void Update() {
        updateScale();
        updatePosition();
    }
	
	public static float CalculateXPosition(int boardX) {
		float panelX = 0.0f;
		
		// Example: column 2 gives 2 * 1.5 + 1 = 4 before the grid scale, grid offset and board
		// width scale apply.
		panelX = boardX * 1.5f;
		panelX += 1.0f;

        float scale = CoreGameplay.Instance.Grid.VisualScale;
        return (panelX * scale + CoreGameplay.Instance.Grid.VisualOffsetX) * CoreGameplay.Instance.m_fBoardWidthScale;
	}
	
	public static float CalculateYPosition(int boardX, int boardY) {
		float panelY = 0.0f;
		
		// Example: column 1, row 2 gives 0.866 * 4 + 0.866 + 0.866, about 5.196, before scale and
		// offset.
		panelY = EqTriangleHeight * boardY * 2;
		if ((boardX) % 2 == 1) {
			panelY += EqTriangleHeight;
		}
        panelY += EqTriangleHeight;

        float scale = CoreGameplay.Instance.Grid.VisualScale;
        return (panelY * scale) + CoreGameplay.Instance.Grid.VisualOffsetY;
	}

    public static float CalculateVisualScale() {
        return CoreGameplay.Instance.m_fBlockScale;
    }
	
	public static void GetBounds(int gx, int gy, out float x, out float y, out float w, out float h) {
		float panelX = 0.0f;
		float panelY = 0.0f;
		
		// Works in unscaled lattice units with no grid offset; cell (1, 0) gives x 0.5, y 1.732,
		// width 2 and height 1.732.
		panelX = gx * 1.5f;
		panelY = EqTriangleHeight * gy * 2;
		if ((gx) % 2 == 1) {
			panelY += EqTriangleHeight;
		}
		
		x = panelX - 1.0f;
		y = panelY + EqTriangleHeight;
		w = 2.0f;
		h = EqTriangleHeight * 2.0f;
	}
	
	public bool IsInVisual(float mouseX, float mouseY) {
		// Pixel coordinates become units in which the screen height spans 2, centred on the
		// screen; with a height of 800, a mouse y of 600 gives 0.5.
		float scale = 2.0f / Screen.height;
		
		float my = (mouseY - Screen.height / 2) * scale;
		float mx = (mouseX - Screen.width / 2) * scale;
		
		float dx = mx - m_fVisualX;
		float dy = my - m_fVisualY;
		
        float blockRadius = BlockPositioner.EqTriangleHeight * CoreGameplay.Instance.Grid.VisualScale * CoreGameplay.Instance.m_fBlockInputRadius;

		// The squared distance is stored on the block even on a miss, then compared against the
		// squared input radius.
		return (m_block.Information.DistanceToTabSquared = (dx*dx + dy*dy)) <= (blockRadius * blockRadius);
	}
	
	private readonly Block m_block;
	
	private float m_fVisualX;
	private float m_fVisualY;
	private float m_fDstVisualY;
	private bool m_bSelected = false;
	private bool m_bSelectable = false;
	private int m_iDstX = -1;
	private int m_iDstY = -1;
    private float m_fVisualScale = 1.0f;
	private bool m_bOnPosition = false;
	
	private float getYFor(int boardY) {
		return CalculateYPosition(m_iDstX, boardY);
	}
}
