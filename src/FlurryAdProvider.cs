/*
 * Fetches and plays Flurry video ads on Android and records progress in one shared
 * AdRequestResult. Start opens the Flurry session, asking for test ads when Ads is in testing
 * mode, and stores the ad space that later calls use. RequestVideoAd hooks three failure events
 * and two availability events before fetching. AdAvailable marks the result Ready and plays the
 * video if ShowVideoAd already asked for it. DisplayVideo hooks the same handlers again, plus
 * video completion, which sets the result to Finished. Each handler path starts by removing all
 * six subscriptions, so duplicate copies never pile up.
 */
using UnityEngine;


public class FlurryAdProvider : AdBaseProvider<FlurryAdProvider>, IBaseAdProvider, IVideoAdProvider
{
	private string videoAdSpace;
	private bool showVideoAd;
	private AdRequestResult currentVideoAdResult = new AdRequestResult();


	public FlurryAdProvider()
	{}
	
	
	public override AdTypes SupportedAdTypes {
		get { return AdTypes.Video; }
	}
	
	public override string Identifier {
		get { return "flurry"; }
	}


	public void Start( string apiKey, string videoAdSpace )
	{
		var enableTestAds = Ads.IsInTestingMode;
		this.videoAdSpace = videoAdSpace;
		FlurryAndroid.onStartSession( apiKey, true, enableTestAds );
	}
	
	
	public void RequestVideoAd()
	{
		Debug.Log( "flurry: RequestVideoAd()" );
		showVideoAd = false;
		// The lambda reads the field each time it runs, so the base class sees later changes that
		// ShowVideoAd makes.
		ObserveRequestState( AdTypes.Video, currentVideoAdResult, () => showVideoAd, 10f );
		
		// Unsubscribing first means a repeated request leaves one copy of each handler rather than
		// two.
		UnregisterCallbacks();
		FlurryAndroidManager.adNotAvailableForSpaceEvent += WaitForAdFailed;
		FlurryAndroidManager.onRenderFailedEvent += WaitForAdFailed;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += WaitForAdFailed;
		FlurryAndroidManager.adAvailableForSpaceEvent += AdAvailable;
		FlurryAndroidManager.spaceDidReceiveAdEvent += AdAvailable;
		FlurryAndroid.fetchAdsForSpace( videoAdSpace, FlurryAdPlacement.OnVideosScreen );
	}
	
	
	/// <summary>
	/// A Ready video plays now. Otherwise the method returns false when only a preloaded ad is
	/// allowed, or starts a fetch when the last result counts as finished or undefined; a pending
	/// fetch is left running.
	/// </summary>
	public bool ShowVideoAd( bool showOnlyIfPreloaded )
	{
		Debug.Log( "flurry: ShowVideoAd()" );
		if( currentVideoAdResult.State == RequestResultState.Ready )
		{
			DisplayVideo();
		}
		else
		{
			if( showOnlyIfPreloaded )
				return false;

			if( currentVideoAdResult.IsFinishedOrUndefined() )
			   RequestVideoAd();
		}

		// This is set after RequestVideoAd, which clears it, so AdAvailable plays the video as
		// soon as it arrives.
		showVideoAd = true;
		return true;
	}
	
	
	private void UnregisterCallbacks()
	{
		Debug.Log( "flurry: UnregisterCallbacks()" );
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= WaitForAdFailed;
		FlurryAndroidManager.onRenderFailedEvent -= WaitForAdFailed;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= WaitForAdFailed;
		FlurryAndroidManager.adAvailableForSpaceEvent -= AdAvailable;
		FlurryAndroidManager.spaceDidReceiveAdEvent -= AdAvailable;
		FlurryAndroidManager.onVideoCompletedEvent -= VideoDidFinishEvent;
	}
	
	
	private void AdAvailable( string msg )
	{
		Debug.Log( "flurry: AdAvailable() - " + msg );
		currentVideoAdResult.SetState( RequestResultState.Ready, msg );
		if( showVideoAd )
			DisplayVideo();
	}
	
	
	/// <summary>
	/// Failure and availability handlers are attached again next to completion, so an error during
	/// playback still sets the result to Error.
	/// </summary>
	private void DisplayVideo()
	{
		Debug.Log( "flurry: DisplayVideo()" );
		UnregisterCallbacks();
		FlurryAndroidManager.onVideoCompletedEvent += VideoDidFinishEvent;
		
		FlurryAndroidManager.adNotAvailableForSpaceEvent += WaitForAdFailed;
		FlurryAndroidManager.onRenderFailedEvent += WaitForAdFailed;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += WaitForAdFailed;
		FlurryAndroidManager.adAvailableForSpaceEvent += AdAvailable;
		FlurryAndroidManager.spaceDidReceiveAdEvent += AdAvailable;
		FlurryAndroid.displayAd( videoAdSpace, FlurryAdPlacement.OnVideosScreen, 1000 * 10 );
	}
	
	
	/// <summary>
	/// Completion drops every subscription and marks the result Finished with the plugin's message.
	/// </summary>
	private void VideoDidFinishEvent( string msg )
	{
		Debug.Log( "flurry: VideoDidFinishEvent() - " + msg );
		UnregisterCallbacks();
		currentVideoAdResult.SetState( RequestResultState.Finished, msg );
	}


	/// <summary>
	/// Any of the three failure events ends here and stores the message with the Error state.
	/// </summary>
	private void WaitForAdFailed( string msg )
	{
		Debug.Log( "flurry: WaitForAdFailed() - " + msg );
		UnregisterCallbacks();
		currentVideoAdResult.SetState( RequestResultState.Error, msg );
	}


	protected override void OnFinished( AdRequestResult result )
	{
		Debug.Log( "flurry: OnFinished()" );
		UnregisterCallbacks();
	}


	/// <summary>
	/// Only the pending-show flag is cleared; the result state is untouched.
	/// </summary>
	public override void Reset( AdTypes adtype )
	{
		if( adtype == AdTypes.Video )
			showVideoAd = false;
	}
}
