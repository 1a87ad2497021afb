/// <summary>
/// Shows the ads of one type through the selector that Ads holds for it. ShowAd only notes that an
/// ad is wanted, if the display allows one now; AdRequested then asks the selector for it.
/// </summary>
public class AdDisplay
{
	private bool adWanted;
	private bool showOnlyIfPreloaded;

	public AdDisplay()
	{
	}

	public AdTypes AdType
	{
		get;
		set;
	}

	/// <summary>
	/// The server's settings for this type; null until Ads is initialized.
	/// </summary>
	public AdData Data
	{
		get { return Ads.GetSelector(this.AdType).Data; }
	}

	public void ShowAd(bool showOnlyIfPreloaded)
	{
		this.adWanted = this.IsAllowedToDisplayAd();
		this.showOnlyIfPreloaded = showOnlyIfPreloaded;
	}

	public void PreloadAd()
	{
		this.Listen().PreloadAd();
	}

	/// <summary>
	/// Asks the selector for the ad that ShowAd noted; does nothing if none is wanted.
	/// </summary>
	protected void AdRequested()
	{
		if(!this.adWanted)
		{
			return;
		}

		this.adWanted = false;
		this.Listen().ShowAd(this.showOnlyIfPreloaded);
	}

	protected virtual bool IsAllowedToDisplayAd()
	{
		return Ads.IsInitialized && Ads.GetSelector(this.AdType).HasAnyProvider;
	}

	protected virtual void NoAdAvailable()
	{
	}

	protected virtual void AdFinished(bool successfully)
	{
	}

	/// <summary>
	/// Subscribed anew on each request, so a ClearEventListeners on the selector loses nothing.
	/// </summary>
	private AdSelectorBase Listen()
	{
		var selector = Ads.GetSelector(this.AdType);
		selector.NoAdAvailable -= this.NoAdAvailable;
		selector.NoAdAvailable += this.NoAdAvailable;
		selector.AdFinished -= this.AdFinished;
		selector.AdFinished += this.AdFinished;
		return selector;
	}
}
