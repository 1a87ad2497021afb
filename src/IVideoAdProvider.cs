/// <summary>
/// An ad provider that requests and shows video ads.
/// </summary>
public interface IVideoAdProvider : IBaseAdProvider
{
	void RequestVideoAd();
	bool ShowVideoAd(bool showOnlyIfPreloaded);
}
