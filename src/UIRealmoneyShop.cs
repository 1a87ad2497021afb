using UnityEngine;

/// <summary>
/// The real-money shop (scene "MenuRealmoneyShop"): one item per product of the coin store.
/// </summary>
public class UIRealmoneyShop : AdditiveUI
{
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private UIRealmoneyShopItem m_itemPrefab;

	public override string GetInstanceScene()
	{
		return HP.Scenes.RealMoneyShop;
	}

	public static void Open()
	{
		AdditiveUI.Open(HP.Scenes.RealMoneyShop);
	}

	/// <summary>
	/// Opened when a trade lacked currency, so the player can buy more.
	/// </summary>
	public static void OpenForMissingCurrency()
	{
		AdditiveUI.Open(HP.Scenes.RealMoneyShop);
	}

	protected override void PreOpen()
	{
		ClientHandler.Instance.Store.RequestShopInfo(info =>
		{
			foreach (Transform child in m_grid.GetChildList())
				Destroy(child.gameObject);
			foreach (ResponseIAPInfo iap in info.IAPs)
				NGUITools.AddChild(m_grid.gameObject, m_itemPrefab.gameObject).GetComponent<UIRealmoneyShopItem>().SetValues(iap, info.RunningEvent);
			m_grid.Reposition();
		});
	}
}
