/*
 * Animates a block's drop toward its destination height on each physics step, with gravity, one
 * bounce and a squash-and-stretch wobble. It first waits for an optional spawn effect to finish
 * and takes over its exit velocity. Each step writes the falling height plus the squish offset
 * into the positioner's VisualY. On the final landing it marks the positioner OnPosition and plays
 * the landing sound.
 */
using UnityEngine;

public class BlockFalling : MonoBehaviour {
	
	public float Gravity = 0.001f;
	public float Bounciness = 0.3f;
	public float Flexibility = 70.0f;
	public float Firmness = 0.2f;
	public float Impuls = 0.1f;
	public float RandomImpuls = 0.05f;
	
	
	/// <summary>
	/// Squish phase; a negative value means no squish is running.
	/// </summary>
	private float m_fK = -1.0f;
	private float m_fImpuls;
	private float m_fOffsetY;
	
	private float m_fVisualY = -1.0f;
    private float m_fVisualYVelocity = 0.0f;
	/// <summary>
	/// Squish amplitude at the start of a squish; it decays by Firmness per unit of phase.
	/// </summary>
	private float m_startIdle = 2.0f;
	private bool m_bBounced = false;
	
	private BlockPositioner m_positioner;
	private Block m_block;
    private AbstractBlockSpawnEffect m_spawningEffect;

	// Use this for initialization
	private void Start () {
        GetComponent<Block>().Events.BlockDstPositionChangeEvent += NewBlockDstPosition;
		m_positioner = GetComponent<Block>().BlockPositioner;
		m_block = GetComponent<Block>();
		m_bBounced = false;
		m_fVisualYVelocity = 0.0f;
		m_fK = -1.0f;
		m_fVisualY = m_positioner.VisualY;
        if (!m_block.SpawnedInPlace) {
            m_spawningEffect = m_block.gameObject.GetComponent<AbstractBlockSpawnEffect>();
        }
	}

    private void Destroyed() {
        GetComponent<Block>().Events.BlockDstPositionChangeEvent -= NewBlockDstPosition;
    }

	public void NewBlockDstPosition(BlockPositioner positioner) {
	}

	public void FixedUpdate() {
        // A paused logic clock freezes both falling and squishing.
        if (CoreGameplay.Instance.CustomTime.Logic.TimeScale == 0.0f) {
            return;
        }
        if (m_spawningEffect != null) {
            if (m_spawningEffect.Finished) {
                m_block.BlockVisual.Active = true;
                m_block.BlockVisual.Reatach();
                m_block.BlockVisual.CurrentTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                m_block.BlockVisual.CurrentTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                m_fK = 0.0f;
                // Hand-off from the spawn effect: its velocity starts a squish, and because
                // m_bBounced is already true the next contact snaps into place.
                m_startIdle = -m_spawningEffect.GetCurrentVelocity() * Flexibility;
                m_fImpuls = Random.Range(Impuls - RandomImpuls, Impuls + RandomImpuls);
                m_fVisualY += 0.001f;
                // The two negations cancel, so the new velocity is the effect's velocity times
                // Bounciness.
                m_fVisualYVelocity = -m_spawningEffect.GetCurrentVelocity() * -Bounciness;
                m_bBounced = true;
                CoreGameplay.Instance.Grid.Events.NotifyBlockBounced(m_block.Container);
                m_spawningEffect = null;
            }
            else {
                return;
            }
        }

		squishUpdate();
        if (m_positioner.DstVisualY < m_fVisualY) {
            // Velocity grows by Gravity each step and is subtracted from the height; with the
            // default 0.001 the block drops 0.001, 0.002, 0.003 and so on.
            m_fVisualYVelocity += Gravity;
            m_fVisualY -= m_fVisualYVelocity;
            // Passing the destination counts as a contact: after one bounce the block snaps to the
            // target and is reported landed, otherwise it bounces.
            if (m_positioner.DstVisualY > m_fVisualY) {
                if (m_bBounced) {
                    m_fVisualY = m_positioner.DstVisualY;
					m_positioner.OnPosition = true;
                    if (BlockSFXHandler.Instance != null) {
                        BlockSFXHandler.Instance.OnLandedBlock(m_block);
                    }
                }
                else {
                    m_fK = 0.0f;
					m_startIdle = m_fVisualYVelocity * Flexibility;
                    m_fImpuls = Random.Range(Impuls - RandomImpuls, Impuls + RandomImpuls);
                    // The overshooting step is undone and the velocity reversed and damped; a
                    // contact at 0.05 with the defaults starts the squish at 0.05 * 70 = 3.5 and
                    // sets the velocity to -0.015, lifting the block until gravity wins again.
                    m_fVisualY += m_fVisualYVelocity;
                    m_fVisualYVelocity *= -Bounciness;
                    m_bBounced = true;
                    CoreGameplay.Instance.Grid.Events.NotifyBlockBounced(m_block.Container);
                }
            }
        }
        else {
            // At or below the target no fall runs, and the bounce state resets for the next drop.
            m_bBounced = false;
            m_fVisualYVelocity = 0.0f;
        }
		
		m_positioner.VisualY = m_fVisualY + m_fOffsetY;
	}
	
	private void squishUpdate() {
		if (m_fK < 0.0f) { return; }
		
		// The phase advances by the random impulse drawn between Impuls - RandomImpuls and Impuls
		// + RandomImpuls, which is 0.05 to 0.15 with the defaults.
		m_fK += m_fImpuls;
		float sinK = Mathf.Sin(m_fK);
		// The amplitude falls linearly with phase; starting at 3.5 with Firmness 0.2 it reaches
		// zero at phase 17.5, about 175 steps at impulse 0.1, and then the squish ends.
		float sqK = m_startIdle - m_fK * Firmness;
        if (sqK < 0) {sqK = 0.0f; m_fOffsetY = 0.0f; m_fK = -1.0f; return;}
		// X widens as Y flattens by the same amount, and the offset below pushes the visual down
		// by a fifth of the deformation, scaled by the block size.
		float scaleX = 1.0f + sqK * CoreGameplay.Instance.Grid.VisualScale * sinK;
		float scaleY = 1.0f - sqK * CoreGameplay.Instance.Grid.VisualScale * sinK;
        if (m_block.BlockVisual.Current != null) {
            m_block.BlockVisual.CurrentTransform.localScale = new Vector2(scaleX, scaleY);
        }
        m_fOffsetY = CoreGameplay.Instance.m_fBlockScale * sqK * CoreGameplay.Instance.Grid.VisualScale * sinK * -1.0f/5.0f;
	}
}
