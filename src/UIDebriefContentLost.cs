/*
 * Plays the level-lost sound on the first Init only; the flag keeps later calls silent.
 */
using DarkTonic.MasterAudio;

using Galvomex;

using UnityEngine;

public class UIDebriefContentLost : MonoBehaviour
{
	private bool m_bShown;

	private void Start()
	{
	}

	public void Init(MainGameClient.DebriefData data)
	{
		if (!m_bShown)
		{
			SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Maingame/Maingame_Level_Lost", false);
		}
		m_bShown = true;
	}
}
