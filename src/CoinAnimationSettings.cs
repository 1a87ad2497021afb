using UnityEngine;

/// <summary>
/// Base for coin animations; subclasses receive every soft-currency change as a float.
/// </summary>
public abstract class CoinAnimationSettings : MonoBehaviour
{
	/// <summary>
	/// This defines which CoinParticleSystem should be techically 
	/// used to perform the desired coin animation.
	/// </summary>
	[SerializeField]
	protected CoinAnimations.CoinParticleSystem coinParticleSystem;

	protected int reward;

	/// <summary>
	/// The PlayerCurrency gets passed onto <see cref="UpdateCurrency"/>
	/// on every <see cref="Setup"/> call.
	/// </summary>
	private int PlayerCurrency
	{
		get { return ClientHandler.Instance.Currency.CurrentCurrency.CurrentSoftCurrency; }
	}

	private void Awake()
	{
		// Subscribed in Awake, so ClientHandler.Instance must already exist when this object
		// wakes.
		ClientHandler.Instance.Currency.OnCurrencyUpdate += UpdateCurrency;
	}

	private void OnDestroy()
	{
		// During shutdown the handler may already be gone, so unsubscribing is skipped then.
		if (ClientHandler.Instance != null)
			ClientHandler.Instance.Currency.OnCurrencyUpdate -= UpdateCurrency;
	}

	/// <summary>
	/// Triggers when the currency gets updated. Calls <see cref="UpdateCurrency"/>.
	/// </summary>
	/// <param name="data">Data.</param>
	void UpdateCurrency(ResponseCurrencyData data)
	{
		UpdateCurrency((float)data.CurrentSoftCurrency);
	}

	/// <summary>
	/// Updates the currency.
	/// </summary>
	/// <param name="playerCurrency">Player currency.</param>
	protected abstract void UpdateCurrency(float playerCurrency);

	public virtual void Deactivate()
	{
		coinParticleSystem.gameObject.SetActive(false);
	}

	public virtual void Setup(int reward)
	{
		this.reward = reward;
		// Pushes the current balance right away instead of waiting for the next currency update.
		UpdateCurrency(PlayerCurrency);
	}
}
