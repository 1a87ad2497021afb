/*
 * Runs the mobile framework against an in-process server on a free port, each test with fresh
 * statics and its own temporary data folder. Requests go out over real HTTP, and answers come back
 * only while Wait pumps engine frames. Several tests first create a guest account through
 * CreateAccount, then send setLocale through SetLocale and check the session, error events or
 * relog that follow. The sync test feeds a queued request through SyncServer, and the purchase
 * test checks that a purchase is refused.
 */
using System;
using System.IO;
using GameServerStub;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

// The framework against the server stand-in, started in-process on a free port.
public class FrameworkTests : IDisposable
{
	readonly Server m_server = new Server();

	public FrameworkTests()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "pmf-test-" + Guid.NewGuid().ToString("N"));
		// Start(0) asks for any free port, and its result becomes the port in the server address.
		PMF.ServerAddress = "http://127.0.0.1:" + m_server.Start(0) + "/";
		// Every test reaches the framework through PMF.Instance after this component is added.
		new GameObject("PMF").AddComponent<PMF>();
	}

	/// <summary>
	/// The server is stopped before the statics are reset, so the next test starts clean.
	/// </summary>
	public void Dispose()
	{
		m_server.Stop();
		Fresh.Start();
	}

	/// <summary>
	/// Runs frames while the answer travels over real HTTP.
	/// </summary>
	static bool Wait(Func<bool> done)
	{
		var until = DateTime.UtcNow.AddSeconds(10);
		while (!done() && DateTime.UtcNow < until)
		{
			EngineHost.Frame();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	static void CreateAccount()
	{
		// Null login data starts with no existing login, and IsCreatingAnAccount stays true until
		// the new guest account is made.
		PMF.Instance.NormalStartAction((PMFResponseLoginData)null);
		Assert.True(Wait(() => !PMF.Instance.IsCreatingAnAccount));
	}

	static PMFNetResponse<PMFNoResponseData, PMFRequestTextData> SetLocale()
	{
		PMFNetResponse<PMFNoResponseData, PMFRequestTextData> answer = null;
		new PMFNetRequest<PMFRequestTextData, PMFNoResponseData>("setLocale", r => answer = r, new PMFRequestTextData { Text = "de" }).Send();
		// The request counts as pending right after Send, before any frame has run.
		Assert.Equal(1, PMF.Instance.IsRequestPending("setLocale"));
		Assert.True(Wait(() => answer != null));
		return answer;
	}

	[Fact]
	public void FirstLoginCreatesAnAccountWhoseSessionTheNextRequestsUse()
	{
		Assert.True(PMF.Instance.IsFirstTimeLogin);
		CreateAccount();
		Assert.True(PMF.Instance.IsNewlyRegistered);
		string session = PMF.Instance.ActiveSession.Token;

		var answer = SetLocale();
		Assert.True(answer.Success);
		Assert.Equal(session, answer.Session);
		Assert.Equal(session, PMF.Instance.ActiveSession.Token);
		Assert.Equal(0, PMF.Instance.IsRequestPending("setLocale"));

		// the guest login outlives the run
		Fresh.Start();
		new GameObject("PMF").AddComponent<PMF>();
		Assert.False(PMF.Instance.IsFirstTimeLogin);
		Assert.Equal("Guest", PMF.Instance.CurrentLoginStateAuthenticationData.AccountType);
	}

	[Fact]
	public void LostSessionReachesOnRequestErrorAndRelogs()
	{
		CreateAccount();
		PMF.Instance.MakeRelogPossibleAgain();
		PMF.Instance.ActiveSession.Token = "stale";
		string failedAction = null;
		int error = 0;
		PMF.Instance.OnRequestError += (action, code) => { failedAction = action; error = code; };

		// The stale token makes the server answer with error code 1. That code reaches
		// OnRequestError and starts a relog.
		Assert.False(SetLocale().Success);
		Assert.Equal("setLocale", failedAction);
		Assert.Equal(1, error);
		Assert.True(Wait(() => PMF.Instance.IsLoggedIn));
		Assert.NotEqual("stale", PMF.Instance.ActiveSession.Token);
		Assert.True(SetLocale().Success);
	}

	[Fact]
	public void NoServerRaisesOnNetworkError()
	{
		// With the server gone, the request fails as a network error and never reaches
		// OnRequestError.
		m_server.Stop();
		string failedAction = null;
		PMF.Instance.OnNetworkError += action => failedAction = action;

		Assert.False(SetLocale().Success);
		Assert.Equal("setLocale", failedAction);
	}

	[Fact]
	public void SyncHandsEachSyncableItsPartOfTheAnswer()
	{
		CreateAccount();
		// The user id is the guest token's text before its first 'x'; a token "42x…" gives 42.
		PMF.Instance.NormalStartAction(new PMFResponseLoginData { UserId = long.Parse(PMFCredStore.GuestToken.Split('x')[0]) });
		var queue = new Queue();
		queue.Requests.elements.Add(new CacheDataObject("setLocale_1", "setLocale", new PMFRequestTextData { Text = "fr" }, 1));
		var sync = new SyncServer<GameSyncRequestResponse>(null);
		sync.Add(queue);
		bool completed = false;
		sync.SyncCompleted += answer => completed = true;
		sync.Sync();

		Assert.True(Wait(() => completed));
		// The sync answer lists the ids of the queued requests the server handled.
		Assert.Contains("setLocale_1", ((OfflineDataCacheSyncedObject)queue.Answer).requestIds);
	}

	/// <summary>
	/// Syncs under the name "offline_data", and only while it holds at least one request.
	/// </summary>
	class Queue : Syncable
	{
		public DataObjectList Requests = new DataObjectList();
		public SyncObjectResponse Answer;
		public string SyncName { get { return "offline_data"; } }
		public DataObject SyncData { get { return Requests; } }
		public bool NeedsSyncing { get { return Requests.elements.Count > 0; } }
		public void Synced(SyncObjectResponse response) { Answer = response; }
	}

	[Fact]
	public void PurchaseAnswersUnpaid()
	{
		PMF.Instance.NormalStartAction(new PMFResponseLoginData { UserId = 7 });
		PMFInAppPurchases purchases = PMF.Instance.ActiveUser.Purchases;
		bool paid = false;
		purchases.OnPurchaseSuccess += sku => paid = true;
		ResponseTrade.TradeResponse? result = null;
		// The callback must run inside BuyProduct, because the result is checked without waiting.
		purchases.BuyProduct("coins_small", new ResponseIAPInfo(), r => result = r);

		Assert.Equal(ResponseTrade.TradeResponse.Error, result);
		Assert.False(paid);
	}
}
