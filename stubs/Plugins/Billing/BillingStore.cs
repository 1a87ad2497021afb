// Stands in for the platform's in-app billing plug-in (the app store's product catalogue and its
// payment dialog). There is no store here: no product has store details, and every purchase
// answers unpaid unless a test itself calls SetPaidForTest.
using System;

namespace Billing
{
	public class BillingProduct
	{
		public string Sku;
		public string Price;
		public string PriceCurrencyCode;
	}

	public class BillingPurchase
	{
		public string Sku;
		public string Receipt;
		public string Signature;
		public string TransactionId;
	}

	public static class BillingStore
	{
		static bool m_paidForTest;

		/// <summary>
		/// Answers the store details of the known products among the skus: none here.
		/// </summary>
		public static void QueryProducts(string[] skus, Action<BillingProduct[]> done)
		{
			done(new BillingProduct[0]);
		}

		/// <summary>
		/// Answers the paid purchase, or null when it was not paid.
		/// </summary>
		public static void Purchase(string sku, Action<BillingPurchase> done)
		{
			if (!m_paidForTest)
			{
				done(null);
				return;
			}
			string id = Guid.NewGuid().ToString("N");
			done(new BillingPurchase { Sku = sku, Receipt = "test-receipt-" + id, Signature = string.Empty, TransactionId = id });
		}

		/// <summary>
		/// For tests only: makes the following purchases paid (or unpaid again).
		/// </summary>
		public static void SetPaidForTest(bool paid)
		{
			m_paidForTest = paid;
		}
	}
}
