/*
 * Fetches shop data for a store and fills in store details for its in-app offers before returning
 * it. The constructor sends the request at once, and a failed request gives the callback null. A
 * successful reply passes to SKUInfoUpdater. That class asks the purchase service about every
 * listed SKU and, when the SKU update event fires, copies each SKUInfo onto its offer and then
 * hands the completed shop data to the callback.
 */
using System;
using Priberen.MobileFramework;

public class ShopInfoRequest
{
    public const string GetShopInfoRequest = "getShopInfo";

    private Action<ResponseShopInfo> Callback;
    private PMFRequestTextData sendData = new PMFRequestTextData();

    /// <summary>
    /// The store name goes out as the request text. Building the object is enough to start the
    /// request.
    /// </summary>
    public ShopInfoRequest(string store, Action<ResponseShopInfo> Callback)
    {
        this.Callback = Callback;
        this.sendData.Text = store;
        RequestShopInfo();
    }

    private void RequestShopInfo()
    {
        var request = new PMFNetRequest<PMFRequestTextData, ResponseShopInfo>(
            GetShopInfoRequest, response =>
            {
                if (response.Success)
                {
                    new SKUInfoUpdater(Callback, response.Data);
                }
                else
                {
                    Callback(null);
                }
            }, sendData
        );
        request.Send();
    }

    /// <summary>
    /// The instance stays reachable while its handler is subscribed to OnSKUInfoUpdated, because
    /// the delegate refers to it.
    /// </summary>
    private class SKUInfoUpdater
    {
        private Action<ResponseShopInfo> m_callback;
        private ResponseShopInfo m_shopInfo;

        public SKUInfoUpdater(Action<ResponseShopInfo> callback, ResponseShopInfo shopInfo)
        {
            m_callback = callback;
            m_shopInfo = shopInfo;
            // With no offers there is nothing to look up, so the callback runs at once, still
            // inside the response handler.
            if (shopInfo.IAPs == null || shopInfo.IAPs.Length == 0)
            {
                callback(shopInfo);
                return;
            }
            // SKUs are collected in offer order, one per offer, duplicates included.
            string[] skus = new string[shopInfo.IAPs.Length];
            for (int i = 0; i < skus.Length; i++)
            {
                skus[i] = shopInfo.IAPs[i].SKU;
            }

            PMF.Instance.ActiveUser.Purchases.OnSKUInfoUpdated += onSKUInfoUpdated;
            PMF.Instance.ActiveUser.Purchases.RequestProduct(skus);
        }

        /// <summary>
        /// Unsubscribes first so that only the first update is handled. After that it queries each
        /// offer's SKU and fills it in.
        /// </summary>
        void onSKUInfoUpdated()
        {
            PMF.Instance.ActiveUser.Purchases.OnSKUInfoUpdated -= onSKUInfoUpdated;
            foreach (ResponseIAPInfo iap in m_shopInfo.IAPs)
            {
                iap.SKUInfo = PMF.Instance.ActiveUser.Purchases.GetSKUInfo(iap.SKU);
            }
            m_callback(m_shopInfo);
        }
    }
}
