using UnityEngine;

/// <summary>
/// The dialog shown when play energy is missing (scene "MenuPlayenergy"): refill it with its
/// trade, or leave.
/// </summary>
public class UIPlayEnergyRefill : AdditiveUI
{
	[SerializeField]
	private UILabel m_labelPrice;
	[SerializeField]
	private UIButton m_buttonRefill;

	public override string GetInstanceScene()
	{
		return HP.Scenes.MenuPlayenergy;
	}

	private void Start()
	{
		m_buttonRefill.onClick.Add(new EventDelegate(ButtonRefill_OnClick));
	}

	protected override void PreOpen()
	{
		ResponseTrade trade = ClientHandler.Instance.Store.EnergyRefillTrade;
		m_labelPrice.text = trade != null ? LocText.Instance.GetFormattedNumber(trade.Price) : string.Empty;
	}

	private void ButtonRefill_OnClick()
	{
		m_buttonRefill.isEnabled = false;
		ClientHandler.Instance.Store.RefillEnergy(() =>
		{
			m_buttonRefill.isEnabled = true;
			CloseThis();
		});
	}
}
