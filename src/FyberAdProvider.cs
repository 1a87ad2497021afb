/*
 * Implements interstitial, offerwall and video ads on top of the SponsorPay plugin instance. Start
 * obtains the credentials that every later request uses, so it must run first. Each ad type reuses
 * one AdRequestResult, which is handed to ObserveRequestState when a request begins; the plugin
 * event handlers then write Ready, Error, Aborted or Finished into it. Each handler unsubscribes
 * itself and its partner, so one request yields one callback. The showVideo and showInterstitial
 * flags record that a show was asked for while a request was pending, so the response handler
 * displays the ad as soon as it is Ready.
 */
using SponsorPay;

using UnityEngine;

using Debug = Galvomex.Debug;

public class FyberAdProvider : AdBaseProvider<FyberAdProvider>, IInterstitialAdProvider, IOfferwallProvider, IVideoAdProvider
{
	/// <summary>
	/// Compared against the message passed to the video result callback; any other message is only
	/// logged.
	/// </summary>
	private const string VIDEO_RESULT_FINISHED = "CLOSE_FINISHED";
	private const string VIDEO_RESULT_ABORT    = "CLOSE_ABORTED";
	private const string VIDEO_RESULT_ERROR    = "ERROR";
	/// <summary>
	/// The offerwall result message that counts as aborted; every other message counts as finished.
	/// </summary>
	private const string OFFERWALL_ABORTED     = "1";

	/// <summary>
	/// True once a show has been requested; also the condition handed to ObserveRequestState for
	/// the matching request.
	/// </summary>
	private bool showVideo;
	private bool showInterstitial;

	/// <summary>
	/// One result object per ad type, reused across requests; OnFinished tells them apart by
	/// reference, so these objects must not be replaced.
	/// </summary>
	private AdRequestResult curOfferwallResult      = new AdRequestResult();
	private AdRequestResult curVideoAdResult        = new AdRequestResult();
	private AdRequestResult curInterstitialAdResult = new AdRequestResult();

	public override AdTypes SupportedAdTypes
	{
		get { return AdTypes.Video | AdTypes.Interstitial | AdTypes.Offerwall; }
	}

	public override string Identifier
	{
		get { return "fyber"; }
	}

	private string Credentials
	{
		get;
		set;
	}

	private SponsorPayPlugin fyber
	{
		// Looked up on every access rather than cached.
		get { return SponsorPayPluginMonoBehaviour.PluginInstance; }
	}

	#region ADProvider methods

	private void NativeExceptionReceived(string message)
	{
		Debug.LogError("Fyber Ad error: " + message);
	}

	public void Start(string appId, string securityToken)
	{

		// The returned credentials are passed to each later request and launch call.
		this.Credentials = fyber.Start(appId, Priberen.MobileFramework.PMF.Instance.ActiveUser.UserId, securityToken);
		fyber.OnNativeExceptionReceived += NativeExceptionReceived;
		fyber.EnableLogging(true);
		fyber.SetLogLevel(SPLogLevel.Verbose);
		Debug.Log("Fyber started: " + this.Credentials);
	}

	/// <summary>
	/// Receives one of the three result objects and removes only the handlers of that ad type that
	/// may still be attached.
	/// </summary>
	protected override void OnFinished(AdRequestResult result)
	{
		if(result == this.curOfferwallResult)
		{
			fyber.OnOfferWallResultReceived -= fyber_OnOfferWallResultReceived;
		}
		else if(result == this.curVideoAdResult)
		{
			fyber.OnBrandEngageRequestResponseReceived -= fyber_OnBrandEngageRequestResponseReceived;
			fyber.OnBrandEngageRequestErrorReceived    -= fyber_OnBrandEngageRequestErrorReceived;
			fyber.OnBrandEngageResultReceived          -= fyber_OnBrandEngageResultReceived;
		}
		else if(result == this.curInterstitialAdResult)
		{
			fyber.OnInterstitialRequestResponseReceived -= fyber_OnInterstitialRequestResponseReceived;
			fyber.OnInterstitialRequestErrorReceived    -= fyber_OnInterstitialRequestErrorReceived;
			fyber.OnInterstitialStatusCloseReceived     -= fyber_OnInterstitialStatusCloseReceived;
			fyber.OnInterstitialStatusErrorReceived     -= fyber_OnInterstitialStatusErrorReceived;
		}
	}

