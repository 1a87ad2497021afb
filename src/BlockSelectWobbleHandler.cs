/*
 * Gives each newly spawned block a position offset that makes it trail the finger while it is the
 * latest selected block, and squash while pressed. The handler listens for spawned blocks and adds
 * a WobbleOffset to the block's offset table under OffsetInfoKey; the block's positioning code
 * then calls Update and the getters. The handler's public fields tune the drag limit, return
 * speed, squash speed and press strength.
 */
using UnityEngine;


public class BlockSelectWobbleHandler : MonoBehaviour 
{
	public const string OffsetInfoKey = "offsetWobbleInfo";

	private class WobbleOffset : BlockPositionOffset
	{
		private Block m_block;
		private BlockSelectWobbleHandler m_handler;

		//calculated values
		private float m_ox, m_oy;
		private float m_dstox, m_dstoy;
		private bool m_selected;
		private float m_dragX, m_dragY;
		private float m_dsy = 1f, m_sy = 1f;

		public WobbleOffset(Block block, BlockSelectWobbleHandler handler) : base()
		{
			m_block = block;
			m_handler = handler;
		}

		public override float GetCurrentOffsetX()
		{
			return m_ox;
		}

		public override float GetCurrentOffsetY()
		{
			// Lowers the block by the squashed part of a cell: with VisualScale 1 and m_sy 0.6,
			// the offset drops by 0.4.
			return m_oy - CoreGameplay.Instance.Grid.VisualScale * (1f - m_sy);
		}

		public override float GetCurrentScaleY()
		{
			return m_sy;
		}

		public override void Update()
		{
			bool draggingDst = false;

			if (CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count > 0 &&
			    CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected[CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count - 1] == m_block)
			{
				// On the first selected frame only the grab point relative to the block is stored,
				// so the block does not jump to the finger.
				if(!m_selected)
				{
					m_selected = true;
					var xtouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceX;
					var ytouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceY;
					
					m_dragX = xtouchpos - m_block.BlockPositioner.VisualX;
					m_dragY = ytouchpos - m_block.BlockPositioner.VisualY;
				}
				else
				{
					var xtouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceX;
					var ytouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceY;
					
					m_dstox = xtouchpos - m_block.BlockPositioner.VisualX - m_dragX;
					m_dstoy = ytouchpos - m_block.BlockPositioner.VisualY - m_dragY;
					draggingDst = true;
				}
				m_dsy = m_handler.PressStrength;
			}
			else if (m_selected)
			{
				// Just released: one last target is taken from the finger, then m_selected clears
				// so the following frames fall to the reset branch.
				var xtouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceX;
				var ytouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceY;
				
				m_dstox = xtouchpos - m_block.BlockPositioner.VisualX - m_dragX;
				m_dstoy = ytouchpos - m_block.BlockPositioner.VisualY - m_dragY;
				draggingDst = true;
				m_selected = false;
			}
			else
			{
				m_dstox = 0;
				m_dstoy = 0;
				draggingDst = false;
			}

			float ox, oy;
			//cap the max drag
			var diff = new Vector2(m_dstox, m_dstoy);
			float len = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y);
			// Targets beyond MaxDrag are clamped to MaxDrag in the same direction, and the grab
			// point is pulled along with the finger: with MaxDrag 0.05, a target of (0.1, 0)
			// becomes (0.05, 0).
			if (len > m_handler.MaxDrag)
			{
				diff.Normalize();
				ox = diff.x * m_handler.MaxDrag;
				oy = diff.y * m_handler.MaxDrag;

				//move the "drag anchor" basically our finger is closer to the block then
				var xtouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceX;
				var ytouchpos = CoreGameplay.Instance.Input.TabPositionWorldSpaceY;
				m_dragX = xtouchpos - m_block.BlockPositioner.VisualX - ox;
				m_dragY = ytouchpos - m_block.BlockPositioner.VisualY - oy;
			}
			else
			{
				ox = m_dstox;
				oy = m_dstoy;
			}


			//. cap the max drag aka if we released the block from a large distance, dont do aggressive tweening (aka slow return to origin) but a fast transition back to origin)
			diff = new Vector2(m_dragX, m_dragY);
			len = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y);
			// If the grab point has drifted more than MaxDrag plus one grid cell, the offset snaps
			// to zero instead of easing back slowly.
			if (len > m_handler.MaxDrag + CoreGameplay.Instance.Grid.VisualScale)
			{
				ox = 0;
				oy = 0;
				m_dstox = 0;
				m_dstoy = 0;
				draggingDst = false;
			}

			//if we stopped dragging, dont update
			if (draggingDst)
			{
				m_ox = ox;
				m_oy = oy;
			}

			//movet
			float ypos = m_block.BlockPositioner.Selected ? m_handler.CurrentReturnVelocity : m_handler.ReturnVelocity;
			if (ox > m_ox)
				m_ox += ypos * Time.deltaTime;
			
			if (oy > m_oy)
				m_oy += ypos * Time.deltaTime;
			
			if (ox < m_ox)
				m_ox -= ypos * Time.deltaTime;
			
			if (oy < m_oy)
				m_oy -= ypos * Time.deltaTime;

			// Squash is applied at once but recovers gradually toward 1. m_dsy is reset to 1 every
			// frame, so the press has to be reasserted on each frame.
			if (m_dsy > m_sy)
				m_sy += m_handler.ScaleVelocity * Time.deltaTime;
			
			if (m_dsy < m_sy)
				m_sy = m_dsy;
			
			m_dsy = 1;
		}
	}

	public bool ReturnWhileSelected;
	public float MaxDrag = 0.05f;
	public float ReturnVelocity = 0.01f;
	public float ScaleVelocity = 0.1f;
	public float PressStrength = 0.6f;
	public float CurrentReturnVelocity
	{
		get
		{
			if (!ReturnWhileSelected && CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected.Count > 0)
				return 0;
			return ReturnVelocity;
		}
	}

	void Start()
	{
		CoreGameplay.Instance.Logic.Events.NewSpawnedBlockEvent += NewSpawnedBlockEvent;
	}


	void NewSpawnedBlockEvent (Block block)
	{
		block.Information.PositionOffset.Add(OffsetInfoKey, new WobbleOffset(block, this));
	}
}
