// Stands in for Prime31's Flurry plug-in for Android: FlurryAndroid, FlurryAdPlacement, FlurryAndroidManager.
// No ads are served here: fetching or displaying an ad for a space ends in spaceDidFailToReceiveAdEvent.
using System;
using UnityEngine;

public enum FlurryAdPlacement
{
	OnVideosScreen,
}

public static class FlurryAndroidManager
{
	public static event Action<string> adAvailableForSpaceEvent;
	public static event Action<string> adNotAvailableForSpaceEvent;
	public static event Action<string> onRenderFailedEvent;
	public static event Action<string> onVideoCompletedEvent;
	public static event Action<string> spaceDidFailToReceiveAdEvent;
	public static event Action<string> spaceDidReceiveAdEvent;

	internal static void OnSpaceDidFailToReceiveAd(string adSpace)
	{
		Debug.Log("Flurry: no ad for space " + adSpace);
		if (spaceDidFailToReceiveAdEvent != null) spaceDidFailToReceiveAdEvent(adSpace);
	}
}

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		Debug.Log("Flurry: session started");
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adPlacement)
	{
		FlurryAndroidManager.OnSpaceDidFailToReceiveAd(adSpace);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement adPlacement, long timeout)
	{
		FlurryAndroidManager.OnSpaceDidFailToReceiveAd(adSpace);
	}
}
