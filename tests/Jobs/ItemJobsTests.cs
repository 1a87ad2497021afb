using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Items from the start that unlock at later levels: bought in a level's info box, they work in the game.
/// </summary>
public sealed class ItemJobsTests : StartedGame
{
	[Fact]
	public void Job5_MoreGreenAndDodgeBoughtInLevel20sInfoBox()
	{
		WorldMap();
		for (int level = 1; level <= 20; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		WorldMap();
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap);
		int coins = ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency;
		string shown = Run("frames 30", "touch 1072 630", "frames 60", "click ButtonBooster2", "frames 10", "click ButtonBooster3", "frames 10", "show");
		Assert.Contains("Dodge", shown);
		Run("click ButtonPlay", "frames 300");
		Assert.Equal(20, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
		Assert.Equal(coins - 550, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
		Assert.Equal(new[] { Items.Type.MoreGreen, Items.Type.Dodge }, CoreGameplay.Instance.AvatarDataProvider.ActiveItems);
		// MoreGreen chooses the colours that fall in; Dodge gave the avatar its dodges
		Assert.IsType<MoreGreen>(CoreGameplay.Instance.Grid.ColorChooser.Target);
		Assert.True(CombatHandler.Instance.Avatar.CanStillDodge());
	}
}
