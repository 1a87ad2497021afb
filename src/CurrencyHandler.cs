/*
 * Tracks the player's current currency snapshot and runs trades. Currency updates arrive either as
 * messages claimed by the filter registered with the MessagingHandler, or pushed directly through
 * PushCurrencyData. In both cases a changed snapshot is stored and OnCurrencyUpdate is raised.
 * Trade sends the request online or, offline, checks affordability locally and queues the request,
 * then buffers the trade, raises OnPurchase and reports the outcome to the callback. Buffered
 * trades let an unaffordable result report how much currency is missing.
 */
using System.Collections.Generic;

public class CurrencyHandler
{
    public delegate void ResponseHandler(ResponseTrade.TradeResponse success);
    public delegate void TradeGetHandler(ResponseTrade trade);

    public const string TradeRequest = "trade";
    private const string UpdateCategory = "update";
    private const string UpdateSubject = "currency";

    public event System.Action<ResponseCurrencyData> OnCurrencyUpdate;
    public event System.Action<PurchaseInfo> OnPurchase;

    /// <summary>
    /// Id of the last currency message applied, so a repeated message is claimed without being
    /// applied again.
    /// </summary>
    private string m_lastUpdatedID;

    public ResponseCurrencyData CurrentCurrency { get; private set; }
    /// <summary>
    /// Last known trade per trade id, filled by BufferTrade and read when an unaffordable result
    /// needs its price and currency.
    /// </summary>
    private Dictionary<string, ResponseTrade> m_bufferedTrades = new Dictionary<string, ResponseTrade>();

    public static CurrencyHandler Create(MessagingHandler messagingHandler)
    {
        return new CurrencyHandler(messagingHandler);
    }

    private CurrencyHandler(MessagingHandler messagingHandler)
    {
        messagingHandler.RegisterFilter(messagingFilter);
    }

    /// <summary>
    /// Returns true to claim a message, false to leave it for other filters. Only category update
    /// with subject currency is claimed, and its JSON body is read as a ResponseCurrencyData.
    /// </summary>
    private bool messagingFilter(ResponseMessage message)
    {
        if (!message.Subject.Equals(UpdateSubject) || !message.Category.Equals(UpdateCategory))
        {
            return false;
        }

        if (message.MessageId.Equals(m_lastUpdatedID))
        {
            return true;
        }

        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseCurrencyData>(message.Message);

        m_lastUpdatedID = message.MessageId;

        PushCurrencyData(data);

        return true;
    }

    public void PushCurrencyData(ResponseCurrencyData data)
    {
        // The first snapshot is always taken. Later ones replace it only when IsChanged on the
        // current snapshot reports a difference, so an unchanged push raises no event.
        if (CurrentCurrency != null && !CurrentCurrency.IsChanged(data))
        {
            return;
        }

        CurrentCurrency = data;
        ThrowCurrencyChangeEvent();
    }

    /// <summary>
    /// pseudoItem, when given, replaces the trade's item name in the purchase notification; the
    /// callback may be null.
    /// </summary>
    public void Trade(string tradeID, ResponseHandler callback = null, string pseudoItem = null)
    {
        var tradeRequestData = new Priberen.MobileFramework.PMFRequestTextData
        {
            Text = tradeID
        };

        if (OnlineRequestSwitch.UseOnlineRequest)
        {
            var request = new Priberen.MobileFramework.PMFNetRequest<Priberen.MobileFramework.PMFRequestTextData, TradeRequestResponse>(TradeRequest,
                (response) =>
                {
                    if (response.Success)
                    {
                        // The server's trade record is buffered and announced before the callback
                        // runs, and the messages returned with the trade are passed on after it.
                        BufferTrade(tradeID, response.Data.trade);
                        NotifyPurchase(pseudoItem, response.Data.trade);
                        if (callback != null)
                        {
                            callback(ResponseTrade.TradeResponse.Success);
                        }
                        ClientHandler.Instance.UpdateMessages(response.Data.getMessages);
                    }
                    else if (response.Error == (int)ErrorCode.TRADE_CURRENCY_INSUFFICIENT) // unaffordable
                    {
                        NotifyUnaffordableTrade(tradeID);
                        if (callback != null)
                        {
                            callback(ResponseTrade.TradeResponse.Unaffordable);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(ResponseTrade.TradeResponse.Error);
                        }
                    }
                }, tradeRequestData);
            request.Send();
        }
        // "offline" mode
        else
        {
            // Offline, the trade comes from the local store and affordability is checked against
            // the local snapshot, so an unknown trade id is reported as unaffordable.
            var trade = ClientHandler.Instance.Store.GetTrade(tradeID);
            if (trade != null && ClientHandler.Instance.Currency.IsAffordable(trade))
            {
                // The request is queued for later delivery, and a GameDataSync is started at once;
                // its constructor begins a sync when the sync server is available.
                OfflineDataCache.Instance.AddRequest(TradeRequest, tradeRequestData, false, 0);
                new GameDataSync();

                BufferTrade(tradeID, trade);
                NotifyPurchase(pseudoItem, trade);
                if (callback != null)
                {
                    callback(ResponseTrade.TradeResponse.Success);
                }
            }
            else
            {
                NotifyUnaffordableTrade(tradeID);
                if (callback != null)
                {
                    callback(ResponseTrade.TradeResponse.Unaffordable);
                }
            }
        }
    }

