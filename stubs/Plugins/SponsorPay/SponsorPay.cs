// Stands in for the SponsorPay/Fyber Unity plug-in (namespace SponsorPay): SponsorPayPluginMonoBehaviour.PluginInstance,
// SponsorPayPlugin, SPLogLevel. No offers are served here: a video or interstitial request answers "no offers",
// showing one ends in its error event, and the offer wall closes at once with the aborted result ("1").
using System;
using UnityEngine;

namespace SponsorPay
{
	public enum SPLogLevel
	{
		Verbose,
	}

	public class SponsorPayPlugin
	{
		private string m_credentials;

		public event Action<string> OnNativeExceptionReceived;
		public event Action<string> OnOfferWallResultReceived;
		public event Action<bool> OnBrandEngageRequestResponseReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
		public event Action<string> OnBrandEngageResultReceived;
		public event Action<bool> OnInterstitialRequestResponseReceived;
		public event Action<string> OnInterstitialRequestErrorReceived;
		public event Action<string> OnInterstitialStatusCloseReceived;
		public event Action<string> OnInterstitialStatusErrorReceived;

		private bool m_logging;

		// Returns the credentials token that the other calls take.
		public string Start(string appId, string userId, string securityToken)
		{
			m_credentials = appId + "/" + userId;
			Debug.Log("Fyber: started for " + m_credentials);
			return m_credentials;
		}

		public void EnableLogging(bool shouldEnableLogging)
		{
			m_logging = shouldEnableLogging;
		}

		public void SetLogLevel(SPLogLevel logLevel)
		{
		}

		public void LaunchOfferWall(string credentialsToken, string currencyName, string placementId)
		{
			Log("offer wall: no offers, closed");
			if (OnOfferWallResultReceived != null) OnOfferWallResultReceived("1");
		}

		public void RequestBrandEngageOffers(string credentialsToken, string currencyName, bool queryVCS)
		{
			Log("video: no offers");
			if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(false);
		}

		public void StartBrandEngage()
		{
			Log("video: nothing to show");
			if (OnBrandEngageResultReceived != null) OnBrandEngageResultReceived("ERROR");
		}

		public void RequestInterstitialAds(string credentialsToken)
		{
			Log("interstitial: no offers");
			if (OnInterstitialRequestResponseReceived != null) OnInterstitialRequestResponseReceived(false);
		}

		public void ShowInterstitialAd()
		{
			Log("interstitial: nothing to show");
			if (OnInterstitialStatusErrorReceived != null) OnInterstitialStatusErrorReceived("no interstitial ad available");
		}

		private void Log(string message)
		{
			if (m_logging) Debug.Log("Fyber: " + message);
		}
	}

	public static class SponsorPayPluginMonoBehaviour
	{
		private static SponsorPayPlugin s_plugin;

		public static SponsorPayPlugin PluginInstance
		{
			get { return s_plugin ?? (s_plugin = new SponsorPayPlugin()); }
		}
	}
}
