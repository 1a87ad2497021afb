/*
 * Describes one store trade: what is bought, its price and currency, and its display data. Trade
 * hands the trade to the currency handler.
 */
using Priberen.MobileFramework;
using System;
using UnityEngine;

[System.Serializable]
public class ResponseTrade : PMFNetResponseData
{
    public enum TradeResponse
    {
        Success,
        Error,
        Abort,
        Unaffordable
    }

    public string TradeId = "Error";
    public int Amount = 0;

    public string Item = "Empty";
    /// <summary>
    /// Any value other than SoftCurrency is priced in hard currency by
    /// CurrencyHandler.GetCurrencyAmount.
    /// </summary>
    public string Currency = "SoftCurrency";
    public int Price = 0;
    public int Refundable = 0;
    public bool Direct = false;

    public bool Virtual = false;
    public string Banner = string.Empty;
    public string EventId = string.Empty;
    public string Image = string.Empty;

    public void Trade(Action<TradeResponse> callback)
    {
        // Buffered before trading, so an unaffordable result can report the missing amount from
        // this trade's price and currency.
        ClientHandler.Instance.Currency.BufferTrade(this.TradeId, this);
        ClientHandler.Instance.Currency.Trade(this.TradeId, (response) =>
        {
            callback(response);
        });
    }

    public void GetBufferedImage(Action<Texture2D> callback)
    {
        ClientHandler.Instance.AvatarHandler.GetImage(Image, callback);
    }

    public static bool WasSuccess(TradeResponse response)
    {
        return response == TradeResponse.Success;
    }
}
