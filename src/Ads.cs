using System.Collections.Generic;
using Priberen.MobileFramework;

/// <summary>
/// Holds one selector per ad type. Initialize, with the advertisement settings of the login,
/// creates and starts the ad providers once and hands them, with each type's settings, to the
/// selectors.
/// </summary>
public static class Ads
{
	private const string AdmobPublisherId        = "YOUR_ADMOB_PUBLISHER_ID";
	private const string AdmobInterstitialUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
	private const string FlurryApiKey            = "YOUR_FLURRY_API_KEY";
	private const string FlurryVideoAdSpace      = "YOUR_FLURRY_VIDEO_AD_SPACE";
	private const string FyberAppId              = "YOUR_FYBER_APP_ID";
	private const string FyberSecurityToken      = "YOUR_FYBER_SECURITY_TOKEN";

	private static readonly InterstitialAdSelector interstitialSelector = new InterstitialAdSelector();
	private static readonly VideoAdSelector        videoSelector        = new VideoAdSelector();
	private static readonly OfferwallAdSelector    offerwallSelector    = new OfferwallAdSelector();

	private static List<AdBaseProvider> providers;

	public static bool IsInitialized
	{
		get;
		private set;
	}

	/// <summary>
	/// Development builds ask the networks for test ads.
	/// </summary>
	public static bool IsInTestingMode
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}

	public static AdSelectorBase GetSelector(AdTypes adType)
	{
		switch(adType)
		{
			case AdTypes.Interstitial:
				return interstitialSelector;
			case AdTypes.Video:
				return videoSelector;
			default:
				return offerwallSelector;
		}
	}

	/// <summary>
	/// A type the settings leave out gets no providers, so its requests end in "no ad".
	/// </summary>
	public static void Initialize(PMFNetResponseAdvertisement data)
	{
		if(data == null || data.Settings == null)
		{
			Galvomex.Debug.LogWarning("Ads: no advertisement settings");
			return;
		}

		if(providers == null)
		{
			var admob = new AdmobAdProvider();
			admob.Start(AdmobPublisherId, AdmobInterstitialUnitId);
			var flurry = new FlurryAdProvider();
			flurry.Start(FlurryApiKey, FlurryVideoAdSpace);
			var fyber = new FyberAdProvider();
			fyber.Start(FyberAppId, FyberSecurityToken);
			providers = new List<AdBaseProvider> { admob, flurry, fyber };
		}

		interstitialSelector.Initialize(providers, GetData(data, AdTypes.Interstitial));
		videoSelector.Initialize(providers, GetData(data, AdTypes.Video));
		offerwallSelector.Initialize(providers, GetData(data, AdTypes.Offerwall));

		IsInitialized = true;
	}

	private static AdData GetData(PMFNetResponseAdvertisement data, AdTypes adType)
	{
		PMFAdvertisementSettings settings;
		if(!data.Settings.TryGetValue(adType.ToString(), out settings) || settings == null)
		{
			return new AdData(null, null);
		}

		return new AdData(settings.ProviderPriority, settings.Values);
	}
}
