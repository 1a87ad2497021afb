/// <summary>
/// The real-money shop (scene "MenuRealmoneyShop").
/// </summary>
public class UIRealmoneyShop : AdditiveUI
{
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
}
