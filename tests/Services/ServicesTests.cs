using System;
using System.Collections.Generic;
using System.Reflection;
using com.adjust.sdk;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	static PMFNetResponseAdvertisement InterstitialsFrom(params string[] providers)
	{
		PMFNetResponseAdvertisement data = new PMFNetResponseAdvertisement();
		data.Settings["Interstitial"] = new PMFAdvertisementSettings { ProviderPriority = providers };
		return data;
	}

	/// <summary>
	/// Ads set up as the world map's preloader does after the login, then level 1 played; gives the
	/// number of "no ad" answers of the interstitial selector.
	/// </summary>
	static int NoAdAnswersAtLevelStart(bool payingUser, int preloaderRuns = 1)
	{
		using (MetaSession session = new MetaSession())
		{
			session.Login.getUserInfo.PayingUser = payingUser;
			session.Client.User.Prepare(session.Login.getUserInfo);
			Ads.Initialize(InterstitialsFrom("fyber", "admob"));
			for (int run = 0; run < preloaderRuns; run++)
				HeroPuzzleAdDisplay.ShowAdStartingGame();
			int noAd = 0;
			Ads.GetSelector(AdTypes.Interstitial).NoAdAvailable += () => noAd++;
			try
			{
				Assert.True(session.Play(1, 3, 1000) > 0);
			}
			finally
			{
				// the next run of the game starts without this run's listener
				typeof(BeginGameRequest).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
			return noAd;
		}
	}

	[Fact]
	public void LevelStartInterstitialIsAskedForAndTheGameGoesOnWithoutAd()
	{
		// none preloaded to show, and the one preloaded for the next level start finds none
		Assert.Equal(2, NoAdAnswersAtLevelStart(false));
		// the preloader runs again at a new login; the level start still asks once
		Assert.Equal(2, NoAdAnswersAtLevelStart(false, 2));
	}

	[Fact]
	public void PayingPlayerIsNotShownTheLevelStartInterstitial()
	{
		Assert.Equal(0, NoAdAnswersAtLevelStart(true));
	}

	[Fact]
	public void PreloadTriesEachProviderInTurnBeforeTellingNoAd()
	{
		using (MetaSession session = new MetaSession())
		{
			Ads.Initialize(InterstitialsFrom("fyber", "admob"));
			List<string> log = new List<string>();
			Action<bool> fyber = offers => log.Add("fyber offers: " + offers);
			SponsorPay.SponsorPayPluginMonoBehaviour.PluginInstance.OnInterstitialRequestResponseReceived += fyber;
			AdMobAndroidManager.interstitialFailedToReceiveAdEvent += log.Add;
			Ads.GetSelector(AdTypes.Interstitial).NoAdAvailable += () => log.Add("no ad");

			HeroPuzzleAdDisplay.PreloadAd(AdTypes.Interstitial);
			Assert.True(EngineHost.RunUntil(() => log.Contains("no ad"), 30));
			EngineHost.RunFrames(5);
			SponsorPay.SponsorPayPluginMonoBehaviour.PluginInstance.OnInterstitialRequestResponseReceived -= fyber;
			AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= log.Add;

			Assert.Equal(new[] { "fyber offers: False", "no fill for YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID", "no ad" }, log);
		}
	}

	[Fact]
	public void TrackingEventFromTrackingClientReachesTheRegisteredServices()
	{
		using (MetaSession session = new MetaSession())
		{
			MixPanel.Events.Clear();
			LoginGameResponse login = session.Login;
			session.Client.InitializeStore(login.getEvents, login.trades, login.itemOffersData.balancing);

			session.Client.InitTracking();
			EngineHost.Frame();

			string user = PMF.Instance.ActiveUser.UserId;
			Assert.Equal("YOUR_ADJUST_APP_TOKEN", Adjust.Config.AppToken);
			Assert.Equal("YOUR_MIXPANEL_TOKEN", MixPanel.Token);
			Assert.Contains(MixPanel.Events, e => e.EventId == "AppStart" && e.UserId == user);
			Assert.Contains(MixPanel.Events, e => e.EventId == "Login" && e.UserId == user);
			// Adjust takes only mapped events; a first login sends nothing there
			Assert.Contains(Adjust.TrackedEvents, e => e.EventToken == "YOUR_ADJUST_TOKEN_AppStart");
			Assert.DoesNotContain(Adjust.TrackedEvents, e => e.EventToken.Contains("Login"));
		}
	}
}
