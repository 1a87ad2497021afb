/*
 * Polls mouse button 0 once per Update and stores the tap state and positions for the rest of the
 * frame. On the release frame it raises OnTabReleased and runs the queued one-shot callbacks. It
 * also works out a world position scaled to screen height. A lock counter makes every getter
 * report no tap and zero positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameInput
{
	private bool m_trackedUnityTab;
	/// <summary>
	/// A counter rather than a flag, so nested locks need an equal number of unlocks.
	/// </summary>
	private int m_lock;
	private Touch m_currentTouch;

	private bool m_bufferedTab;
	private float m_bufferedX;
	private float m_bufferedY;
	private float m_lastBufferedX;
	private float m_lastBufferedY;
	private float m_bufferedWorldX;
	private float m_bufferedWorldY;

	private List<Action> m_waitingforTab = new List<Action>();

	public event Action OnTabReleased;

	public bool IsRealTab { get { return m_trackedUnityTab; } }
	/// <summary>
	/// Every lock or unlock, including the final unlock, also clears the block selection.
	/// </summary>
	public bool LockInput { get { return m_lock > 0; } set { if(value) m_lock++; else m_lock--; CoreGameplay.Instance.Logic.BlockSelection.CleanClear(); } }
	public float TabPositionX { get { return LockInput ? 0 : m_bufferedX; } }
	public float TabPositionY { get { return LockInput ? 0 : m_bufferedY; } }
	public float LastTabPositionX { get { return LockInput ? 0 : m_lastBufferedX; } }
	public float LastTabPositionY { get { return LockInput ? 0 : m_lastBufferedY; } }
	public float TabPositionWorldSpaceX { get { return LockInput ? 0 : m_bufferedWorldX; } }
	public float TabPositionWorldSpaceY { get { return LockInput ? 0 : m_bufferedWorldY; } }
	public bool IsTab { get { return LockInput ? false : m_bufferedTab; } }

	public void WaitforNextTab(Action tab)
	{
		// The callback runs once, on the next release, and is then forgotten.
		m_waitingforTab.Add(tab);
	}

	public void Update()
	{
		// Unity Input
		bool lastUnityTab = m_trackedUnityTab;
		m_trackedUnityTab = Input.GetMouseButton(0);

		// Buffer Input
		if(lastUnityTab && !m_trackedUnityTab)
		{
			if(OnTabReleased != null) OnTabReleased();

			// this avoids complex execution patterns like tab -> waitfortab(begin) -> waitfortab(cancel) -> tab -> executes all but the one we canceled.
			List<Action> actionCopy = new List<Action>(m_waitingforTab);
			// Because the list is cleared before the copy runs, callbacks added during these calls
			// wait for the release after this one.
			m_waitingforTab.Clear();
			foreach(var action in actionCopy)
			{
				action();
			}
		}

		m_bufferedTab = m_trackedUnityTab;
		m_lastBufferedX = m_bufferedX;
		m_lastBufferedY = m_bufferedY;
		m_bufferedX = Input.mousePosition.x;
		m_bufferedY = Input.mousePosition.y;

		// Set last position to the same place, if no tab
		if(!lastUnityTab)
		{
			// On the first frame of a press the last position equals the current one, so the drag
			// delta starts at 0.
			m_lastBufferedX = m_bufferedX;
			m_lastBufferedY = m_bufferedY;
		}

		// Both axes are scaled by 2/height around the screen center. On 1920×1080, x 1500 gives
		// 1.0 and y 810 gives 0.5. While locked, the positions read 0.
		m_bufferedWorldX = (TabPositionX - Screen.width / 2) * ((2f) / (Screen.height));
		m_bufferedWorldY = (TabPositionY - Screen.height / 2) * ((2f) / (Screen.height));
	}
}
