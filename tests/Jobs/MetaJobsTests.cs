/*
 * Plays the meta game through the typed commands (touch, click, key, frames, show) that Run sends,
 * waits on game state with Until, and checks both the text that "show" returns and client state
 * read from ClientHandler, PMF, AdditiveUI and PlayerPrefs. Some tests change the account on the
 * server directly with Post, as another device or another player would, and then reload the world
 * map so the client fetches the new state. ChooseLevel1, PlayLevel and WinFirstLevels chain the
 * usual taps, so the order of calls in each test follows the game's screens.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The meta game's jobs played from the start: the start's scenes and commands, the server stand-in in-process.
/// </summary>
public sealed class MetaJobsTests : StartedGame
{
	[Fact]
	public void NewGuestStartsInTheFirstLevelAndTheNextRunLogsIntoTheSameAccount()
	{
		// The first boot of a new guest goes straight into GameMain, so the user id read here
		// belongs to the freshly created account.
		Boot();
		Until(() => Ready && Application.loadedLevelName == "GameMain");
		string user = PMF.Instance.ActiveUser.UserId;
		Assert.Contains("scene: GameMain", Run("frames 2", "show"));
		// LevelToLoad being 1 shows that the guest's first game is level 1, not a later level.
		Assert.Equal(1, ClientHandler.Instance.MainGameClient.LevelToLoad);

		// A second boot within the same test must log back into the stored account, so its UserId
		// has to equal the one kept above.
		Boot();
		Until(() => Ready);
		Assert.Equal(user, PMF.Instance.ActiveUser.UserId);
	}

	/// <summary>
	/// This is a getter, so every read, including those inside Until lambdas, sees the latest
	/// currency data the client holds.
	/// </summary>
	static ResponseCurrencyData Currency { get { return ClientHandler.Instance.Currency.CurrentCurrency; } }

	/// <summary>The player taps level 1 on the world map; its info box (the item shop) opens.</summary>
	string ChooseLevel1()
	{
		// The returned text lets callers assert on the info box, for example that it names "Level
		// 1".
		string shown = Run("touch 208 90", "frames 30", "show");
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.Shop));
		return shown;
	}

	void PlayLevel()
	{
		Run("click ButtonPlay");
		// Callers check spent coins or items only after this wait, once the game scene has
		// finished loading.
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
	}

	[Fact]
	public void EachLevelBegunSpendsPlayEnergyAndWithNoneLeftTheRefillDialogBuysIt()
	{
		Boot();
		Until(() => Ready && Application.loadedLevelName == "GameMain");
		// Each pass restarts the level, spending one energy: 4 becomes 3, 2, 1 and then 0 over
		// four restarts. Until runs inside the pass, so the captured loop variable still holds
		// that pass's value.
		Assert.Equal(4, Currency.PlayEnergyData.CurrentEnergy);
		for (int energy = 3; energy >= 0; energy--)
		{
			Run("frames 30", "key Escape", "frames 10", "click ButtonRestart", "frames 10");
			Until(() => !Galvomex.LoadSceneHelper.Instance.Loading && Currency.PlayEnergyData.CurrentEnergy == energy);
		}
		// A fifth restart at 0 energy cannot begin a level and opens the refill dialog instead,
		// priced at 300.
		Assert.Contains("Price: 300", Run("frames 30", "key Escape", "frames 10", "click ButtonRestart", "frames 10", "show"));
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.MenuPlayenergy));
		Run("click ButtonRefill");
		Until(() => Currency.PlayEnergyData.CurrentEnergy == 5);
		// The refill took the 300 shown, which leaves 200 coins.
		Assert.Equal(200, Currency.SoftCurrency);

		// at 0 energy again (five levels begun on another device) the info box's Play opens the dialog; 200 coins are too few
		for (int level = 0; level < 5; level++)
			Assert.True((bool)Post("beginGame", new { Level = 1 })["Success"]);
		WorldMap();
		ChooseLevel1();
		Run("click ButtonPlay", "frames 10");
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.MenuPlayenergy));
		Run("click ButtonRefill");
		// 200 coins are fewer than the 300 price, so the refill sends the player to the real-money
		// shop, and energy stays at 0.
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.RealMoneyShop));
		Assert.Equal(0, Currency.PlayEnergyData.CurrentEnergy);
	}

	[Fact]
	public void ABoosterSlotChosenInTheItemShopIsPaidWhenTheLevelBegins()
	{
		WorldMap();
		int soft = Currency.SoftCurrency;
		Assert.Contains("Level 1", ChooseLevel1());
		string shop = Run("click ButtonBooster0", "show");
		Assert.Contains("Price: 150", shop);
		// Choosing the slot only marks it active in the shop data. The coins are taken later, when
		// the level begins.
		Assert.True(ClientHandler.Instance.ShopClient.CurrentShopData.GetSlot(0).Active);
		PlayLevel();
		Assert.Equal(soft - 150, Currency.SoftCurrency);
		// The booster paid for in slot 0 enters the level as a Joker item.
		Assert.Contains(ClientHandler.Instance.MainGameClient.CurrentlyActiveItems, item => item.Type == Items.Type.Joker);
	}

	[Fact]
	public void ASidekickTooDearToHireSendsThePlayerToTheCoinShop()
	{
		WorldMap();
		string shop = Run("click ButtonSidekickShop", "frames 30", "click ButtonHire", "frames 10", "show");
		Assert.Contains("SidekickCount: 0 of 7 sidekicks", shop);
		Assert.Contains("Hire for :sc:1,500", shop);
		// Confirming with too few coins opens the coin shop and leaves the owned list empty.
		Run("click ButtonConfirm", "frames 30");
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.RealMoneyShop));
		Assert.Empty(ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.PlayerSidekicks);

		// with coins enough (a game of big combos on another device) three hires in a row each bring a new sidekick
		Assert.True((bool)Post("finishGame", new { Level = 1, Ducks = 1, Score = 100, Combos = new[] { new[] { 8, 450 } } })["Success"]);
		WorldMap();
		Run("click ButtonSidekickShop", "frames 30");
		for (int hires = 1; hires <= 3; hires++)
		{
			Run("click ButtonHire", "frames 10", "click ButtonConfirm");
			Until(() => AdditiveUI.IsUIOpen(HP.Scenes.PopupSidekickUnlock));
			Run("click ButtonClose", "frames 10");
			// Counting distinct ids proves that each hire added a new sidekick rather than a copy
			// of one already owned.
			Assert.Equal(hires, ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.PlayerSidekicks.Select(s => s.SidekickId).Distinct().Count());
		}
	}

	[Fact]
	public void ACoinPurchaseStaysUnpaidAndTheGameSaysSo()
	{
		WorldMap();
		int soft = Currency.SoftCurrency;
		Assert.Contains("Amount: :sc:120", Run("click ButtonRealmoneyShop", "frames 30", "show"));
		Assert.Contains("Title: Purchase failed", Run("click ButtonBuy", "frames 30", "show"));
		// The failed purchase must leave the coin count unchanged.
		Assert.Equal(soft, Currency.SoftCurrency);
	}

	[Fact]
	public void OptionsSaveTheSoundTheBackKeyClosesEachScreenAndAFatalErrorShowsTheErrorScene()
	{
		WorldMap();
		Assert.Contains("Label: Off", Run("click ButtonOptions", "frames 10", "click ToggleMusic", "show"));
		// The -1 default tells a missing key apart from a saved volume of 0.
		Assert.Equal(0f, PlayerPrefs.GetFloat("VolumeMusic", -1));
		Run("key Escape", "frames 10", "click ButtonSidekickShop", "frames 10", "key Escape", "frames 10");
		// Escape closes the options and then the sidekick shop, so no screen stays open.
		Assert.Empty(AdditiveUI.GetAllOpenUIs());
		Assert.Contains("Title: Leave the game?", Run("key Escape", "frames 10", "show"));

		// With the server down, the next boot cannot log in and ends in the Error scene.
		server.Stop();
		Boot();
		Until(() => Application.loadedLevelName == HP.Scenes.Error);
		Assert.Contains("Description: Something went wrong.", Run("frames 2", "show"));
	}

	[Fact]
	public void AGiftFromAnotherPlayerIsShownInTheRewardPopupAndAcceptedOnClose()
	{
		WorldMap();
		// A null session creates a second guest account, and its Session token then acts as the
		// other player.
		string friend = (string)Post("pmf_create_guest_account", null, null)["Session"];
		Assert.True((bool)Post("sendGift", friend, new { Text = PMF.Instance.ActiveUser.UserId })["Success"]);

		WorldMap();
		Assert.Contains("Header: Reward", Run("show"));
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.PopupReward));
		Run("click ButtonClose");
		// Closing the popup accepts the gift. The gift's energy shows up as a count of 6.
		Until(() => Currency.PlayEnergyData.CurrentEnergy == 6);
		Assert.Empty(ClientHandler.Instance.Messaging.Inbox.GetMessages(MessageInbox.MessageType.Gift));
	}

	[Fact]
	public void TheLevelStartInterstitialFindsNoAdTheLevelGoesOnAndTheTrackingServicesHearOfIt()
	{
		WorldMap();
		int noAd = 0;
		// The handlers are attached before the level starts so that ad events raised during
		// PlayLevel are counted.
		Ads.GetSelector(AdTypes.Interstitial).NoAdAvailable += () => noAd++;
		string noFill = null;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent += error => noFill = error;
		ChooseLevel1();
		PlayLevel();
		// none preloaded to show; the one preloaded for the next level start finds no fill at AdMob
		Until(() => noAd == 2);
		Assert.Equal("no fill for YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID", noFill);
		Assert.Contains(com.adjust.sdk.Adjust.TrackedEvents, e => e.EventToken == "YOUR_ADJUST_TOKEN_LevelStart");
		Assert.Contains(MixPanel.Events, e => e.EventId == "LevelStart" && e.UserId == PMF.Instance.ActiveUser.UserId);
	}

	[Fact]
	public void AfterALevelUpASidekickIsHiredForFree()
	{
		WorldMap();
		ChooseLevel1();
		for (int level = 1; level <= 4; level++)
		{
			// the debug tools' quick win (key Return), then "Next" opens the next level's info box
			PlayLevel();
			Run("frames 30", "key Return");
			// Waiting until no finishGame request is pending makes sure each win is stored before
			// the next level begins.
			Until(() => AdditiveUI.IsUIOpen("GameDebrief") && PMF.Instance.IsRequestPending("finishGame") == 0);
			Run("frames 200", "click ButtonRight", "frames 200");
		}
		// Four wins raise the experience level to 2, and that level-up makes the next hire free.
		Assert.Equal(2, Currency.ExperienceData.Level);
		int soft = Currency.SoftCurrency;
		Assert.Contains("Label: Hire for free", Run("click ButtonClose", "frames 30", "click ButtonSidekickShop", "frames 30", "show"));
		Run("click ButtonHire");
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.PopupSidekickUnlock));
		Assert.Contains("Header: New sidekick!", Run("show"));
		// A free hire must leave the coins unchanged.
		Assert.Equal(soft, Currency.SoftCurrency);
		RsSidekickShopInfo.Sidekick[] owned = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.PlayerSidekicks;
		Assert.Equal(2, owned.Length); // the hired one and the level-3 cage's
		// the sidekick is offered to equip
		Run("click ButtonClose", "frames 10");
		// Single throws unless exactly one owned sidekick is not the cage's, so this picks out the
		// hired one.
		Assert.Contains("Label: Equip", Run("click Button " + owned.Single(s => s.SidekickId != "SK_ape_00").SidekickId, "frames 10", "show"));
	}

	[Fact]
	public void APlayerWhoAskedForAGiftIsInTheFriendList()
	{
		WorldMap();
		string friend = (string)Post("pmf_create_guest_account", null, null)["Session"];
		Assert.True((bool)Post("requestGift", friend, new { Text = PMF.Instance.ActiveUser.UserId })["Success"]);

		WorldMap();
		Assert.Contains("Level: 1", Run("click ButtonFriends", "frames 30", "show"));
		// The friend who asked for a gift appears as the one and only entry in the list.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UIFriendItem>());
	}

	[Fact]
	public void AnOlderBalancingOnTheDeviceIsReplacedByTheServersAtLogin()
	{
		WorldMap();
		string file = Path.Combine(data, "ClientData", "balancing.json");
		string served = File.ReadAllText(file);
		// an older copy: another hash, another value
		File.WriteAllText(file, Regex.Replace(served, "\"Hash\":\"\\w+\"", "\"Hash\":\"older\"").Replace("100", "101"));
		// If neither replacement had matched, the file would be unchanged and the final check
		// would prove nothing, so this guards the test itself.
		Assert.NotEqual(served, File.ReadAllText(file));

		WorldMap();
		// Loading the map again logs in, and the newer server copy overwrites the file exactly.
		Assert.Equal(served, File.ReadAllText(file));
	}

	[Fact]
	public void SharingAWonLevelOnTwitterFailsToLogInAndTheGameSaysSo()
	{
		Boot();
		Until(() => Ready && Application.loadedLevelName == "GameMain");
		Run("frames 30", "key Return");
		Until(() => AdditiveUI.IsUIOpen("GameDebrief"));
		Assert.Contains("Header: Level 1 won!", Run("frames 200", "show"));
		Run("click ButtonTwitter");
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.Popup));
		Assert.Contains("Text: Could not log in to Twitter.", Run("show"));
	}

	/// <summary>A new player wins the first levels by the debug tools' quick win (key Return), going on by "Next".</summary>
	void WinFirstLevels(int count)
	{
		Boot();
		Until(() => Ready && Application.loadedLevelName == "GameMain");
		for (int level = 1; level <= count; level++)
		{
			// After a boot the first level opens straight into GameMain, so only later levels need
			// Play pressed in their info box.
			if (level > 1)
				Run("click ButtonPlay", "frames 200");
			Run("frames 30", "key Return");
			Until(() => AdditiveUI.IsUIOpen("GameDebrief"));
			Run("frames 200", "click ButtonRight", "frames 200");
		}
	}

	[Fact]
	public void TheMetaSidekickTutorialLeadsAFreeHireAtLevel5()
	{
		WinFirstLevels(4);
		Boot();
		Until(() => Ready && Application.loadedLevelName == HP.Scenes.WorldMap);
		// Rebooting after four wins lands on the world map, where the tutorial shows its first
		// tooltip.
		Assert.Contains("Text: SidekickOpen_Tooltip", Run("frames 10", "touch 1072 90", "frames 60", "show"));
		Assert.Contains("Text: SidekickBuy_Tooltip", Run("click ButtonSidekickShop", "frames 60", "show"));
		Run("click ButtonHire", "frames 60");
		Assert.True(HPTutorialFramework.Instance.IsSolved("Metagame_Sidekick_Tutorial"));
		Assert.Equal(2, ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.PlayerSidekicks.Length); // the hired one and the level-3 cage's
	}

	/// <summary>Another player's request, sent past this client.</summary>
	JObject Post(string action, string session, object body)
	{
		// The action, session and data go out as one JSON body to the server address. The call
		// blocks on Result, and the reply is parsed so tests can read fields such as Success or
		// Session.
		using (var http = new HttpClient())
			return JObject.Parse(http.PostAsync(PMF.ServerAddress, new StringContent(JsonConvert.SerializeObject(new { Action = action, Session = session, Data = body }))).Result.Content.ReadAsStringAsync().Result);
	}

}
