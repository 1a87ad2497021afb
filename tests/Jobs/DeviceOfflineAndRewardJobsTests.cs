/*
 * End-to-end tests that drive a started game through typed commands (clicks, touches, keys, frame
 * counts) and read back what the screen shows, while the in-process server answers the game's
 * requests. Each test reaches the world map and then checks one behaviour: the obb scene before
 * the welcome menu, the debug tools that kill a session, locale and sound kept across runs, the
 * offline request cache that syncs once the server restarts, and the reward popup for tournaments
 * and challenges. Server state is checked by posting requests directly. Where a week must pass,
 * the stub's player records are edited through reflection.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The device (obb, debug tools, locale, sound), the offline cache and the reward popup, played from the start: its scenes and typed commands, the server stand-in in-process.
/// </summary>
public sealed class DeviceOfflineAndRewardJobsTests : StartedGame
{
	[Fact]
	public void AnAndroidDeviceLoadsItsObbFirst_TheDebugToolsThrowALevelUpKillTheSessionAndShowHP()
	{
		// The expansion file is written under the data folder before Boot, so the start has an obb
		// to find.
		Directory.CreateDirectory(Path.Combine(data, "Android/obb"));
		File.WriteAllText(Path.Combine(data, "Android/obb/main.1.game.obb"), "bundle");

		Boot(true);
		// The obb scene must be the first one shown; the welcome menu only follows after it.
		Assert.Contains("scene: " + Scenes.Obb, Run("show"));
		Until(() => Application.loadedLevelName == "MenuWelcome");
		// Tutorials are switched off so the scripted clicks below are not held up by tutorial
		// steps.
		HPTutorialFramework.IgnoreTutorials = true;
		Until(() => Ready);

		// After the debug tool's Kill Session, the active session token must be empty, and the
		// rest of the test recovers from that state.
		Run("frames 5", "click Throw Level", "click Kill Session");
		Assert.Empty(PMF.Instance.ActiveSession.Token);
		Assert.Contains("Label: Hire for free", Run("click ButtonSidekickShop", "frames 30", "show"));
		Run("click ButtonClose", "frames 30");
		// The point 208,90 is level 1's tile, the same point WorldmapTests taps to open its info
		// box.
		Run("touch 208 90", "frames 30", "click ButtonPlay");
		// the level's beginGame found no session: the game logged in again and the level starts at the next Play
		Until(() => PMF.Instance.ActiveSession.Token != "" && !Galvomex.LoadSceneHelper.Instance.Loading);
		// The first Play only restores a session and stays on the world map, so a second Play is
		// needed to enter GameMain.
		Assert.Equal(HP.Scenes.WorldMap, Application.loadedLevelName);
		Run("click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Contains("EnemyAttack: :av:1", Run("frames 10", "show"));
	}

	[Fact]
	public void TheGameSpeaksItsPoFilesLocaleAndTellsTheServer_SoundSwitchedOffStaysOffNextRun()
	{
		WorldMap();
		// The stored user info must carry the locale the game sent, en_US here.
		Assert.Equal("en_US", (string)Post("loginGame", new { DirectoryChecksums = new { } })["Data"]["getUserInfo"]["Locale"]);
		Assert.Contains("Level 1", Run("touch 208 90", "frames 30", "show"));
		Run("key Escape", "frames 10", "click ButtonOptions", "frames 10", "click ToggleSoundeffects");

		// The second WorldMap is a new run: sound effects must stay at 0, while music was never
		// toggled and stays at 1.
		WorldMap();
		Assert.Equal(0f, SoundManager.GetVolumeSFX());
		Assert.Equal(1f, SoundManager.GetVolumeMusic());
		Assert.Contains("Label: Off", Run("click ButtonOptions", "frames 10", "show"));
	}

	[Fact]
	public void OfflineTheLevelBeginsFromTheCacheAndSyncsWhenTheServerIsBack()
	{
		// Enabled before the first run so the game data is stored for later runs; Dispose turns it
		// off again.
		Scenes.OfflineCache = true;
		WorldMap();
		// the next run loads the stored game data back
		WorldMap();
		// With the server stopped, the level must start from cached data, and its beginGame is
		// queued instead of answered.
		server.Stop();
		Run("touch 208 90", "frames 30", "click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Contains("EnemyCount: 1/1", Run("frames 10", "show"));
		Assert.Contains(OfflineDataCache.Instance.GetRequests(), r => r.action == "beginGame");
		// Energy already reads 4 because the offline begin spent one on the client without any
		// server answer.
		Assert.Equal(4, ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.CurrentEnergy);
		// won offline, the debrief's Next opens the next level
		Assert.Contains("Header: Level 2", Run("key Return", "frames 300", "click ButtonRight", "frames 200", "show"));

		// Restarting on the same port lets the queue drain to 0, and the server then reports
		// HighestLevel 2, which shows the offline win was synced.
		server.Start(port);
		Until(() => OfflineDataCache.Instance.GetRequests().Count == 0);
		Assert.Equal(2, (int)Post("loginGame", new { DirectoryChecksums = new { } })["Data"]["loadGame"]["HighestLevel"]);
	}

	[Fact]
	public void TheChallengesProgressGoesWithTheLevelsResult_TheTournamentAsksToConnect()
	{
		WorldMap();
		Challenge challenge = ClientHandler.Instance.Challenge.CurrentChallenge;
		Run("touch 208 90", "frames 30", "click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		// the debug tools' quick win
		Run("frames 30", "key Return");
		Until(() => AdditiveUI.IsUIOpen("GameDebrief"));
		// ChallengeHandler's private m_metrics dictionary is read through reflection because it
		// holds what this level counted.
		var counted = (System.Collections.Generic.Dictionary<string, int>)typeof(ChallengeHandler).GetField("m_metrics", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.GetValue(UnityEngine.Object.FindObjectOfType<ChallengeHandler>());
		Assert.Equal(ScoreHandler.Instance.Score, counted[ChallengeHandler.PointsAchieved]);
		// Progress is the level's count for the challenge metric, capped at the goal, or 0 if that
		// metric was never counted. For example, a goal of 10 with 14 counted expects 10.
		int expected = counted.ContainsKey(challenge.MetricID) ? Math.Min(challenge.Goal, counted[challenge.MetricID]) : 0;

		Assert.Contains("TournamentHeader: Connect to see how your friends did", Run("frames 100", "show"));
		// The server's stored progress must equal that capped count, which shows the metrics went
		// out with the result.
		Assert.Equal(expected, (int)Post("loginGame", new { DirectoryChecksums = new { } })["Data"]["getChallenge"]["Progress"]);
	}

	/// <summary>A request sent past this client, as another device would.</summary>
	public override void Dispose()
	{
		// The flag is static, so it is reset here before the base cleanup, or a later test would
		// start with the cache on.
		Scenes.OfflineCache = false;
		base.Dispose();
	}

	[Fact]
	public void AfterTheTournamentsWeekItsRankAndRewardComeInTheRewardPopup()
	{
		WorldMap();
		// Level 1 is played straight at the server to give a tournament score. The player's
		// TournamentStart is then moved back 7 × 86400 = 604800 seconds, found in the stub's
		// private players map by numeric user id.
		Assert.True((bool)Post("beginGame", new { Level = 1 })["Success"] && (bool)Post("finishGame", new { Level = 1, Ducks = 3, Score = 900 })["Success"]);
		// the week goes by: the tournament this player scored in is last week's
		var players = (System.Collections.IDictionary)typeof(GameServerStub.Server).GetField("players", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(server);
		((GameServerStub.Player)players[long.Parse(PMF.Instance.ActiveUser.UserId)]).TournamentStart -= 7 * 86400;

		WorldMap();
		ResponseCurrencyData currency = ClientHandler.Instance.Currency.CurrentCurrency;
		// Both balances are taken while the popup is still open, so the reward can be measured as
		// a difference.
		int soft = currency.SoftCurrency, hard = currency.HardCurrency;
		string shown = Run("show");
		Assert.Contains("RankingText: Your rank", shown);
		// Only this player scored, so the rank is out of 1 player.
		Assert.Contains("Ranks: of 1 players", shown);
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.PopupReward));
		// closing the popup accepts the first rank's reward
		Run("click ButtonClose");
		// The first rank pays 10 hard and 1000 soft currency; hard is awaited because the answer
		// arrives later, and soft is checked after it.
		Until(() => ClientHandler.Instance.Currency.CurrentCurrency.HardCurrency == hard + 10);
		Assert.Equal(soft + 1000, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
	}

	[Fact]
	public void AChallengeReachedComesInTheRewardPopupWithItsBadgeAndReward()
	{
		WorldMap();
		Challenge challenge = ClientHandler.Instance.Challenge.CurrentChallenge;
		// The metric is reported at exactly its goal, so this single finish completes the
		// challenge.
		var metrics = new System.Collections.Generic.Dictionary<string, int> { [challenge.MetricID] = challenge.Goal };
		Assert.True((bool)Post("beginGame", new { Level = 1 })["Success"] && (bool)Post("finishGame", new { Level = 1, Ducks = 1, Score = 100, Metrics = metrics })["Success"]);

		WorldMap();
		int soft = ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency;
		Assert.Contains("Badge: Done!", Run("show"));
		Run("click ButtonClose");
		// Once the reward raises soft currency, no challenge message may be left in the inbox.
		Until(() => ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency > soft);
		Assert.Empty(ClientHandler.Instance.Messaging.Inbox.GetMessages(MessageInbox.MessageType.Challenge));
	}
}