	#region Offerwall

	public void RequestOfferWall()
	{
		// The offerwall has no preload step, so this only logs, and ShowOfferWall declines
		// whenever only a preloaded ad may be shown.
		Debug.Log("Fyber Offerwall: preloading not possible");
	}

	public bool ShowOfferWall(bool showOnlyIfPreloaded)
	{
		if(showOnlyIfPreloaded)
		{
			Debug.Log("Fyber Offerwall: preloading not possible - skip show offerwall");
			return false;
		}

		// The condition is a constant true because the offerwall is launched at once.
		this.ObserveRequestState(AdTypes.Offerwall, this.curOfferwallResult, () => true, 10);


		// Subscribed just before launching; the handler removes itself on the first result.
		fyber.OnOfferWallResultReceived += fyber_OnOfferWallResultReceived;
		fyber.LaunchOfferWall(this.Credentials, null, null);

		return true;
	}

	private void fyber_OnOfferWallResultReceived(string message)
	{
		Debug.Log("fyber offer wall result: " + message);
		fyber.OnOfferWallResultReceived -= fyber_OnOfferWallResultReceived;

		if(message == OFFERWALL_ABORTED)
		{
			this.curOfferwallResult.SetState(RequestResultState.Aborted, message);
		}
		else
		{
			this.curOfferwallResult.SetState(RequestResultState.Finished, message);
		}
	}

	#endregion

	#region Video

	public void RequestVideoAd()
	{
		// A fresh preload must not display on its own; only a later ShowVideoAd sets the flag.
		this.showVideo = false;

		this.ObserveRequestState(AdTypes.Video, this.curVideoAdResult, () => this.showVideo, 10);

		fyber.OnBrandEngageRequestResponseReceived += fyber_OnBrandEngageRequestResponseReceived;
		fyber.OnBrandEngageRequestErrorReceived    += fyber_OnBrandEngageRequestErrorReceived;
		fyber.RequestBrandEngageOffers(this.Credentials, null, true);
	}

	public bool ShowVideoAd(bool showOnlyIfPreloaded)
	{
		// Three cases: Ready displays now; not ready with showOnlyIfPreloaded declines; otherwise
		// a new request starts only if the last one finished or was never made, and an in-flight
		// request is left alone because the flag set below makes its response handler display.
		if(this.curVideoAdResult.State == RequestResultState.Ready)
		{
			this.DisplayVideo();
		}
		else
		{
			if(showOnlyIfPreloaded)
			{
				return false;
			}
			else
			{
				if(this.curVideoAdResult.IsFinishedOrUndefined())
				{
					this.RequestVideoAd();
				}
			}
		}

		// Also set after an immediate display, which keeps the ObserveRequestState condition true.
		this.showVideo = true;

		return true;
	}

	private void fyber_OnBrandEngageRequestErrorReceived(string message)
	{
		fyber.OnBrandEngageRequestResponseReceived -= fyber_OnBrandEngageRequestResponseReceived;
		fyber.OnBrandEngageRequestErrorReceived    -= fyber_OnBrandEngageRequestErrorReceived;

		this.curVideoAdResult.SetState(RequestResultState.Error, message);
	}

	private void fyber_OnBrandEngageRequestResponseReceived(bool offersAvailable)
	{
		fyber.OnBrandEngageRequestResponseReceived -= fyber_OnBrandEngageRequestResponseReceived;
		fyber.OnBrandEngageRequestErrorReceived    -= fyber_OnBrandEngageRequestErrorReceived;

		// No offers is recorded as Error rather than Ready.
		if(offersAvailable)
		{
			this.curVideoAdResult.SetState(RequestResultState.Ready);

			if(this.showVideo)
			{
				this.DisplayVideo();
			}
		}
		else
		{
			this.curVideoAdResult.SetState(RequestResultState.Error, "no video ad available");
		}
	}

	private void DisplayVideo()
	{
		fyber.OnBrandEngageResultReceived += fyber_OnBrandEngageResultReceived;

		fyber.StartBrandEngage();
	}

