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
/// Late joins played from the start: its scenes and typed commands, the server stand-in in-process.
/// </summary>
public sealed class Late2JobsTests : StartedGame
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
		Assert.Contains("Label: Equip", ClickSidekickCell(hired));
		Run("click ButtonConfirm");
		Until(() => ClientHandler.Instance.SidekickClient.CurrentSidekickShopData.ActiveSidekickType == hired);
		Assert.Equal(hired, (string)Post("loginGame", new { DirectoryChecksums = new { } })["Data"]["getSidekickShopData"]["ActiveSidekick"]);

		Assert.Contains("Header: Level 5", Run("key Escape", "frames 10", "touch 1072 90", "frames 30", "show"));
		Run("click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Equal(hired, ClientHandler.Instance.MainGameClient.ActiveSidekick.SidekickId);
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
