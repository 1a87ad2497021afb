using UnityEngine;

/// <summary>
/// The play energy label. While a lost level's energy is being taken away, it shows one more
/// than the real amount.
/// </summary>
public class UIPlayEnergy : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	private int m_increment;

	private void OnEnable()
	{
		ClientHandler.Instance.Currency.OnCurrencyUpdate += Currency_OnCurrencyUpdate;
		UpdateLabel();
	}

	private void OnDisable()
	{
		if (ClientHandler.Instance != null)
			ClientHandler.Instance.Currency.OnCurrencyUpdate -= Currency_OnCurrencyUpdate;
	}

	public void UseAmountIncremented()
	{
		m_increment = 1;
		UpdateLabel();
	}

	public void ShowRealAmount()
	{
		m_increment = 0;
		UpdateLabel();
	}

	private void Currency_OnCurrencyUpdate(ResponseCurrencyData data)
	{
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		ResponseCurrencyData currency = ClientHandler.Instance.Currency.CurrentCurrency;
		if (currency != null)
			m_label.text = (currency.PlayEnergyData.CurrentEnergy + m_increment).ToString();
	}
}
