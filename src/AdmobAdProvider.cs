/*
 * Loads and shows AdMob interstitial ads on Android and records each load's progress in one shared
 * AdRequestResult, moving it to Ready, Error or Finished. Start must run first so the ad unit id
 * is set. RequestInterstitialAd clears the pending-show flag, passes the result and a flag reader
 * to the base class's ObserveRequestState, and then hooks the plugin's received and failed events.
 * If ShowInsterstitialAd sets the flag while a load is pending, the received handler shows the ad
 * as soon as it arrives.
 */
using UnityEngine;


public class AdmobAdProvider : AdBaseProvider<AdmobAdProvider>, IBaseAdProvider, IInterstitialAdProvider
{
	private string interstitialAdUnitId;
	private bool showInterstitial;
	private AdRequestResult currentInterstitialAdResult = new AdRequestResult();


	public AdmobAdProvider()
	{}


	public override AdTypes SupportedAdTypes {
		get { return AdTypes.Interstitial; }
	}
	
	public override string Identifier {
		get { return "admob"; }
	}


	public void Start( string publisherId, string interstitialAdUnitId, params string[] testDevices )
	{
		if( Ads.IsInTestingMode )
			AdMobAndroid.setTestDevices( testDevices );
		
		this.interstitialAdUnitId = interstitialAdUnitId;
	}
	
	
	public void RequestInterstitialAd()
	{
		showInterstitial = false;
		ObserveRequestState( AdTypes.Interstitial, currentInterstitialAdResult, () => showInterstitial, 10f );
		
		// Removing the handlers before adding them keeps one copy of each subscription, because +=
		// on a C# event adds a second copy when a request is repeated.
		UnregisterEvents();
		AdMobAndroidManager.interstitialReceivedAdEvent += interstitialDidReceiveAdEvent;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
		AdMobAndroid.requestInterstital( interstitialAdUnitId );
	}
	
	
	/// <summary>
	/// Both event handlers unsubscribe first, so a stale callback cannot change a later request's
	/// state.
	/// </summary>
	private void interstitialDidReceiveAdEvent()
	{
		UnregisterEvents();
		currentInterstitialAdResult.SetState( RequestResultState.Ready );
		if( showInterstitial )
			DisplayInterstitial();
	}
	
	
	private void interstitialFailedToReceiveAdEvent( string msg )
	{
		UnregisterEvents();
		currentInterstitialAdResult.SetState( RequestResultState.Error, msg );
	}
	
	
	private void DisplayInterstitial()
	{
		AdMobAndroid.displayInterstital();
		currentInterstitialAdResult.SetState( RequestResultState.Finished );
	}
	
	
	/// <summary>
	/// A Ready ad is shown at once. Otherwise the method returns false when only preloaded ads may
	/// be shown. It starts a new request only when the last one counts as finished or undefined,
	/// and leaves a pending load alone.
	/// </summary>
	public bool ShowInsterstitialAd( bool showOnlyIfPreloaded )
	{
		if( currentInterstitialAdResult.State == RequestResultState.Ready )
		{
			DisplayInterstitial();
		}
		else
		{
			if( showOnlyIfPreloaded )
				return false;

			if( currentInterstitialAdResult.IsFinishedOrUndefined() )
				RequestInterstitialAd();
		}

		// This must follow RequestInterstitialAd, which resets the flag to false; the flag lets
		// the received handler display the ad when it loads.
		showInterstitial = true;
		return true;
	}
	
	
	private void UnregisterEvents()
	{
		AdMobAndroidManager.interstitialReceivedAdEvent -= interstitialDidReceiveAdEvent;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= interstitialFailedToReceiveAdEvent;
	}


	protected override void OnFinished( AdRequestResult result )
	{
		UnregisterEvents();
	}


	/// <summary>
	/// Only the pending-show flag is cleared; the stored result state stays as it was.
	/// </summary>
	public override void Reset( AdTypes adtype )
	{
		if( adtype == AdTypes.Interstitial )
			showInterstitial = false;
	}
}
