using System.Linq;
using Priberen.MobileFramework;
using Xunit;

public class MetaGameTests
{
	[Fact]
	public void LevelBegunAndFinishedSpendsEnergyAndStoresStarsAndCurrency()
	{
		using (MetaSession session = new MetaSession())
		{
			ClientHandler client = session.Client;
			int energy = session.Energy.PlayEnergy;
			int soft = client.Currency.CurrentCurrency.SoftCurrency;
			int ended = -1;
			// ended starts at -1, so a finish that reports 0 currency still counts as an end.
			client.MainGameClient.OnGameEnded += softCurrency => ended = softCurrency;

			client.MainGameClient.LevelToLoad = 1;
			var begin = client.MainGameClient.PrepareMainGame();
			// PrepareMainGame returns an enumerator, and Wait steps it with MoveNext until it
			// finishes; energy is spent only after that, e.g. 5 becomes 4.
			MetaSession.Wait(() => !begin.MoveNext());
			Assert.Equal(energy - 1, session.Energy.PlayEnergy);

			// Play finishes level 1 with three ducks and 800 points and returns the soft currency
			// earned; the event, the wallet and the debrief must all carry that same amount.
			int earned = session.Play(1, 3, 800);

			Assert.True(earned > 0);
			Assert.Equal(earned, ended);
			Assert.Equal(soft + earned, client.Currency.CurrentCurrency.SoftCurrency);
			MainGameClient.DebriefData debrief = client.MainGameClient.CurrentDebriefData;
			Assert.True(debrief.Won && debrief.NewHighscore);
			Assert.Equal(earned, debrief.AmountOfSoftCurrency);
			RsSaveGame.LevelData level = client.CurrentSavegame.Levels.Single(l => l.LevelID == 1);
			Assert.Equal(3, level.Ducks);
			Assert.Equal(800, level.Score);
			// Winning level 1 unlocks level 2.
			Assert.Equal(2, client.CurrentSavegame.HighestUnlockedLevel);
		}
	}

	[Fact]
	public void EachFinishedGameUpdatesTheChallengeOnce()
	{
		using (MetaSession session = new MetaSession())
		{
			int changed = 0;
			session.Client.Challenge.OnChallengeChanged += challenge => changed++;
			for (int game = 1; game <= 2; game++)
			{
				// as ChallengeHandler sends the won game's points
				session.Client.Challenge.NotifyMetric("PointsAchieved", 500);
				session.Client.Challenge.SendMetrics();
				session.Play(1, 3, 500);
				// After game n the count must be exactly n: one change per finished game, however
				// many metric sends come before it.
				Assert.Equal(game, changed);
			}
		}
	}

	[Fact]
	public void AFinishedGameOrAChallengeFetchLostToTheNetworkLeavesTheNextFetchFree()
	{
		using (MetaSession session = new MetaSession())
		{
			ClientChallengeHandler challenge = session.Client.Challenge;
			MainGameClient game = session.Client.MainGameClient;
			game.LevelToLoad = 1;
			var begin = game.PrepareMainGame();
			MetaSession.Wait(() => !begin.MoveNext());

			string failed = null;
			// Only the action name of the last failure is kept, so each failure is waited for
			// before the next request can overwrite it.
			PMF.Instance.OnNetworkError += action => failed = action;
			session.Server.Stop();
			challenge.NotifyMetric("PointsAchieved", 500);
			challenge.SendMetrics();
			game.SendDebriefData(MetaSession.Debrief(1, 3, 500), null);
			MetaSession.Wait(() => failed == FinishGameRequest.FinishGameAction);
			challenge.GetChallenge();
			MetaSession.Wait(() => failed == ClientChallengeHandler.GetChallengeRequest);

			// Start(0) picks a new free port, so the address must be set again; a fetch that then
			// raises exactly one change shows the lost requests left nothing pending.
			PMF.ServerAddress = "http://127.0.0.1:" + session.Server.Start(0) + "/";
			int changed = 0;
			challenge.OnChallengeChanged += c => changed++;
			challenge.GetChallenge();
			MetaSession.Wait(() => changed == 1);
		}
	}

