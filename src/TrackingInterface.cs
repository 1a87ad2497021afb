/*
 * Abstract base class for tracking backends, connected to the update loop through
 * IUpdateInjection. Subclasses implement event, profile, in-app and virtual purchase reporting,
 * and may override the empty Start, Update and OnDestroy hooks.
 */
using System.Collections.Generic;
using Galvomex;
using Priberen.MobileFramework;
using UnityEngine;

public abstract class TrackingInterface : IUpdateInjection
{
	/// <summary>
	/// The update type is chosen per UpdateProfile call; Set is used when none is given.
	/// </summary>
	public enum UpdateType
	{
		Set,
		SetOnce,
		Add,
		Append,
		Union,
		Unset,
		Delete
	}

	// Constructor
	protected TrackingInterface()
	{
	}

	// Abstract methods to be overridden by bi-registry specific services
	public abstract void TrackingEvent(string eventStr, Dictionary<string, string> properties);
	public abstract void UpdateProfile(string userID, Dictionary<string, string> properties, UpdateType updateType = UpdateType.Set);
	public abstract void InApPurchaseTracking(PMFInAppPurchases.SKUInfo info, int quantity, string receipt, string receiptSignature, string transactionIdentifier);
	public abstract void VirtualPurchaseTracking(string item, string currency, int cost, int quantity);

	public virtual void Start() { }
	public virtual void Update() { }
	public virtual void OnDestroy() { }

}
