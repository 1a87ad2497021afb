using System;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// A player logged in to the server stand-in as the world map's preloader does it: a guest account,
/// "loginGame", then ClientHandler filled from the answer.
/// </summary>
public sealed class MetaSession : IDisposable
{
	public readonly GameServerStub.Server Server = new GameServerStub.Server();
	public readonly ClientHandler Client;
	public readonly LoginGameResponse Login;

	public MetaSession()
	{
		Fresh.Start();
		PMF.ServerAddress = "http://127.0.0.1:" + Server.Start(0) + "/";
		new GameObject("OnlineRequestSwitch").AddComponent<OnlineRequestSwitch>();
		new GameObject("PMF").AddComponent<PMF>();
		PMF.Instance.NormalStartAction(null);
		Wait(() => !PMF.Instance.IsCreatingAnAccount);

		LoginGameRequest request = new LoginGameRequest();
		Wait(() => request.Done);
		Login = request.Response.Data;
		PMF.Instance.NormalStartAction(Login.pmf_account_login);
		ClientHandler.AllowedToInit = true;
		Client = ClientHandler.Instance;
		EngineHost.Frame();
		Client.Currency.PushCurrencyData(Login.getCurrency);
		Client.ShopClient.UpdateShopData(Login.getShopData);
		Client.SidekickClient.UpdateSidekickDataFromGivenInfo(Login.getSidekickShopData);
		Client.UpdateGameProgress(Login.loadGame);
		Client.UpdateMessages(Login.getMessages);
	}

	public PlayEnergyInfo Energy { get { return Client.Currency.CurrentCurrency.PlayEnergyData; } }

	public static void Wait(Func<bool> done)
	{
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return done(); }, 5000));
	}

	/// <summary>
	/// Begins the level and finishes it with the given stars and score, as WorldMapDataLoader
	/// sends the debrief; returns the soft currency earned.
	/// </summary>
	public int Play(int level, int ducks, int score)
	{
		MainGameClient game = Client.MainGameClient;
		game.LevelToLoad = level;
		var begin = game.PrepareMainGame();
		Wait(() => !begin.MoveNext());

		int earned = -1;
		game.SendDebriefData(Debrief(level, ducks, score), softCurrency => earned = softCurrency);
		Client.LoadSavegame();
		Wait(() => earned >= 0);
		return earned;
	}

	/// <summary>
	/// MainGameDebriefData reads the finished board; here it is filled as the board left it.
	/// </summary>
	public static MainGameDebriefData Debrief(int level, int ducks, int score)
	{
		var debrief = (MainGameDebriefData)RuntimeHelpers.GetUninitializedObject(typeof(MainGameDebriefData));
		typeof(MainGameDebriefData).GetProperty("Level").SetValue(debrief, level);
		typeof(MainGameDebriefData).GetProperty("DucksGained").SetValue(debrief, ducks);
		typeof(MainGameDebriefData).GetProperty("Score").SetValue(debrief, score);
		typeof(MainGameDebriefData).GetProperty("Combos").SetValue(debrief, new[] { new[] { 3, 2 } });
		return debrief;
	}

	/// <summary>
	/// Another player's request, sent past the client.
	/// </summary>
	public JObject Post(string action, string session, object data)
	{
		string body = JsonConvert.SerializeObject(new { Action = action, Session = session, Data = data });
		using (HttpClient http = new HttpClient())
		{
			return JObject.Parse(http.PostAsync(PMF.ServerAddress, new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
		}
	}

	public void Dispose()
	{
		Server.Stop();
	}
}