	private void fyber_OnBrandEngageResultReceived(string message)
	{
		fyber.OnBrandEngageResultReceived -= fyber_OnBrandEngageResultReceived;

		// An unknown message leaves the result state unchanged.
		switch(message)
		{
			case VIDEO_RESULT_ABORT:
				this.curVideoAdResult.SetState(RequestResultState.Aborted, message);
				break;
			case VIDEO_RESULT_ERROR:
				this.curVideoAdResult.SetState(RequestResultState.Error, message);
				break;
			case VIDEO_RESULT_FINISHED:
				this.curVideoAdResult.SetState(RequestResultState.Finished, message);
				break;
			default:
				UnityEngine.Debug.LogError("unexpected video ad display message: " + message);
				break;
		}
	}
	#endregion

	#region Interstitial

	public void RequestInterstitialAd()
	{
		this.showInterstitial = false;

		this.ObserveRequestState(AdTypes.Interstitial, this.curInterstitialAdResult, () => this.showInterstitial, 10);

		fyber.OnInterstitialRequestResponseReceived += fyber_OnInterstitialRequestResponseReceived;
		fyber.OnInterstitialRequestErrorReceived    += fyber_OnInterstitialRequestErrorReceived;
		fyber.RequestInterstitialAds(this.Credentials);
	}

	/// <summary>
	/// Unlike ShowVideoAd, the finished-or-undefined check below also runs after a Ready ad has
	/// been displayed.
	/// </summary>
	public bool ShowInsterstitialAd(bool showOnlyIfPreloaded)
	{
		if(this.curInterstitialAdResult.State == RequestResultState.Ready)
		{
			this.DisplayInterstaitial();
		}
		else if(showOnlyIfPreloaded)
		{
			return false;
		}

		// Restarts the request only when none was made or the last one completed; showInterstitial
		// then lets the response handler display the ad.
		if(this.curInterstitialAdResult.IsFinishedOrUndefined())
		{
			this.RequestInterstitialAd();
		}

		this.showInterstitial = true;

		return true;
	}

	private void fyber_OnInterstitialRequestErrorReceived(string message)
	{
		fyber.OnInterstitialRequestResponseReceived -= fyber_OnInterstitialRequestResponseReceived;
		fyber.OnInterstitialRequestErrorReceived    -= fyber_OnInterstitialRequestErrorReceived;

		this.curInterstitialAdResult.SetState(RequestResultState.Error, message);
	}

	private void fyber_OnInterstitialRequestResponseReceived(bool offersAvailable)
	{
		fyber.OnInterstitialRequestResponseReceived -= fyber_OnInterstitialRequestResponseReceived;
		fyber.OnInterstitialRequestErrorReceived    -= fyber_OnInterstitialRequestErrorReceived;

		if(offersAvailable)
		{
			this.curInterstitialAdResult.SetState(RequestResultState.Ready);

			if(this.showInterstitial)
			{
				this.DisplayInterstaitial();
			}
		}
		else
		{
			this.curInterstitialAdResult.SetState(RequestResultState.Error, "no interstitial ad available");
		}
	}

	private void DisplayInterstaitial()
	{
		fyber.OnInterstitialStatusCloseReceived += fyber_OnInterstitialStatusCloseReceived;
		fyber.OnInterstitialStatusErrorReceived += fyber_OnInterstitialStatusErrorReceived;

		fyber.ShowInterstitialAd();
	}

	private void fyber_OnInterstitialStatusErrorReceived(string message)
	{
		fyber.OnInterstitialStatusCloseReceived -= fyber_OnInterstitialStatusCloseReceived;
		fyber.OnInterstitialStatusErrorReceived -= fyber_OnInterstitialStatusErrorReceived;

		this.curInterstitialAdResult.SetState(RequestResultState.Error, message);
	}

	private void fyber_OnInterstitialStatusCloseReceived(string closeReason)
	{
		fyber.OnInterstitialStatusCloseReceived -= fyber_OnInterstitialStatusCloseReceived;
		fyber.OnInterstitialStatusErrorReceived -= fyber_OnInterstitialStatusErrorReceived;

		// Any close reason counts as Finished.
		this.curInterstitialAdResult.SetState(RequestResultState.Finished, closeReason);
	}
	#endregion

	#endregion

	/// <summary>
	/// Clears the pending-show flag for interstitial or video, so a late response no longer
	/// displays; offerwall and other types need nothing here.
	/// </summary>
	public override void Reset(AdTypes adtype)
	{
		switch(adtype)
		{
			case AdTypes.Interstitial:
				this.showInterstitial = false;
				break;
			case AdTypes.Video:
				this.showVideo = false;
				break;
		}
	}
}