	[Fact]
	public void SidekickHiredForFreeWithALevelUpReward()
	{
		using (MetaSession session = new MetaSession())
		{
			// three stars a level: the fourth level passes the first experience level
			for (int level = 1; level <= 4; level++)
			{
				session.Play(level, 3, 100);
			}
			// Twelve stars over four levels yield exactly one level-up message.
			Assert.Single(session.Client.Messaging.Inbox.GetMessages(MessageInbox.MessageType.LevelUp));
			int soft = session.Client.Currency.CurrentCurrency.SoftCurrency;
			int changes = 0;
			SidekickClientHandler.Instance.OnChanged += () => changes++;

			SidekickClientHandler.Sidekick bought = null;
			bool answered = false;
			// The callback gets null when the hire fails, so answered tells a null answer apart
			// from no answer yet.
			SidekickClientHandler.Instance.BuySidekick(sidekick => { bought = sidekick; answered = true; });
			MetaSession.Wait(() => answered);

			Assert.NotNull(bought);
			Assert.True(bought.Owned);
			Assert.Contains(session.Client.SidekickClient.CurrentSidekickShopData.PlayerSidekicks, s => s.SidekickId == bought.ID);
			// The level-up reward pays for the hire, so the wallet is unchanged.
			Assert.Equal(soft, session.Client.Currency.CurrentCurrency.SoftCurrency);
			Assert.True(changes > 0);
		}
	}

	[Fact]
	public void SidekickHireWithoutEnoughCurrencyFailsAndTellsWhatIsMissing()
	{
		using (MetaSession session = new MetaSession())
		{
			// A fresh session holds less than the price, so the missing amount is price minus
			// balance, e.g. 500 - 200 = 300.
			ResponseTrade hire = session.Client.SidekickClient.GetSidekickCost();
			int soft = session.Client.Currency.CurrentCurrency.SoftCurrency;
			bool answered = false;
			SidekickClientHandler.Sidekick bought = null;

			SidekickClientHandler.Instance.BuySidekick(sidekick => { bought = sidekick; answered = true; });
			MetaSession.Wait(() => answered);

			Assert.Null(bought);
			Assert.Equal(hire.Price - soft, session.Client.LastMissingCurrencyAmount);
			Assert.Empty(session.Client.SidekickClient.CurrentSidekickShopData.PlayerSidekicks);
		}
	}

	[Fact]
	public void GiftFromAFriendAcceptedGivesItsEnergy()
	{
		using (MetaSession session = new MetaSession())
		{
			ClientHandler client = session.Client;
			string friendSession = (string)session.Post("pmf_create_guest_account", null, null)["Session"];
			Assert.True((bool)session.Post("sendGift", friendSession, new { Text = PMF.Instance.ActiveUser.UserId })["Success"]);

			client.Sync();
			MetaSession.Wait(() => client.Requesting.PendingGifts.Count == 1);
			// Sync brings in both accounts as players of this game.
			Assert.Equal(2, client.FriendsClient.Friends.Count(f => f.IsPlayingThisGame));
			int energy = session.Energy.PlayEnergy;
			// The nullable value separates "not answered yet" from a refusal.
			bool? accepted = null;
			client.Messaging.OnMessageResponded += (message, wasAccepted) => accepted = wasAccepted;

			client.Requesting.PendingGifts[0].AcceptGift();
			MetaSession.Wait(() => accepted != null);

			Assert.True(accepted);
			Assert.Empty(client.Requesting.PendingGifts);
			Assert.Equal(energy + 1, session.Energy.PlayEnergy);
		}
	}

