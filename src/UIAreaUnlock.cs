using UnityEngine;

/// <summary>
/// Offers to unlock the next area of the world map with its trade (scene "MenuAreaUnlock"); it
/// closes itself once the area is unlocked.
/// </summary>
public class UIAreaUnlock : AdditiveUI
{
	[SerializeField]
	private UILabel m_labelPrice;
	[SerializeField]
	private UIButton m_buttonUnlock;
	[SerializeField]
	private UIButton m_buttonClose;

	public override string GetInstanceScene()
	{
		return HP.Scenes.PopupAreaUnlock;
	}

	private void Start()
	{
		m_buttonUnlock.onClick.Add(new EventDelegate(ButtonUnlock_OnClick));
		m_buttonClose.onClick.Add(new EventDelegate(CloseThis));
	}

	protected override void PreOpen()
	{
		m_labelPrice.text = LocText.Instance.GetFormattedNumber(ClientHandler.Instance.CurrentSavegame.UnlockTrade.Price);
	}

	private void ButtonUnlock_OnClick()
	{
		ClientHandler.Instance.CurrentSavegame.UnlockNextArea(success =>
		{
			if (success)
			{
				// The map's levels refresh as after a sync, so the unlocked area opens at once.
				NotificationCenter.Post(NotificationType.SyncCompleted);
				CloseThis();
			}
		});
	}
}
