/*
 * Each public Track method checks its kind against the flag set given at construction. Only if
 * that kind is supported does it pass the arguments to the matching protected Do method, which a
 * subclass overrides.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

/// <summary>
/// Base of one tracking back end: it is handed only what its supported types name.
/// </summary>
public abstract class TrackingService
{
	private readonly TrackingType m_supportedTypes;

	protected TrackingService(TrackingType supportedTypes)
	{
		m_supportedTypes = supportedTypes;
	}

	public bool Supports(TrackingType type)
	{
		// True only when every flag in type is set. For example, with Event|InAppPurchase (5),
		// InAppPurchase gives 5&4=4, which is true, and ProfileProperty gives 5&2=0, which is
		// false. A type of 0 always passes.
		return (m_supportedTypes & type) == type;
	}

	public void TrackEvent(string eventId, Dictionary<string, string> payload)
	{
		if (Supports(TrackingType.Event))
		{
			DoEventTracking(eventId, payload);
		}
	}

	public void TrackProfileProperty(Dictionary<string, string> payload)
	{
		if (Supports(TrackingType.ProfileProperty))
		{
			DoProfilePropertyTracking(payload);
		}
	}

	public void TrackInApPurchase(PMFInAppPurchases.SKUInfo info, int quantity, string receipt, string receiptSignature, string transactionIdentifier)
	{
		if (Supports(TrackingType.InAppPurchase))
		{
			DoInApPurchaseTracking(info, quantity, receipt, receiptSignature, transactionIdentifier);
		}
	}

	public void TrackVirtualPurchase(string item, string currency, int cost, int quantity)
	{
		if (Supports(TrackingType.VirtualPurchase))
		{
			DoVirtualPurchaseTracking(item, currency, cost, quantity);
		}
	}

	/// <summary>
	/// The Do methods do nothing by default, so a kind that is declared supported but not
	/// overridden is dropped silently.
	/// </summary>
	protected virtual void DoEventTracking(string eventId, Dictionary<string, string> payload)
	{
	}

	protected virtual void DoProfilePropertyTracking(Dictionary<string, string> payload)
	{
	}

	protected virtual void DoInApPurchaseTracking(PMFInAppPurchases.SKUInfo info, int quantity, string receipt, string receiptSignature, string transactionIdentifier)
	{
	}

	protected virtual void DoVirtualPurchaseTracking(string item, string currency, int cost, int quantity)
	{
	}
}
