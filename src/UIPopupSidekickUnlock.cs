/*
 * Open stores the sidekick, the header choice and the callback in static fields and opens the
 * scene. PreOpen copies them to the instance and fills the header, name and sprites. PostClose
 * then passes the shown sidekick to the stored callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows a sidekick that was just hired, unlocked or levelled up (scene "MenuPopupSidekickUnlock");
/// closing it hands the sidekick to the caller's callback.
/// </summary>
public class UIPopupSidekickUnlock : AdditiveUI
{
	[SerializeField]
	private UILabel m_labelHeader;
	[SerializeField]
	private UILabel m_labelName;
	[SerializeField]
	private UISprite m_spriteSidekick;
	[SerializeField]
	private UISprite m_spriteBackground;
	[SerializeField]
	private UIButton m_buttonClose;

	private static SidekickClientHandler.Sidekick m_pendingSidekick;
	private static bool m_pendingIsNew;
	private static Action<SidekickClientHandler.Sidekick> m_pendingClosed;

	private SidekickClientHandler.Sidekick m_sidekick;
	private Action<SidekickClientHandler.Sidekick> m_closed;

	/// <summary>
	/// The sidekick must not be null, because PreOpen reads its name and sprites.
	/// </summary>
	public static void Open(SidekickClientHandler.Sidekick sidekick, bool isNew, Action<SidekickClientHandler.Sidekick> closed)
	{
		m_pendingSidekick = sidekick;
		m_pendingIsNew = isNew;
		m_pendingClosed = closed;
		AdditiveUI.Open(HP.Scenes.PopupSidekickUnlock);
	}

	public override string GetInstanceScene()
	{
		return HP.Scenes.PopupSidekickUnlock;
	}

	private void Start()
	{
		m_buttonClose.onClick.Add(new EventDelegate(CloseThis));
	}

	protected override void PreOpen()
	{
		// The static fields are never cleared, so opening the scene without Open shows the last
		// sidekick again and reuses its callback.
		m_sidekick = m_pendingSidekick;
		m_closed = m_pendingClosed;
		m_labelHeader.text = LocText.Text(m_pendingIsNew ? "popup/sidekickunlock/new" : "popup/sidekickunlock/levelup");
		m_labelName.text = m_sidekick.Name;
		m_spriteSidekick.spriteName = m_sidekick.SpriteName;
		m_spriteBackground.spriteName = m_sidekick.BackgroundSpriteName;
	}

	protected override void PostClose()
	{
		// The callback is cleared before it runs, so it fires at most once per open.
		Action<SidekickClientHandler.Sidekick> closed = m_closed;
		m_closed = null;
		if (closed != null)
			closed(m_sidekick);
	}
}
