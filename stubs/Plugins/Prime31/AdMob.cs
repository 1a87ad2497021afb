// Stands in for Prime31's AdMob plug-in for Android: AdMobAndroid, AdMobAndroidManager.
// No ads are served here: every interstitial request ends in interstitialFailedToReceiveAdEvent.
using System;
using UnityEngine;

public static class AdMobAndroidManager
{
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;

	internal static void OnInterstitialFailed(string error)
	{
		Debug.Log("AdMob: " + error);
		if (interstitialFailedToReceiveAdEvent != null) interstitialFailedToReceiveAdEvent(error);
	}
}

public static class AdMobAndroid
{
	public static void setTestDevices(string[] testDevices)
	{
		Debug.Log("AdMob: test devices: " + string.Join(", ", testDevices ?? new string[0]));
	}

	public static void requestInterstital(string adUnitId)
	{
		AdMobAndroidManager.OnInterstitialFailed("no fill for " + adUnitId);
	}

	public static void displayInterstital()
	{
		Debug.Log("AdMob: no interstitial loaded to display");
	}
}
