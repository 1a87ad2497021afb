// Stand-in for the game's server: one player's state, kept in memory per account.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class Player
	{
		public long UserId;
		public string GuestToken;
		public int Soft, Hard, Energy, Experience;
		/// <summary>Server time at which the next play energy recharges; -1 when none is pending.</summary>
		public long RechargeAt = -1;
		public int HighestLevel = 1;
		/// <summary>Level to {ducks, score}.</summary>
		public SortedDictionary<int, int[]> Levels = new SortedDictionary<int, int[]>();
		public Dictionary<int, int> TimesWon = new Dictionary<int, int>();
		public string Locale, PushToken;
		public List<JObject> Sidekicks = new List<JObject>();
		public string ActiveSidekick;
		public Dictionary<long, long> FriendSidekickSleepsUntil = new Dictionary<long, long>();
		public List<JObject> Inbox = new List<JObject>();
		public JObject Challenge;
		public bool ChallengeRewarded;
		public int GamesWithoutItems, GamesWithoutOffer;
		public List<string> GotItemOffers = new List<string>();
		public Dictionary<long, long> GiftSentAt = new Dictionary<long, long>(), RequestSentAt = new Dictionary<long, long>();
		/// <summary>Players this one exchanged gifts or requests with.</summary>
		public SortedSet<long> Related = new SortedSet<long>();
		public HashSet<string> Invited = new HashSet<string>(), SyncedRequestIds = new HashSet<string>();
		public Dictionary<string, long> AdRewardAt = new Dictionary<string, long>();
		public int TournamentPoints;
		public long TournamentStart;

		public int[] Level(int level)
		{
			if (!Levels.ContainsKey(level))
			{
				Levels[level] = new int[2];
			}
			return Levels[level];
		}

		public int Wins(int level)
		{
			return TimesWon.ContainsKey(level) ? TimesWon[level] : 0;
		}

		public bool Owns(string sidekick)
		{
			return Sidekicks.Exists(s => (string)s["SidekickId"] == sidekick);
		}

		public int Amount(string currency)
		{
			return currency == "HardCurrency" ? Hard : Soft;
		}

		public void Add(string currency, int amount)
		{
			if (currency == "HardCurrency")
			{
				Hard += amount;
			}
			else
			{
				Soft += amount;
			}
		}
	}
}
