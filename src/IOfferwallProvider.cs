/// <summary>
/// An ad provider that requests and shows an offer wall.
/// </summary>
public interface IOfferwallProvider : IBaseAdProvider
{
	void RequestOfferWall();
	bool ShowOfferWall(bool showOnlyIfPreloaded);
}
