/*
 * Fans each tracking call out to every service in one static list, in registration order; each
 * service filters by its supported types. Services see only calls made after they register.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

/// <summary>
/// Hands every tracking call to each registered service, in the order they were registered.
/// </summary>
public static class TrackingManager
{
	/// <summary>
	/// There is no duplicate check, so a service registered twice receives every call twice.
	/// </summary>
	private static readonly List<TrackingService> m_services = new List<TrackingService>();

	public static void Register(TrackingService service)
	{
		m_services.Add(service);
	}

	public static void TrackEvent(string eventId, Dictionary<string, string> payload)
	{
		// Register must not be called from inside a service's tracking method, because changing
		// the list during this loop makes the enumerator throw.
		foreach (TrackingService service in m_services)
		{
			service.TrackEvent(eventId, payload);
		}
	}

	public static void TrackProfileProperty(Dictionary<string, string> payload)
	{
		foreach (TrackingService service in m_services)
		{
			service.TrackProfileProperty(payload);
		}
	}

	public static void TrackInApPurchase(PMFInAppPurchases.SKUInfo info, int quantity, string receipt, string receiptSignature, string transactionIdentifier)
	{
		foreach (TrackingService service in m_services)
		{
			service.TrackInApPurchase(info, quantity, receipt, receiptSignature, transactionIdentifier);
		}
	}

	public static void TrackVirtualPurchase(string item, string currency, int cost, int quantity)
	{
		foreach (TrackingService service in m_services)
		{
			service.TrackVirtualPurchase(item, currency, cost, quantity);
		}
	}
}
