/*
 * Plays the sidekick features: a friend's sleeping sidekick, the world map's cage, and the
 * tutorials at levels 6 and 8. For the first two, Post acts on the server as a second guest or as
 * this player, and WorldMap then reloads the client so it sees the change.
 */
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The sidekick jobs played from the start: a friend's sidekick, the world map's cage, the meta tutorials.
/// </summary>
public sealed class SidekickJobsTests : StartedGame
{
	/// <summary>
	/// Read again on every access, so the Until waits below see the coins after the wake-up.
	/// </summary>
	static ResponseCurrencyData Currency { get { return ClientHandler.Instance.Currency.CurrentCurrency; } }

	/// <summary>Another player's request, sent past this client.</summary>
	static JObject Post(string action, string session, object body)
	{
		// Each call posts one JSON request and blocks until the reply is parsed.
		using (var http = new HttpClient())
			return JObject.Parse(http.PostAsync(PMF.ServerAddress, new StringContent(JsonConvert.SerializeObject(new { Action = action, Session = session, Data = body }))).Result.Content.ReadAsStringAsync().Result);
	}

	[Fact]
	public void AFriendsSidekickSleepsAfterAGameAndIsWokenUpForItsPrice()
	{
		WorldMap();
		// a friend levels up, hires a sidekick for free, equips it and asks this player for a gift
		string friend = (string)Post("pmf_create_guest_account", null, null)["Session"];
		for (int level = 1; level <= 4; level++)
			Post("finishGame", friend, new { Level = level, Ducks = 3, Score = 100 });
		// Four finished levels level up the friend, so this free purchase succeeds.
		JObject bought = Post("buySidekick", friend, new { isFree = true });
		// The path "$..SidekickId" finds that key at any depth in the reply, and the first match
		// is the bought sidekick.
		string id = (string)bought.SelectTokens("$..SidekickId").First();
		Assert.True((bool)Post("activateSidekick", friend, new { Text = id })["Success"], bought.ToString());
		Assert.True((bool)Post("requestGift", friend, new { Text = PMF.Instance.ActiveUser.UserId })["Success"]);
		// the friend's sidekick joined this player's game: it sleeps
		Assert.True((bool)Post("beginGame", new { Level = 1 })["Success"]);

		WorldMap();
		int soft = Currency.SoftCurrency;
		string shop = Run("click ButtonSidekickShop", "frames 30", "show");
		Assert.Contains("WakeUpPrice: :sc:100", shop);
		Run("click ButtonWakeUp");
		// The wake-up takes exactly the 100 coins shown in the shop.
		Until(() => Currency.SoftCurrency == soft - 100);
		Assert.False(SidekickClientHandler.Instance.CurrentFriendActive.Sleeping);
	}

	[Fact]
	public void TheWorldMapsCageOpensAfterItsLevelAndTheSidekickJoins()
	{
		WorldMap();
		for (int level = 1; level <= 3; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);

		WorldMap();
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.PopupSidekickUnlock));
		Assert.Contains("Header: New sidekick!", Run("show"));
		// The cage's reward is stored against level 3, the last level finished above.
		Assert.Equal(3, PlayerPrefs.GetInt("RewardedLevel", 0));
		Assert.Contains(ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.PlayerSidekicks, s => s.SidekickId == "SK_ape_00");
	}

	[Fact]
	public void AtLevel6TheFreeSidekickTutorialLeadsToTheSidekickShop()
	{
		ReachLevel(6);
		Assert.Contains("Text: FreeSidekick_Tooltip", Run("frames 30", "show"));
		Run("click ButtonSidekickShop", "frames 30");
		Assert.True(HPTutorialFramework.Instance.IsSolved("Free_Sidekick_Tutorial"));
	}

	[Fact]
	public void AtLevel8TheFriendListTutorialOpensTheFriendListAndExplainsIt()
	{
		ReachLevel(8);
		Assert.Contains("Text: FriendList_Tooltip", Run("frames 90", "show"));
		Assert.Contains("Text: FLExplain_Tooltip", Run("click ButtonFriends", "frames 30", "show"));
		Run("touch 10 10", "frames 5");
		Assert.True(HPTutorialFramework.Instance.IsSolved(FriendlistTutorialHook.Key));
	}
}
