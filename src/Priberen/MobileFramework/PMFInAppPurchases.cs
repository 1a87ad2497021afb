using System;
using System.Collections.Generic;
using Billing;
using Priberen.MobileFramework.Store;

namespace Priberen.MobileFramework
{
	/// <summary>
	/// Real-money products of the user's store: their store details and buying them. A paid
	/// purchase is verified by the server ("pmf_verify_purchase") before it counts.
	/// </summary>
	public class PMFInAppPurchases
	{
		public const string VerifyPurchaseRequest = "pmf_verify_purchase";

		public event Action OnSKUInfoUpdated;
		public event Action<string> OnPurchaseSuccess;
		public event Action<ResponseIAPInfo, string, string, string> OnInAppPurchase;

		readonly Dictionary<string, SKUInfo> m_skus = new Dictionary<string, SKUInfo>();

		public void Register(string[] skus)
		{
			foreach (string sku in skus)
			{
				if (!m_skus.ContainsKey(sku))
				{
					m_skus.Add(sku, new SKUInfo());
				}
			}
		}

		/// <summary>
		/// Asks the store for the details of these products; OnSKUInfoUpdated follows.
		/// </summary>
		public void RequestProduct(string[] skus)
		{
			Register(skus);
			StoreBilling.QueryProducts(skus, m_skus, () =>
			{
				if (OnSKUInfoUpdated != null)
				{
					OnSKUInfoUpdated();
				}
			});
		}

		/// <summary>
		/// Null for a product that was never registered.
		/// </summary>
		public SKUInfo GetSKUInfo(string sku)
		{
			SKUInfo info;
			return m_skus.TryGetValue(sku, out info) ? info : null;
		}

		public void BuyProduct(string sku, ResponseIAPInfo info, Action<ResponseTrade.TradeResponse> callback)
		{
			BillingStore.Purchase(sku, purchase =>
			{
				if (purchase == null)
				{
					PMF.Log("Purchase of " + sku + " was not paid.", PMFLogLevel.Verbose);
					callback(ResponseTrade.TradeResponse.Error);
					return;
				}
				Verify(purchase, info, callback);
			});
		}

		void Verify(BillingPurchase purchase, ResponseIAPInfo info, Action<ResponseTrade.TradeResponse> callback)
		{
			PMFRequestTextData data = new PMFRequestTextData();
			data.Text = purchase.Receipt;
			new PMFNetRequest<PMFRequestTextData, VerifyPurchaseResponse>(VerifyPurchaseRequest, response =>
			{
				if (!response.Success)
				{
					callback(ResponseTrade.TradeResponse.Error);
					return;
				}
				if (OnInAppPurchase != null)
				{
					OnInAppPurchase(info, purchase.Receipt, purchase.Signature, purchase.TransactionId);
				}
				if (OnPurchaseSuccess != null)
				{
					OnPurchaseSuccess(purchase.Sku);
				}
				callback(ResponseTrade.TradeResponse.Success);
			}, data).Send();
		}

		/// <summary>
		/// A product's store details; empty until the store described it.
		/// </summary>
		public class SKUInfo
		{
			public SKUInfo()
			{
				Price = string.Empty;
				PriceCurrencyCode = string.Empty;
			}

			public string Price { get; internal set; }

			public string PriceCurrencyCode { get; internal set; }
		}
	}
}

namespace Priberen.MobileFramework.Store
{
	/// <summary>
	/// Fills the products' details from the billing plug-in.
	/// </summary>
	internal static class StoreBilling
	{
		internal static void QueryProducts(string[] skus, Dictionary<string, PMFInAppPurchases.SKUInfo> infos, Action done)
		{
			BillingStore.QueryProducts(skus, products =>
			{
				foreach (BillingProduct product in products)
				{
					PMFInAppPurchases.SKUInfo info;
					if (infos.TryGetValue(product.Sku, out info))
					{
						info.Price = product.Price;
						info.PriceCurrencyCode = product.PriceCurrencyCode;
					}
				}
				done();
			});
		}
	}
}
