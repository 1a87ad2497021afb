/// <summary>
/// Holds the sidekick shop data from the server (own and friends' sidekicks, prices) and tells its
/// listeners when it changes.
/// </summary>
public class SidekickClient
{
	public delegate void SidekicksUpdate(RsSidekickShopInfo data);

	public event SidekicksUpdate OnNewSidekickUpdate;

	readonly MessagingHandler m_messaging;

	SidekickClient(MessagingHandler messaging)
	{
		m_messaging = messaging;
		CurrentSidekickShopData = new RsSidekickShopInfo();
	}

	public static SidekickClient Create(MessagingHandler messaging)
	{
		return new SidekickClient(messaging);
	}

	public RsSidekickShopInfo CurrentSidekickShopData { get; private set; }

	/// <summary>
	/// Null keeps the data held.
	/// </summary>
	public void UpdateSidekickDataFromGivenInfo(RsSidekickShopInfo data)
	{
		if (data != null)
		{
			CurrentSidekickShopData = data;
		}
		RefreshData();
	}

	/// <summary>
	/// Applies an answer of the sidekick actions: its shop data and its messages.
	/// </summary>
	public void UpdateFromResponse(SidekickShopSyncResponse response)
	{
		UpdateSidekickDataFromGivenInfo(response.sidekickShopData);
		if (response.messages != null)
		{
			m_messaging.UpdateMessages(response.messages);
		}
	}

	/// <summary>
	/// Tells the listeners the data held.
	/// </summary>
	public void RefreshData()
	{
		if (OnNewSidekickUpdate != null)
		{
			OnNewSidekickUpdate(CurrentSidekickShopData);
		}
	}

	public ResponseTrade GetSidekickCost()
	{
		return CurrentSidekickShopData.HireTrade;
	}
}