	[Fact]
	public void FriendSidekickSleepsUntilItsCooldownEndsAndTellsWhenItWakes()
	{
		using (MetaSession session = new MetaSession())
		{
			RsSidekickShopInfo shop = session.Client.SidekickClient.CurrentSidekickShopData;
			// The shop data is set by hand: a 3600-second cooldown and friend 42's sidekick
			// active. RefreshData rebuilds the handler's sidekicks from it.
			shop.CooldownTime = 3600;
			shop.ActiveFriend = 42;
			shop.FriendSidekicks[42] = new RsSidekickShopInfo.Sidekick { SidekickId = "SK_cat_00", Level = 1 };
			session.Client.SidekickClient.RefreshData();
			Assert.False(SidekickClientHandler.Instance.CurrentFriendActive.Sleeping);

			SidekickClientHandler.Instance.CurrentFriendActive.StartCooldownAt(session.Client.DataSync.CurrentTime + 900);
			SidekickClientHandler.Sidekick friend = SidekickClientHandler.Instance.CurrentFriendActive;
			Assert.True(friend.Sleeping);
			// The range around 0.75 matches 2700 of the 3600 seconds gone, with 900 still left.
			Assert.InRange(friend.CooldownProgress, 0.7f, 0.8f);
			int changes = 0;
			SidekickClientHandler.Instance.OnChanged += () => changes++;
			// One Update while the friend still sleeps raises one change.
			session.Client.Update();
			Assert.Equal(1, changes);

			// A time one second in the past lets the next Update wake the friend, which raises the
			// second change.
			friend.StartCooldownAt(session.Client.DataSync.CurrentTime - 1);
			session.Client.Update();
			Assert.False(SidekickClientHandler.Instance.CurrentFriendActive.Sleeping);
			Assert.Equal(2, changes);
		}
	}

	[Fact]
	public void FinishLostOnTheWayIsSentAgainOnRequest()
	{
		using (MetaSession session = new MetaSession())
		{
			MainGameClient game = session.Client.MainGameClient;
			game.LevelToLoad = 1;
			var begin = game.PrepareMainGame();
			MetaSession.Wait(() => !begin.MoveNext());
			int ended = -1;
			game.OnGameEnded += softCurrency => ended = softCurrency;
			string server = PMF.ServerAddress;
			// Nothing listens on loopback port 1, so the finish request fails; the real address is
			// saved to put back afterwards.
			PMF.ServerAddress = "http://127.0.0.1:1/";

			game.SendDebriefData(MetaSession.Debrief(1, 2, 300), null);
			// The request no longer pending means it failed, and ended stays -1.
			MetaSession.Wait(() => PMF.Instance.IsRequestPending(FinishGameRequest.FinishGameAction) == 0);
			Assert.Equal(-1, ended);

			PMF.ServerAddress = server;
			// The savegame is reloaded before the resend, which then stores the two ducks for
			// level 1.
			session.Client.LoadSavegame();
			game.TrySendDebriefDataAgain();
			MetaSession.Wait(() => ended >= 0);
			Assert.True(ended > 0);
			Assert.Equal(2, session.Client.CurrentSavegame.Levels.Single(l => l.LevelID == 1).Ducks);
		}
	}

	[Fact]
	public void LevelBegunWithABoughtSlotPaysItAndBringsItsItem()
	{
		using (MetaSession session = new MetaSession())
		{
			ClientHandler client = session.Client;
			// Slot 0 is read before it is activated, so its item, quality and price can be
			// compared once the level has begun.
			ShopClientData.SlotData slot = client.ShopClient.CurrentShopData.GetSlot(0);
			int soft = client.Currency.CurrentCurrency.SoftCurrency;
			client.ShopClient.ActivateSlot(0);

			client.MainGameClient.LevelToLoad = 1;
			var begin = client.MainGameClient.PrepareMainGame();
			MetaSession.Wait(() => !begin.MoveNext());

			MainGameClient.ItemInfo item = client.MainGameClient.CurrentlyActiveItems.Single();
			Assert.Equal(slot.ItemType, item.Type);
			Assert.Equal(slot.ItemQuality, item.Quality);
			// Beginning the level uses up the slot: it is no longer active and its price has been
			// paid.
			Assert.False(slot.Active);
			Assert.Equal(soft - slot.Price, client.Currency.CurrentCurrency.CurrentSoftCurrency);
		}
	}
}
