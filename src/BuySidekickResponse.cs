/*
 * Buy-sidekick reply: shop sync data plus the purchased sidekick's record.
 */
using Priberen.MobileFramework;

public class BuySidekickResponse : SidekickShopSyncResponse
{
	public  RsSidekickShopInfo.Sidekick boughtSidekick = new RsSidekickShopInfo.Sidekick();
}
