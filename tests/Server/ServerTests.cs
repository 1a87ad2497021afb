/*
 * The constructor starts a server on a free port, and RunOnData replaces it with one that reads
 * its own Resources folder. Post wraps an action, a session and the data in one JSON body and
 * parses the reply, whose Success, Error, Session and Data fields the tests check. Error 1 answers
 * an unknown session, error 2 answers a refused request, and codes 128 and 132 are checked where
 * the server returns them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using GameServerStub;
using Newtonsoft.Json.Linq;
using Xunit;

// The game's server stand-in, started in-process on a free port and spoken to over real HTTP.
public class ServerTests : IDisposable
{
	/// <summary>
	/// A single client is shared by every test.
	/// </summary>
	static readonly HttpClient Http = new HttpClient();
	Server server;
	string address;

	void Run(string resources = null)
	{
		// The previous server is stopped first, so a later Run replaces the one the constructor
		// started; on the first call there is none.
		server?.Stop();
		server = resources == null ? new Server() : new Server(resources);
		// Start(0) lets the system pick the port and returns it.
		address = "http://127.0.0.1:" + server.Start(0) + "/";
	}

	public ServerTests() { Run(); }

	public void Dispose()
	{
		server.Stop();
		// Only RunOnData sets resources, so a test that never calls it has no folder to delete.
		if (resources != null)
		{
			Directory.Delete(resources, true);
		}
	}

	string resources;

	/// <summary>Runs the server on a Resources folder of its own whose balancing directory holds these files.</summary>
	string RunOnData(JObject files)
	{
		resources = Path.Combine(Path.GetTempPath(), "server-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(resources, "Fallback"));
		string content = files.ToString();
		// The files' JSON goes in as a string under the directory "balancing" with an empty hash;
		// the same text is returned for the login test to compare after unpacking.
		File.WriteAllText(Path.Combine(resources, "Fallback", "balancing.json"), new JObject { ["Directory"] = "balancing", ["Hash"] = "", ["Content"] = content }.ToString());
		Run(resources);
		return content;
	}

	JObject Post(string action, string session, object data = null)
	{
		// Without data, the Data field is sent as JSON null.
		string body = new JObject { ["Action"] = action, ["Session"] = session, ["Data"] = data == null ? null : JToken.FromObject(data) }.ToString();
		var answer = Http.PostAsync(address, new StringContent(body, Encoding.UTF8, "application/json")).Result;
		return JObject.Parse(answer.Content.ReadAsStringAsync().Result);
	}

	JObject Login(string session = null, object checksums = null)
	{
		// Without a session and with empty authentication, a new guest account is made; with a
		// known session, the same user logs in again.
		return Post("loginGame", session, new { AccountType = (string)null, AuthenticationInfo = new { }, DirectoryChecksums = checksums ?? new { } });
	}

	static int Energy(JObject currency) { return (int)currency["PlayEnergyData"]["PlayEnergy"]; }

	[Fact]
	public void GuestAccountIsCreatedAndLogsInAgain()
	{
		JObject first = Login();
		Assert.True((bool)first["Success"]);
		long user = (long)first["Data"]["pmf_account_login"]["UserId"];
		Assert.Equal(1, (int)first["Data"]["loadGame"]["HighestLevel"]);
		Assert.Equal(5, Energy((JObject)first["Data"]["getCurrency"]));
		Assert.Equal(user, (long)Login((string)first["Session"])["Data"]["pmf_account_login"]["UserId"]);

		JObject guest = Post("pmf_create_guest_account", null);
		// The guest account's Text holds the user and the token joined by 'x'.
		string[] token = ((string)guest["Data"]["Text"]).Split('x');
		JObject byToken = Post("loginGame", null, new { AccountType = "Guest", AuthenticationInfo = new { User = token[0], Token = token[1] } });
		Assert.True((bool)byToken["Success"]);
		Assert.NotEqual(user, (long)byToken["Data"]["pmf_account_login"]["UserId"]);
	}

	[Fact]
	public void UnknownSessionAnswersNoSession()
	{
		JObject answer = Post("syncGame", "no-such-session", new { });
		Assert.False((bool)answer["Success"]);
		Assert.Equal(1, (int)answer["Error"]);
		// Login answers an unknown session with error 1 as well.
		Assert.Equal(1, (int)Login("no-such-session")["Error"]);
	}

	[Fact]
	public void BeginGameTakesPlayEnergyAndRefusesWhenNoneIsLeft()
	{
		string session = (string)Login()["Session"];
		// A new account starts with 5 energy, and each begin takes one: 4, 3, 2, 1, 0. The sixth
		// begin is refused with error 2.
		for (int left = 4; left >= 0; left--)
		{
			JObject begun = Post("beginGame", session, new { SelectedSlots = new int[0] });
			Assert.Equal(left, Energy((JObject)begun["Data"]["getCurrency"]));
		}
		JObject refused = Post("beginGame", session, new { SelectedSlots = new int[0] });
		Assert.False((bool)refused["Success"]);
		Assert.Equal(2, (int)refused["Error"]);
	}

	[Fact]
	public void BeginGameChargesTheChosenBoosterSlots()
	{
		string session = (string)Login()["Session"];
		JObject begun = Post("beginGame", session, new { SelectedSlots = new[] { 0 } });
		// Slot 0 costs 150 of the starting 500.
		Assert.Equal(500 - 150, (int)begun["Data"]["getCurrency"]["SoftCurrency"]);
		// slot 1 opens at level 5
		Assert.Equal(2, (int)Post("beginGame", session, new { SelectedSlots = new[] { 1 } })["Error"]);
	}

	[Fact]
	public void FinishGameStoresStarsAndScoreAndPaysCurrency()
	{
		string session = (string)Login()["Session"];
		JObject finished = Post("finishGame", session, new { Level = 1, Ducks = 2, Score = 900, Combos = new[] { new[] { 3, 2 }, new[] { 5, 1 } } });
		JObject save = (JObject)finished["Data"]["loadGame"];
		Assert.Equal(2, (int)save["HighestLevel"]);
		Assert.Equal(2, (int)save["Levels"][0]["Ducks"]);
		Assert.Equal(900, (int)save["Levels"][0]["Score"]);
		// base 40 + combos 2*2 + 1*5
		Assert.Equal("49", (string)finished["Data"]["endGame"]["Text"]);
		// 500 starting currency plus the 49 earned gives 549.
		Assert.Equal(549, (int)Post("syncGame", session, new { })["Data"]["getCurrency"]["SoftCurrency"]);

		// a replay pays the halved base, a lower result keeps the best
		JObject replay = Post("finishGame", session, new { Level = 1, Ducks = 1, Score = 100, Combos = new int[0][] });
		Assert.Equal("20", (string)replay["Data"]["endGame"]["Text"]);
		Assert.Equal(900, (int)replay["Data"]["loadGame"]["Levels"][0]["Score"]);
		// Only level 2 is open after the first win, so finishing level 3 is refused.
		Assert.Equal(2, (int)Post("finishGame", session, new { Level = 3, Ducks = 3, Score = 1 })["Error"]);
	}

	[Fact]
	public void TradeTakesThePriceOrAnswers128()
	{
		string session = (string)Login()["Session"];
		JObject bought = Post("trade", session, new { Text = "MoreMoves" });
		Assert.Equal(200, (int)bought["Data"]["trade"]["Price"]);
		// The purchase comes with a "currency" message that carries the new balance, 500 - 200.
		JObject update = (JObject)bought["Data"]["getMessages"]["Messages"].Single(m => (string)m["Subject"] == "currency");
		Assert.Equal(300, (int)JObject.Parse((string)update["Message"])["SoftCurrency"]);

		JObject refused = Post("trade", session, new { Text = "Coins_Small" });
		Assert.False((bool)refused["Success"]);
		Assert.Equal(128, (int)refused["Error"]);
		// An unknown item is refused with 2, not 128.
		Assert.Equal(2, (int)Post("trade", session, new { Text = "IAMACHEAT0R" })["Error"]);
	}

	[Fact]
	public void LevelUpMessageMakesOneSidekickFree()
	{
		// A balancing folder with a maximum level of 10 and three sidekicks.
		RunOnData(new JObject { ["ClientData"] = "{\"MaxLevel\": 10}", ["SidekickData"] = "{\"Sidekicks\": {\"SK_ape_00\": {}, \"SK_cat_00\": {}, \"SK_dog_00\": {}}}" });
		string session = (string)Login()["Session"];
		for (int level = 1; level <= 4; level++)
		{
			Post("finishGame", session, new { Level = level, Ducks = 3, Score = 100 });
		}
		JObject levelUp = (JObject)Post("syncGame", session, new { })["Data"]["getMessages"]["Messages"].Single(m => (string)m["Category"] == "levelup");
		Assert.Equal("2", (string)levelUp["Message"]);

		JObject bought = Post("buySidekick", session, new { boughtSidekick = "SK_cat_00", isFree = true });
		Assert.Equal("SK_cat_00", (string)bought["Data"]["boughtSidekick"]["SidekickId"]);
		// The free purchase uses up the level-up message.
		Assert.DoesNotContain(bought["Data"]["messages"]["Messages"], m => (string)m["Category"] == "levelup");
		// level 3 won: its sidekick came with the win
		Assert.Equal(new[] { "SK_ape_00", "SK_cat_00" }, bought["Data"]["sidekickShopData"]["Sidekicks"].Select(s => (string)s["SidekickId"]));
		Assert.Equal(2, (int)Post("buySidekick", session, new { boughtSidekick = "SK_dog_00", isFree = true })["Error"]);
		// A second free sidekick is refused with 2, and a paid one with 128.
		Assert.Equal(128, (int)Post("buySidekick", session, new { boughtSidekick = "SK_dog_00", isFree = false })["Error"]);
	}

	[Fact]
	public void GiftLeavesAMessageForTheFriendOncePerCooldown()
	{
		string sender = (string)Login()["Session"];
		JObject friendLogin = Login();
		string friend = (string)friendLogin["Session"];
		string friendId = (string)friendLogin["Data"]["pmf_account_login"]["UserId"];
		// The friend's game takes one energy, so accepting the gift has something to restore.
		Post("beginGame", friend, new { SelectedSlots = new int[0] });

		Assert.True((bool)Post("sendGift", sender, new { Text = friendId })["Success"]);
		// A second gift to the same friend inside the cooldown is refused with 132.
		Assert.Equal(132, (int)Post("sendGift", sender, new { Text = friendId })["Error"]);
		JObject gift = (JObject)Post("syncGame", friend, new { })["Data"]["getMessages"]["Messages"].Single(m => (string)m["Category"] == "gift");
		JObject answered = Post("respondMessage", friend, new { MessageId = (string)gift["MessageId"], ResponseType = 0 });
		Assert.DoesNotContain(answered["Data"]["Messages"], m => (string)m["Category"] == "gift");
		Assert.Equal(5, Energy((JObject)Post("syncGame", friend, new { })["Data"]["getCurrency"]));
	}

	[Fact]
	public void SyncReplaysTheOfflineQueueOnce()
	{
		string session = (string)Login()["Session"];
		// Each queued request carries its own id, action, data and timestamp; the ids come back in
		// the order they were replayed.
		var queue = new { offline_data = new { elements = new object[] {
			new { requestID = "beginGame_1", action = "beginGame", requestData = new { SelectedSlots = new int[0] }, timestamp = 1 },
			new { requestID = "finishGame_2", action = "finishGame", requestData = new { Level = 1, Ducks = 1, Score = 50 }, timestamp = 2 } } } };
		JObject synced = Post("sync", session, queue);
		Assert.Equal(new[] { "beginGame_1", "finishGame_2" }, synced["Data"]["offline_data"]["requestIds"].Select(x => (string)x));
		Assert.Equal(2, (int)synced["Data"]["GameData"]["loadGame"]["HighestLevel"]);
		// the win gave back the energy the game took
		Assert.Equal(5, Energy((JObject)synced["Data"]["GameData"]["currencies"]));
		int soft = (int)synced["Data"]["GameData"]["currencies"]["SoftCurrency"];
		// Sending the same queue again leaves the soft currency unchanged, because requests that
		// were already replayed are not applied twice.
		Assert.Equal(soft, (int)Post("sync", session, queue)["Data"]["GameData"]["currencies"]["SoftCurrency"]);
	}

	[Fact]
	public void LoginSendsTheGameDataDirectoriesThatChanged()
	{
		string content = RunOnData(new JObject { ["Level1"] = "{}", ["Level2"] = "{}", ["Level3"] = "{}" });

		JObject login = Login();
		// Three Level entries give a MaxLevel of 3.
		Assert.Equal(3, (int)login["Data"]["levelData"]["levelBalancing"]["MaxLevel"]);
		// Each changed directory is sent as base64 of the gzipped content.
		byte[] gzip = Convert.FromBase64String((string)login["Data"]["getClientData"]["ChangedDirectories"]["balancing"]);
		using (var reader = new StreamReader(new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress)))
		{
			Assert.Equal(content, reader.ReadToEnd());
		}
		// The checksum is the lowercase hex MD5 of the gzipped bytes; once the client sends it
		// back, balancing is no longer reported as changed.
		string hash = Convert.ToHexString(MD5.HashData(gzip)).ToLowerInvariant();
		Assert.Empty((JObject)Login((string)login["Session"], new { balancing = hash })["Data"]["getClientData"]["ChangedDirectories"]);
	}
}
