using System;

/// <summary>
/// What a tracking service takes; a service names all it supports at once.
/// </summary>
[Flags]
public enum TrackingType
{
	Event = 1,
	ProfileProperty = 2,
	InAppPurchase = 4,
	VirtualPurchase = 8
}
