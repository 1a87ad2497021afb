/*
 * ResetToBeginning rewinds the clock and shows frame 0, while Play only sets the flag, so a replay
 * needs a reset first or it stops at once.
 */
using UnityEngine;

/// <summary>
/// Plays a UISprite's frames (sprite names prefix + 0, 1, ...) once at the given rate.
/// </summary>
public class NGUISpriteAnimation : MonoBehaviour
{
	[SerializeField]
	private UISprite m_sprite;
	[SerializeField]
	private string m_prefix;
	[SerializeField]
	private int m_frameCount = 1;
	[SerializeField]
	private float m_framesPerSecond = 30f;

	private float m_time;

	public bool isPlaying { get; private set; }

	public void ResetToBeginning()
	{
		m_time = 0f;
		m_sprite.spriteName = m_prefix + 0;
	}

	public void Play()
	{
		isPlaying = true;
	}

	private void Update()
	{
		if (!isPlaying)
			return;
		m_time += Time.deltaTime;
		// At 30 fps with 10 frames, 0.2 s gives frame 6; from about 0.34 s frame 10 ends playback
		// and frame 9 stays shown.
		int frame = (int)(m_time * m_framesPerSecond);
		if (frame >= m_frameCount)
			isPlaying = false;
		else
			m_sprite.spriteName = m_prefix + frame;
	}
}
