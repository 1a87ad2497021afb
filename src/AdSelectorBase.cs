/*
 * Chooses among ad providers for one ad type and falls back through them in priority order.
 * Initialize keeps only the providers named in the data's priority list that exist, support the
 * selector's AdType and implement T. PreloadAd and ShowAd store the chosen request method in
 * currentRequestAction and run it against CurrentProvider. Results come back through
 * ProcessRequestResult: on Error, TimeOut or Undefined it moves to the next provider and reruns
 * the stored method, raising NoAdAvailable once the index wraps to 0. Other results go to the
 * subclass's ProcessSuccessfulRequestResult, which turns them into AdReadyToDisplay or AdFinished,
 * and Initialize must run before any request because the provider array is only created there.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Galvomex;

public abstract class AdSelectorBase
{
	#region events

	public event Action        NoAdAvailable;
	public event Action<string> AdReadyToDisplay;
	public event Action<bool>  AdFinished;
	/// <summary>
	/// Holds the request method of the latest PreloadAd or ShowAd call, so ProcessRequestResult can
	/// repeat it on the next provider after a failure; null means a failure reruns nothing.
	/// </summary>
	private event Action currentRequestAction;

	#endregion

	protected AdData data;
	/// <summary>
	/// Index into the subclass's provider list; PreloadAd resets it to 0, while ShowAd keeps
	/// whatever provider the last request ended on.
	/// </summary>
	protected int currentProviderIndex;
	/// <summary>
	/// Set when DisplayAd reports success and cleared when a finished result arrives; while it is
	/// set, ShowAd returns without doing anything.
	/// </summary>
	protected bool IsShowingAd;
	/// <summary>
	/// Dropping the stored action means a later failure result no longer reruns a request on the
	/// next provider.
	/// </summary>
	public virtual void TerminateRequesting()
	{
		this.currentRequestAction = null;
	}

	public AdData Data
	{
		get { return this.data; }
	}

	#region protected and private methods

	protected abstract AdTypes AdType
	{
		get;
	}

	public abstract bool HasAnyProvider
	{
		get;
	}

	protected abstract void DoAdPreloading();

	public void PreloadAd()
	{
		// Starting at 0 matters because ProcessRequestResult treats a wrap back to 0 as every
		// provider having failed.
		this.currentProviderIndex = 0;
		this.RequestAd(this.DoAdPreloading);
	}

	public void ShowAd(bool showOnlyIfPreloaded)
	{
		if(this.IsShowingAd)
		{
			return;
		}

		if(showOnlyIfPreloaded)
		{
			this.RequestAd(this.ShowAdIfPreloaded);
		}
		else
		{
			this.RequestAd(this.ShowAd);
		}
	}

	private void ShowAdIfPreloaded()
	{
		// A false return means the current provider had nothing ready under the preloaded-only
		// rule, and that is reported at once as NoAdAvailable; the plain ShowAd path raises
		// nothing on false.
		var successfull = this.DisplayAd(true);

		if(!successfull)
		{
			this.InvokeNoAdAvailableEvent();
		}
		else
		{
			this.IsShowingAd = true;
		}
	}

	private void ShowAd()
	{
		if(this.DisplayAd(false))
		{
			this.IsShowingAd = true;
		}
	}

	protected abstract bool DisplayAd(bool showOnlyIfPreloaded);

	internal abstract void ProcessRequestResult(AdRequestResult result);

	private void RequestAd(Action requestMethod)
	{
		// Stored before the checks, so even a request rejected here replaces the action that a
		// later failure result would rerun.
		this.currentRequestAction = requestMethod;

		if(!Ads.IsInitialized)
		{
			Debug.LogWarning("Ad Request failed: Ads where not initialized successfully");
			this.InvokeNoAdAvailableEvent();
			return;
		}

		if(!this.HasAnyProvider)
		{
			Debug.LogWarning("Ad Request failed: No provider available");
			this.InvokeNoAdAvailableEvent();
			return;
		}

		Debug.Log("Ad Requested");
		// Runs synchronously against CurrentProvider; the outcome arrives later through
		// ProcessRequestResult.
		requestMethod();
	}

	/// <summary>
	/// Called by ProcessRequestResult to retry the stored request once it has switched to the next
	/// provider.
	/// </summary>
	protected void InvokeCurrentRequestAction()
	{
		if(this.currentRequestAction != null)
		{
			this.currentRequestAction();
		}
	}

	protected abstract void ProcessSuccessfulRequestResult(AdRequestResult result);
	
	#endregion

	#region public methods

	/// <summary>
	/// Clears the event listeners.
	/// Note: this should never be call in common circumstances! Use this only if you have 100% control over the event listeners.
	/// The proper way to archive this normaly is to to use event -= listener.
	/// 
	/// This method is ment for debugging and exceptional cases only.
	/// </summary>
	public void ClearEventListeners()
	{
		Debug.Log("Clearing Event Listeners");
		this.NoAdAvailable  = null;
		this.AdReadyToDisplay = null;
		this.AdFinished       = null;
		this.currentRequestAction = null;
	}
	#endregion

	#region event invokation

	protected void InvokeNoAdAvailableEvent()
	{
		if(this.NoAdAvailable != null)
		{
			this.NoAdAvailable();
		}
	}

	protected void InvokeAdReadyToDisplayEvent(string uri)
	{
		if(this.AdReadyToDisplay != null)
		{
			this.AdReadyToDisplay(uri);
		}
	}

	protected void InvokeAdFinishedEvent(bool successfully)
	{
		if(this.AdFinished != null)
		{
			this.AdFinished(successfully);
		}
	}
	#endregion
}

/// <summary>
/// Providers keep the order of data.ProviderPriority; a name that is missing, unsupported or
/// of the wrong interface gets no slot.
/// </summary>
public abstract class AdSelectorBase<T> : AdSelectorBase where T : class, IBaseAdProvider
{
	/// <summary>
	/// Filled only by Initialize, so HasAnyProvider and CurrentProvider must not be read before
	/// Initialize has run.
	/// </summary>
	private T[] providers;

	#region public members

	public T CurrentProvider
	{
		get
		{
			// Null when the list is empty; otherwise the provider at currentProviderIndex, which
			// NextProvider keeps inside the array bounds.
			return this.HasAnyProvider ? this.providers[this.currentProviderIndex] : null;
		}
	}

	public override bool HasAnyProvider
	{
		get
		{
			return this.providers.Length > 0;
		}
	}

	#endregion

	#region public methods

	/// <summary>
	/// Initializes the selector what tells which providers are ment to be used and in which order.
	/// If the prefered providers order is different then in the allProviders list this function determines
	/// the best (prefered) providers for the given allProviders.
	/// </summary>
	/// <param name="allProviders"></param>
	public void Initialize(IEnumerable<AdBaseProvider> allProviders, AdData data)
	{
		this.data = data;
		Debug.Log(data.ToString());
		// Sized to the priority list with one slot per name; slots left null by the checks below
		// are dropped at the end, so for priority a, b, c with b unknown the result is a, c.
		this.providers = new T[data.ProviderPriority.Length];

		for(int i = 0; i < this.providers.Length; i++)
		{
			var providerName = data.ProviderPriority[i];
			// The first provider whose Identifier equals the name wins, and later duplicates in
			// allProviders are ignored.
			var provider = allProviders.FirstOrDefault(o => o.Identifier == providerName);

			if(provider != null)
			{
				if(provider.Supports(this.AdType))
				{
					var tProvider = provider as T;

					if(tProvider != null)
					{
						this.providers[i] = tProvider;
					}
					else
					{
						Debug.LogError(string.Format("Provider '{0}' has not the interface it should have: {1}", provider.GetType().FullName, typeof(T).FullName));
					}
				}
				else
				{
					Debug.LogError(string.Format("Provider '{0}' doesn't support {1}", providerName, this.AdType));
				}
			}
			else
			{
				Debug.LogError(string.Format("Provider not found: {0}", providerName));
			}
		}
		this.providers = this.providers.Where(o => o != null).ToArray();
	}

	#endregion

	#region protected or private methods

	public override void TerminateRequesting()
	{
		// Clearing the stored action first stops retries; each provider's Reset then drops any
		// pending show state for this selector's ad type.
		base.TerminateRequesting();

		// reset all providers
		foreach(var provider in this.providers)
		{
			provider.Reset(this.AdType);
		}
	}

	/// <summary>
	/// Advances circularly: with 3 providers, index 2 becomes (2+1)%3 = 0. At least one provider is
	/// required, because the modulus is the provider count.
	/// </summary>
	protected T NextProvider()
	{
		this.currentProviderIndex = (this.currentProviderIndex + 1) % this.providers.Length;

		return this.providers[this.currentProviderIndex];
	}

	internal override void ProcessRequestResult(AdRequestResult result)
	{
		// A finished result ends the current display, so ShowAd is accepted again.
		if(result.IsFinished())
		{
			this.IsShowingAd = false;
		}

		switch(result.State)
		{
			case RequestResultState.Error:
				var currentProvider = this.CurrentProvider;
				Debug.LogError(currentProvider.Identifier + ": Ad Request Error: " + result.Info);
				break;

			case RequestResultState.TimeOut:
				currentProvider = this.CurrentProvider;
				Debug.LogError(currentProvider.Identifier + ": Ad Request Time Out. " + result.Info);
				break;

			case RequestResultState.Undefined:
				currentProvider = this.CurrentProvider;
				Debug.LogError(currentProvider.Identifier + ": Ad Request Undefined. This should never happen. " + result.Info);
				break;

			// Every state other than the three failure states goes to the subclass without
			// switching provider.
			default:
				Debug.Log(string.Format(CurrentProvider.Identifier + ": Request Result: {0} ({1})", result.State, result.Info));
				this.ProcessSuccessfulRequestResult(result);
				return;
		}

		// After a failure the index moves on. For a sequence begun by PreloadAd, two providers
		// failing at 0 and then 1 land back on 0 and raise NoAdAvailable; any other index reruns
		// the stored request on the new provider.
		this.NextProvider();

		if(this.currentProviderIndex == 0)
		{
			this.InvokeNoAdAvailableEvent();
		}
		else
		{
			this.InvokeCurrentRequestAction();
		}
	}
	#endregion
}

/// <summary>
/// Maps Ready to AdReadyToDisplay and Finished to AdFinished(true); Aborted is not expected for
/// interstitials and is only logged.
/// </summary>
public class InterstitialAdSelector : AdSelectorBase<IInterstitialAdProvider>
{
	protected override AdTypes AdType
	{
		get { return AdTypes.Interstitial; }
	}

	protected override void DoAdPreloading()
	{
		this.CurrentProvider.RequestInterstitialAd();
	}

	protected override bool DisplayAd(bool showOnlyIfPreloaded)
	{
		return this.CurrentProvider.ShowInsterstitialAd(showOnlyIfPreloaded);
	}

	protected override void ProcessSuccessfulRequestResult(AdRequestResult result)
	{
		switch(result.State)
		{
			case RequestResultState.Ready:
				this.InvokeAdReadyToDisplayEvent(result.Info);
				break;

			case RequestResultState.Finished:
				this.InvokeAdFinishedEvent(true);
				break;

			default:
				UnityEngine.Debug.LogError("unexpected request result: " + result.State.ToString());
				break;
		}
	}
}

/// <summary>
/// Unlike the interstitial selector, this one reports Aborted as AdFinished(false).
/// </summary>
public class OfferwallAdSelector : AdSelectorBase<IOfferwallProvider>
{
	protected override AdTypes AdType
	{
		get { return AdTypes.Offerwall; }
	}

	protected override void DoAdPreloading()
	{
		this.CurrentProvider.RequestOfferWall();
	}

	protected override bool DisplayAd(bool showOnlyIfPreloaded)
	{
		return this.CurrentProvider.ShowOfferWall(showOnlyIfPreloaded);
	}

	protected override void ProcessSuccessfulRequestResult(AdRequestResult result)
	{
		switch(result.State)
		{
			case RequestResultState.Ready:
				this.InvokeAdReadyToDisplayEvent(result.Info);
				break;

			case RequestResultState.Finished:
				this.InvokeAdFinishedEvent(true);
				break;

			case RequestResultState.Aborted:
				this.InvokeAdFinishedEvent(false);
				break;

			default:
				UnityEngine.Debug.LogError("unexpected request result: " + result.State.ToString());
				break;
		}
	}
}

/// <summary>
/// Maps results the same way as the offerwall selector.
/// </summary>
public class VideoAdSelector : AdSelectorBase<IVideoAdProvider>
{
	protected override AdTypes AdType
	{
		get { return AdTypes.Video; }
	}

	protected override void DoAdPreloading()
	{
		this.CurrentProvider.RequestVideoAd();
	}

	protected override bool DisplayAd(bool showOnlyIfPreloaded)
	{
		return this.CurrentProvider.ShowVideoAd(showOnlyIfPreloaded);
	}

	protected override void ProcessSuccessfulRequestResult(AdRequestResult result)
	{
		switch(result.State)
		{
			case RequestResultState.Ready:
				this.InvokeAdReadyToDisplayEvent(result.Info);
				break;

			case RequestResultState.Finished:
				this.InvokeAdFinishedEvent(true);
				break;

			case RequestResultState.Aborted:
				this.InvokeAdFinishedEvent(false);
				break;

			default:
				UnityEngine.Debug.LogError("unexpected request result: " + result.State.ToString());
				break;
		}
	}
}
