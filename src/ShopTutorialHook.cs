/// <summary>
/// The item shop's first showing: once the player has seen the shop, a restart goes through it.
/// </summary>
public class ShopTutorialHook : MetaTutorialBaseHook
{
	protected override void OnPrepare(params object[] args)
	{
		Solve();
	}

	protected override bool CanApply()
	{
		return true;
	}

	protected override string GetTutorialKey()
	{
		return "Metagame_Shop_Tutorial";
	}

	public override StartBehaviour GetStartBehaviour()
	{
		return StartBehaviour.OnShopLoad;
	}
}
