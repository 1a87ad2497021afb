/*
 * Passes tracking events and profile properties unchanged to MixPanel, keyed by the active user's
 * ID read at each call; MixPanel is initialized once in the constructor.
 */
using Priberen.MobileFramework;
using System.Collections.Generic;
using Galvomex;

public class MixPanelService :  TrackingService
{
	public MixPanelService(string initializationToken) : base(TrackingType.Event | TrackingType.ProfileProperty)
	{
		MixPanel.Init(initializationToken);
	}

	private string userId 
	{
		get { return PMF.Instance.ActiveUser.UserId;}
	}

	protected override void DoEventTracking(string eventId, Dictionary<string, string> payload)
	{
		MixPanel.TrackEvent(userId, eventId, payload);
	}

	protected override void DoProfilePropertyTracking(Dictionary<string, string> payload)
	{
		MixPanel.SetUserProfile(userId, payload);
	}
}
