/// <summary>
/// Shows the ads of one type through the selector that Ads holds for it. ShowAd says that ads of
/// this type are wanted; each AdRequested then asks the selector for one, if the display allows it
/// at that moment. An ad shown only if preloaded is preloaded there for the next request.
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
		this.adWanted = true;
		this.showOnlyIfPreloaded = showOnlyIfPreloaded;
	}

	public void PreloadAd()
	{
		this.Listen().PreloadAd();
	}

	/// <summary>
	/// Asks the selector for an ad, as ShowAd said; does nothing before ShowAd or while the display
	/// allows none.
	/// </summary>
	protected void AdRequested()
	{
		if(this.adWanted && this.IsAllowedToDisplayAd())
		{
			this.Listen().ShowAd(this.showOnlyIfPreloaded);
			if(this.showOnlyIfPreloaded)
			{
				this.PreloadAd();
			}
		}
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
