using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipping a sidekick and the Facebook connect, played from the start: its scenes and typed commands, the server stand-in in-process.
/// </summary>
public sealed class SidekickEquipAndFacebookJobsTests : StartedGame
{
	[Fact]
	public void AnEquippedSidekickIsSentToTheServerAndJoinsTheNextLevel()
	{
		WorldMap();
		Run("touch 208 90", "frames 30");
		for (int level = 1; level <= 4; level++)
		{
			// the debug tools' quick win (key Return), then "Next" opens the next level's info box
			Run("click ButtonPlay");
			Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
			Run("frames 30", "key Return");
			Until(() => AdditiveUI.IsUIOpen("GameDebrief"));
			Run("frames 200", "click ButtonRight", "frames 200");
		}
		// the level-up makes the first hire free
		Run("click ButtonClose", "frames 30", "click ButtonSidekickShop", "frames 30", "click ButtonHire");
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.PopupSidekickUnlock));
		RsSidekickShopInfo shop = ClientHandler.Instance.SidekickClient.CurrentSidekickShopData;
		string hired = shop.PlayerSidekicks.Single(s => s.SidekickId != "SK_ape_00").SidekickId; // the other came from the level-3 cage
		Assert.Null(shop.ActiveSidekickType);

		Run("click ButtonClose", "frames 10");
		Assert.Contains("Label: Equip", Run("click Button " + hired, "frames 10", "show"));
		Run("click ButtonConfirm");
		Until(() => ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.ActiveSidekickType == hired);
		Assert.Equal(hired, (string)Post("loginGame", new { DirectoryChecksums = new { } })["Data"]["getSidekickShopData"]["ActiveSidekick"]);

		Assert.Contains("Header: Level 5", Run("key Escape", "frames 10", "touch 1072 90", "frames 30", "show"));
		HPTutorialFramework.IgnoreTutorials = false;
		Run("click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Equal(hired, ClientHandler.Instance.MainGameClient.ActiveSidekick.SidekickId);
		// it strikes: level 5's tutorial chains bring it down to the bottom row
		Assert.Equal(new[] { Sidekicks.GetType(hired) }, CoreGameplay.Instance.AvatarDataProvider.SidekickTexture);
		int attacks = 0;
		SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += sidekick => attacks++;
		Run("frames 100", "tap 1 4 2 4 3 3 4 3", "frames 200", "tap 0 2 1 2 2 3 2 2 2 1", "frames 200", "tap 1 0 2 0 3 0 3 1 3 2", "frames 200");
		Assert.Equal(1, attacks);
	}

	[Fact]
	public void FacebookConnectOnTheWelcomeScreenFailsThroughTheSignInAndTheGameSaysSo()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = data;
		PMF.ServerAddress = "http://127.0.0.1:" + server.Start(0) + "/";
		Program.Boot();
		// the welcome screen, as it starts, offers to connect a guest to Facebook
		Run("frames 1", "click ButtonConnect");
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.Popup));
		Assert.Contains("Text: Could not log in to Facebook.", Run("show"));
	}
}
