/*
 * Dims a block's sprites toward a target brightness over time. Start subscribes to the block's
 * visual-change event and then fires it once, so the sprite arrays are filled before Update first
 * uses them; later visual swaps refresh them the same way. Update eases the current fade toward
 * the target set through FadeAmount, forces full brightness while splash time runs, and reapplies
 * the colour to every cached sprite.
 */
using UnityEngine;

public class BlockFadeoutHandler : MonoBehaviour 
{
	private Block m_block;
	private tk2dBaseSprite[] m_bufferedTk2dSprites;
	private tk2dSpriteValues[] m_bufferedTk2dSpriteValues;
	private Color m_savedColor;

	public float FadeoutVelocity = 0.5f;

	private float m_fadeAmount = 1f;
	private float m_dstFadeAmount = 1f;
		
	public float FadeAmount
	{
		set
		{
			m_dstFadeAmount = value;
		}
	}


	void Start()
	{
		m_block = gameObject.GetComponent<Block>();
		m_block.BlockVisual.VisualChangedEvent += visualChangedEvent;
		m_block.BlockVisual.FireVisualEvent();
		m_block.FadeHandler.Notify(this);
	}

	void Update()
	{
		if (GameStateHandler.Instance.SplashTime.Running)
			m_dstFadeAmount = 1;

		if (m_fadeAmount == m_dstFadeAmount)
			return;

		m_fadeAmount = Mathf.MoveTowards(m_fadeAmount, m_dstFadeAmount, FadeoutVelocity * Time.deltaTime);
		updateFade();
	}


	void visualChangedEvent (GameObject visual)
	{
		m_bufferedTk2dSprites = visual.GetComponentsInChildren<tk2dBaseSprite>(true);
		m_bufferedTk2dSpriteValues = visual.GetComponentsInChildren<tk2dSpriteValues>(true);
		updateFade();
	}

	
	private void updateFade()
	{
		foreach(var sprite in m_bufferedTk2dSprites)
		{
			sprite.color = getColor(sprite.color);
		}
		foreach(var sprite in m_bufferedTk2dSpriteValues)
		{
			sprite.SpriteColor = getColor(sprite.SpriteColor);
		}
	}

	private Color getColor(Color original)
	{
		// Fade is written equally into R, G and B, so 0.5 gives (0.5, 0.5, 0.5) while the sprite
		// keeps its own alpha; any earlier tint is replaced.
		return new Color(m_fadeAmount, m_fadeAmount, m_fadeAmount, original.a);
	}
}
