/*
 * One in-app purchase offer from the shop reply. The store's SKU details are attached later by
 * ShopInfoRequest. Buying and image loading are delegated to the purchase and avatar services.
 */
using System;
using Priberen.MobileFramework;
using UnityEngine;

public class ResponseIAPInfo : PMFNetResponseData
{
    public PMFInAppPurchases.SKUInfo SKUInfo { get; set; }
    public string SKU;
    public string Banner;
    public string Item;
    public string Amount;
    public string Title;
    public string Description;
    public string Image;
    public string EventId;
    public string TransactionId;

    /// <summary>
    /// Passes the SKU together with this offer to BuyProduct, and the result arrives through
    /// success.
    /// </summary>
    public void Trade(Action<ResponseTrade.TradeResponse> success)
    {
        PMF.Instance.ActiveUser.Purchases.BuyProduct(SKU, this, success);
    }

    public void GetBufferedImage(Action<Texture2D> callback)
    {
        ClientHandler.Instance.AvatarHandler.GetImage(Image, callback);
    }
}
