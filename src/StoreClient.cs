/*
 * Runs the game's store operations: shop-info requests, buying an energy refill, affordability
 * checks and trade lookups. Create builds the instance from event data, trades and item-offer
 * balancing. The first shop-info response is cached for later calls. The energy refill goes
 * through a network request when OnlineRequestSwitch.UseOnlineRequest is set; otherwise it is
 * settled against local currency and queued in OfflineDataCache.
 */
using Priberen.MobileFramework;
using System;
using UnityEngine;

public class StoreClient
{

    public const string BuyPlayEnergyRequest = "buyPlayEnergy";

    /// <summary>
    /// Set by the first shop-info response. After that, RequestShopInfo answers from here without
    /// sending a request.
    /// </summary>
    private ResponseShopInfo shopInfo = null;

    public ResponseEventsInfo CurrentEvents = new ResponseEventsInfo();

    public ResponseTrade EnergyRefillTrade { get; private set; }

    public ResponseTrade MoreMovesTrade { get; private set; }

    private ItemOffers itemOffers;

    public event Action<string> OnStoreRequest;

    public enum StoreType
    {
        donut_store,
        coin_store,
        sidekick_store,
    }

    /// <summary>
    /// The constructor is private, so instances come only from here. The constructor runs SetEvents
    /// before the initializer assigns the trades and item offers.
    /// </summary>
    public static StoreClient Create(ResponseEventsInfo events, TradesReponse trades, ItemOfferBalancing itemOfferBalancing)
    {
        return new StoreClient(events)
        {
            EnergyRefillTrade = trades.FillPlayEnergy,
            MoreMovesTrade = trades.MoreMovesTrade,
            itemOffers = new ItemOffers(trades.ItemOffers, itemOfferBalancing),
        };
    }

    private StoreClient(ResponseEventsInfo events)
    {
        SetEvents(events);
    }

    private void SetEvents(ResponseEventsInfo events)
    {
        // CurrentEvents starts as an empty ResponseEventsInfo and is replaced only when HasChanged
        // reports a difference.
        if (CurrentEvents.HasChanged(events))
        {
            CurrentEvents = events;
        }
    }

    public void RequestShopInfo(Action<ResponseShopInfo> callback)
    {
        var store = GetStore();
        // Raised on every call, including cache hits. The callback runs synchronously on a hit and
        // otherwise when the response arrives.
        if (OnStoreRequest != null)
        {
            OnStoreRequest(store);
        }
        
        if (shopInfo == null) {
            RequestShopInfoAzync(store, callback);
        } else {
            callback(shopInfo);
        }
    }

    private string GetStore()
    {
        // The result is always "coin_store_android".
        var store = StoreType.coin_store.ToString();
        store += "_android";
        return store;
    }

    private void RequestShopInfoAzync(string store, Action<ResponseShopInfo> Callback)
    {
        new ShopInfoRequest(store, res =>
        {
            // The response is cached before the callback runs, so a callback that calls
            // RequestShopInfo again is answered from the cache. Calls made before the first
            // response arrives each send their own request.
            shopInfo = res;
            Callback(res);
        });
    }

    public void RefillEnergy(Action ResponseReceivedCallback)
    {
        if (OnlineRequestSwitch.UseOnlineRequest) {
            var request = new PMFNetRequest<PMFNetRequestData, ResponseMessageList>(
                          BuyPlayEnergyRequest,
                          (response) =>
                          {
                              // On insufficient currency, the shortfall is recorded from the
                              // buffered "FillPlayEnergy" trade before the error handler is told.
                              if (response.Error == (int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT)
                              {
                                  NotifyUnaffordableTrade(ClientHandler.Instance.Currency.GetBufferedTrade("FillPlayEnergy"));
                              }

                              // This runs for every response, successful or not, and before the
                              // currency and messages are updated.
                              ResponseReceivedCallback();
                              if (response.Success)
                              {
                                  if (EnergyRefillTrade != null)
                                  {
                                      //we need to update the currency and notify the PurchaseReceived event-handler
                                      var info = new CurrencyHandler.PurchaseInfo(1, "FillPlayEnegy", EnergyRefillTrade.Price, EnergyRefillTrade.Currency);
                                      ClientHandler.Instance.Currency.NotifyPurchase(info);
                                  }
                                  ClientHandler.Instance.UpdateMessages(response.Data);

                              }
                          },
                          null);
            request.Send();
        } else {
            // The offline path checks affordability locally, queues the request for later sending,
            // and applies the purchase right away. The callback always runs afterwards.
            if (ClientHandler.Instance.Currency.IsAffordable(EnergyRefillTrade)) {           
                OfflineDataCache.Instance.AddRequest(BuyPlayEnergyRequest, null, false, 0, null);
                var sync = new GameDataSync();
                var info = new CurrencyHandler.PurchaseInfo(1, "FillPlayEnegy", EnergyRefillTrade.Price, EnergyRefillTrade.Currency);
                ClientHandler.Instance.Currency.NotifyPurchase(info);
            } else {
                NotifyUnaffordableTrade(ClientHandler.Instance.Currency.GetBufferedTrade("FillPlayEnergy"));
            }
            ResponseReceivedCallback();

        }
    }

    void NotifyUnaffordableTrade(ResponseTrade trade)
    {
        if (trade != null)
        {
            // The amount is only stored when a trade exists. The error handler is notified even
            // when the trade is null.
            ClientHandler.Instance.LastMissingCurrencyAmount = GetMissingCurrencyAmount(trade);
        }
        ClientErrorHandler.Instance.NotifyUnaffordableTrade(trade);
    }

    int GetMissingCurrencyAmount(ResponseTrade trade)
    {
        // For example, price 50 with 30 held gives 20. The result is zero or negative when the
        // holding already covers the price.
        var needed = trade.Price;
        var have = ClientHandler.Instance.Currency.GetCurrencyAmount(trade.Currency);
        return needed - have;
    }

    public bool CanUserAfford(ResponseTrade trade)
    {
        // Only "HardCurrency" and "SoftCurrency" are recognised, and any other currency returns
        // false. The check is inclusive: price 100 with 100 held is affordable.
        if (trade.Currency.Equals("HardCurrency"))
        {
            return ClientHandler.Instance.Currency.CurrentCurrency.HardCurrency >= trade.Price;
        }

        if (trade.Currency.Equals("SoftCurrency"))
        {
            return ClientHandler.Instance.Currency.CurrentCurrency.CurrentSoftCurrency >= trade.Price;
        }

        return false;
    }

    public ResponseTrade GetItemOfferTrade(int level)
    {
        return itemOffers.GetOffer(level);
    }

    public ResponseTrade GetItemOfferTrade(string tradeID)
    {
        return itemOffers.GetOfferTrade(tradeID);
    }

    public ResponseTrade GetTrade(string tradeID)
    {
        // A tradeID that is not listed here returns null.
        switch (tradeID)
        {
            case "MoreMoves":
                return MoreMovesTrade;
            case "IAMACHEAT0R":
                ResponseTrade cheat = new ResponseTrade();
                cheat.Item = "SoftCurrency";
                cheat.Amount = 5000;
                cheat.Currency = "SoftCurrency";
                cheat.Price = 0;
                cheat.Direct = true;
                return cheat;
            default:
                return null;
        }
    }
}
