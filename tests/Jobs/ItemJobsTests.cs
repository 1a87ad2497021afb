using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Items from the start that unlock at later levels: bought in a level's info box, they work in the game.
/// </summary>
public sealed class ItemJobsTests : StartedGame
{
	[Fact]
	public void MoreGreenAndDodgeBoughtInLevel20sInfoBox()
	{
		WorldMap();
		for (int level = 1; level <= 20; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		// MoreGreen and Dodge bought for a game on another device leave fewer coins than the four boosters cost
		Assert.True((bool)Post("beginGame", new { Level = 1, SelectedSlots = new[] { 2, 3 } })["Success"]);
		WorldMap();
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap);
		ResponseCurrencyData currency = ClientHandler.Instance.Currency.CurrentCurrency;
		int coins = currency.SoftCurrency, energy = currency.PlayEnergyData.CurrentEnergy;
		// each of the four boosters is affordable alone, not all together: the server refuses the game, the coin shop opens
		string shown = Run("frames 30", "touch 1072 630", "frames 60", "click ButtonBooster0", "click ButtonBooster1", "click ButtonBooster2", "frames 10", "click ButtonBooster3", "frames 10", "show");
		Assert.Contains("Dodge", shown);
		Run("click ButtonPlay");
		Until(() => AdditiveUI.IsUIOpen(HP.Scenes.RealMoneyShop));
		Assert.Equal(HP.Scenes.WorldMap, Application.loadedLevelName);
		Assert.Contains(HP.Scenes.Shop, Galvomex.LoadSceneHelper.Instance.LoadedScenes);
		Assert.Equal(150 + 200 + 250 + 300 - coins, ClientHandler.Instance.LastMissingCurrencyAmount);
		Assert.Equal(new[] { coins, energy }, new[] { currency.SoftCurrency, currency.PlayEnergyData.CurrentEnergy });
		// Joker and ColorKiller deselected, Play starts the level and charges the other two
		Run("click ButtonClose", "frames 30", "click ButtonBooster0", "click ButtonBooster1", "click ButtonPlay", "frames 300");
		Assert.Equal(20, CoreGameplay.Instance.LevelDataProvider.LevelIndex);
		Assert.Equal(coins - 550, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
		Assert.Equal(new[] { Items.Type.MoreGreen, Items.Type.Dodge }, CoreGameplay.Instance.AvatarDataProvider.ActiveItems);
		// MoreGreen chooses the colours that fall in; Dodge gave the avatar its dodges
		Assert.IsType<MoreGreen>(CoreGameplay.Instance.Grid.ColorChooser.Target);
		Assert.True(CombatHandler.Instance.Avatar.CanStillDodge());
	}

	[Fact]
	public void ThePaidOfferAtALevelsStart_CriticalDamageAndStartItems()
	{
		WorldMap();
		for (int level = 1; level <= 20; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		// the offer picks one of its two items at random: level 20 played again until both came
		bool crit = false, startItems = false;
		for (int game = 0; game < 12 && !(crit && startItems); game++)
		{
			// six games won without items (on another device) force the paid offer at the next start
			for (int i = 0; i < 6; i++)
				Assert.True((bool)Post("beginGame", new { Level = 1 })["Success"] && (bool)Post("finishGame", new { Level = 1, Ducks = 1, Score = 100 })["Success"]);
			WorldMap();
			Until(() => Application.loadedLevelName == HP.Scenes.WorldMap);
			string shown = Run("frames 30", "touch 1072 630", "frames 60", "click ButtonPlay", "frames 300", "show");
			Assert.Contains("Title: Special offer", shown);
			int coins = ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency;
			int combos = GridFinder.AllBlocks().Count(b => b.Behaviour.GetType() != typeof(ColoredBlockBehaviour));
			Run("click ButtonConfirm", "frames 100");
			if (shown.Contains("Critical Damage"))
			{
				crit = true;
				Assert.Equal(coins - 350, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
				Assert.NotNull(ItemsHandler.Instance.GetActive(typeof(CriticalDamage)));
				Assert.NotNull(GameObject.Find(CriticalDamage.GridElementName));
				// the offer's quality shows on the tile
				Assert.Contains(GridFinder.AllGridContainer().SelectMany(c => c.Elements), e => e.GridVisual.Prefab == CoreGameplay.Instance.VisualProvider.GridCritLegend);
			}
			else
			{
				startItems = true;
				Assert.Equal(coins - 120, ClientHandler.Instance.Currency.CurrentCurrency.SoftCurrency);
				// its combo blocks are set on the board
				Assert.True(GridFinder.AllBlocks().Count(b => b.Behaviour.GetType() != typeof(ColoredBlockBehaviour)) > combos);
			}
		}
		Assert.True(crit && startItems);
	}

	[Fact]
	public void TheFreeOffersOfLevels7And9_SidekickPowerupAndRespawn()
	{
		WorldMap();
		for (int level = 1; level <= 6; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 3, Score = 100 })["Success"]);
		string id = (string)Post("buySidekick", new { isFree = true }).SelectTokens("$..SidekickId").First();
		Assert.True((bool)Post("activateSidekick", new { Text = id })["Success"]);
		WorldMap();
		Assert.Contains("Sidekick Power-up (rare)", Run("frames 30", "touch 424 270", "frames 60", "click ButtonPlay", "frames 300", "show"));
		Run("click ButtonConfirm", "frames 100");
		// the power-up doubles the equipped sidekick's attack
		SidekickBehaviour sidekick = (SidekickBehaviour)GridFinder.AllBlocks().First(b => b.Behaviour is SidekickBehaviour).Behaviour;
		Assert.Equal(2 * CoreGameplay.Instance.AvatarDataProvider.SidekickAttackStrength[0], sidekick.AttackDamage);

		for (int level = 7; level <= 8; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		WorldMap();
		Assert.Contains("Sidekick Respawn (rare)", Run("frames 30", "touch 856 270", "frames 60", "click ButtonPlay", "frames 300", "show"));
		Run("click ButtonConfirm", "frames 100");
		// the rare respawn brings the sidekick back twice after its first life
		Assert.Equal(1 + 2, SidekicksHandler.Instance.SidekickRespawning);
	}
}
