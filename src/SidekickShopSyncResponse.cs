/*
 * Shared base for sidekick shop replies: messages plus shop state.
 */
using Priberen.MobileFramework;

public class SidekickShopSyncResponse : PMFNetResponseData
{
    public ResponseMessageList messages = new ResponseMessageList();
    public RsSidekickShopInfo sidekickShopData = new RsSidekickShopInfo();
}