    void NotifyUnaffordableTrade(string tradeID)
    {
        // For a buffered trade the missing amount is computed from its price. Otherwise the
        // missing amount is reset to 0 and the error handler receives null.
        if (m_bufferedTrades.ContainsKey(tradeID))
        {
            NotifiyExistingUnaffordableTrade(tradeID);
        }
        else
        {
            ClientHandler.Instance.LastMissingCurrencyAmount = 0;
            ClientErrorHandler.Instance.NotifyUnaffordableTrade(null);
        }
    }

    void NotifyPurchase(string pseudoItem, ResponseTrade trade)
    {
        PurchaseInfo purchase;
        if (pseudoItem == null)
        {
            purchase = new PurchaseInfo(trade.Amount, trade.Item, trade.Price, trade.Currency);
        }
        else
        {
            purchase = new PurchaseInfo(trade.Amount, pseudoItem, trade.Price, trade.Currency);
        }
        NotifyPurchase(purchase);
    }

    void NotifiyExistingUnaffordableTrade(string tradeID)
    {
        var trade = m_bufferedTrades[tradeID];
        ClientHandler.Instance.LastMissingCurrencyAmount = GetMissingCurrencyAmount(trade);
        ClientErrorHandler.Instance.NotifyUnaffordableTrade(trade);
    }


    /// <summary>
    /// Price minus the current balance in the trade's currency: price 100 with 60 held gives 40.
    /// The result is zero or negative when the balance already covers the price.
    /// </summary>
    private int GetMissingCurrencyAmount(ResponseTrade trade)
    {
        var requiredAmount = trade.Price;
        var currentAmount = ClientHandler.Instance.Currency.GetCurrencyAmount(trade.Currency);
        return requiredAmount - currentAmount;
    }


    public void BufferTrade(string id, ResponseTrade trade)
    {
        if (m_bufferedTrades.ContainsKey(id))
        {
            m_bufferedTrades[id] = trade;
        }
        else
        {
            m_bufferedTrades.Add(id, trade);
        }
    }

    public ResponseTrade GetBufferedTrade(string id)
    {
        if (m_bufferedTrades.ContainsKey(id))
        {
            return m_bufferedTrades[id];
        }

        return null;
    }

    public void NotifyPurchase(PurchaseInfo purchase)
    {
        if (OnPurchase != null)
        {
            OnPurchase(purchase);
        }
    }

    public void ThrowCurrencyChangeEvent()
    {
        if (OnCurrencyUpdate != null)
        {
            OnCurrencyUpdate(CurrentCurrency);
        }
    }

    /// <summary>
    /// Changes the temporary soft-currency adjustment on the snapshot held by
    /// ClientHandler.Instance.Currency, then raises that handler's update event. The adjustment
    /// counts in CurrentSoftCurrency only offline.
    /// </summary>
    public void AddCurrency(int amount)
    {
        ClientHandler.Instance.Currency.CurrentCurrency.tempSoftCurrencyChanges += amount;
        ClientHandler.Instance.Currency.ThrowCurrencyChangeEvent();
    }

    public void SpendCurrency(int amount)
    {
        AddCurrency(-amount);
    }

    /// <summary>
    /// Only the exact string SoftCurrency selects soft currency; any other value, null included,
    /// reads hard currency. CurrentCurrency must already be set.
    /// </summary>
    public int GetCurrencyAmount(string currencyType)
    {
        return currencyType == "SoftCurrency" ? CurrentCurrency.CurrentSoftCurrency : CurrentCurrency.HardCurrency;

    }

    public bool IsAffordable(ResponseTrade trade)
    {
        var currency = trade.Currency;
        var amount = GetCurrencyAmount(currency);
        var price = trade.Price;

        return amount >= price;
    }

    /// <summary>
    /// IsTrade is set true by the constructor and is the only property that can be written
    /// afterwards.
    /// </summary>
    public class PurchaseInfo
    {
        public PurchaseInfo(int amount, string item, int price, string currency)
        {
            Item = item;
            Amount = amount;
            Currency = currency;
            Price = price;
            IsTrade = true;
        }

        public string Item { get; private set; }
        public int Amount { get; private set; }
        public string Currency { get; private set; }
        public int Price { get; private set; }
        public bool IsTrade { get; set; }
    }
}
