/// <summary>
/// An ad provider that requests and shows interstitial ads.
/// </summary>
public interface IInterstitialAdProvider : IBaseAdProvider
{
	void RequestInterstitialAd();
	bool ShowInsterstitialAd(bool showOnlyIfPreloaded);
}
