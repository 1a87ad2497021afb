/*
 * Shows how many sidekicks the player owns against how many the shop lists, filling a localized
 * template with both counts. It refreshes at start, on sidekick changes and on locale changes.
 */
using UnityEngine;

public class SidekickCountLabel : MonoBehaviour 
{
	[SerializeField] private UILabel label;
	/// <summary>
	/// The template receives the owned count first and the shop count second.
	/// </summary>
	[SerializeField] private string localizationKey = "sidekick/count_message";

	void Start()
	{
		SidekickClientHandler.Instance.OnChanged += UpdateLabel;
		LocText.OnLocaleChanged += UpdateValuesOnLocaleChange;
		// Force 1st time, because sometimes SidekicksHandler is already got data from server, then call OnChanged
		UpdateLabel();
	}

	void OnDestroy()
	{
		if (SidekickClientHandler.Instance != null)
		{
			SidekickClientHandler.Instance.OnChanged -= UpdateLabel;
		}
		LocText.OnLocaleChanged -= UpdateValuesOnLocaleChange;
	}

	void UpdateLabel()
	{
		RsSidekickShopInfo data = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData;
		int playerSidekicks = data.PlayerSidekicks.Length;
		int shopSidekicks = data.ShopSidekicks.Length;
		label.text = LocText.Text(localizationKey, playerSidekicks.ToString(), shopSidekicks.ToString());
	}

	void UpdateValuesOnLocaleChange(string newLocale)
	{
		UpdateLabel();
	}
}
