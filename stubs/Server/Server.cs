// Stand-in for the game's server: an HTTP server on 127.0.0.1 that answers the client's actions
// (envelope {Action, Session, Data} -> {Success, Error, Data, Session}) from one in-memory player
// state per account. Field names follow the game's request/response classes in src.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class Server
	{
		// ErrorCode values of the client
		const int NO_SESSION = 1, CLIENT_ERROR = 2, TRADE_CURRENCY_INSUFFICIENT = 128, COOLDOWN = 132, NOT_CONNECTED = 41;
		const int ForRecipient = 0, ForSender = 1, Specified = 2;

		/// <summary>Actions answered without a session; every other one needs a known session.</summary>
		static readonly HashSet<string> WithoutSession = new HashSet<string> { "pmf_create_guest_account", "loginGame", "pmf_account_login", "getSaveInfo" };
		/// <summary>Actions the client queues offline and "sync" replays.</summary>
		static readonly HashSet<string> Replayable = new HashSet<string> { "beginGame", "finishGame", "trade", "buyPlayEnergy",
			"unlockArea", "setLocale", "acceptOffer", "buySidekick", "activateSidekick", "deactivateSidekick", "wakeUpFriendSidekick", "respondMessage" };

		class Fail : Exception
		{
			public readonly int Code;
			public Fail(int code) { Code = code; }
		}

		class Call
		{
			public string Session;
			public JObject Data;
			public Player Player;
			public long Now;
			public Player P { get { if (Player == null) throw new Fail(NO_SESSION); return Player; } }
			public string Text { get { return (string)Data["Text"]; } }
		}

		readonly object gate = new object();
		readonly Content content;
		readonly JObject b;
		readonly Dictionary<long, Player> players = new Dictionary<long, Player>();
		readonly Dictionary<string, long> sessions = new Dictionary<string, long>();
		readonly Dictionary<long, List<long>> finishedTournaments = new Dictionary<long, List<long>>();
		readonly Random random = new Random();
		long nextUserId = 1000;
		int nextMessageId, nextChallengeId;
		HttpListener listener;
		/// <summary>Server time (Unix seconds) of the request being answered.</summary>
		long clock;

		public Server() : this(Content.FindResources()) { }

		public Server(string resourcesPath)
		{
			content = new Content(resourcesPath);
			b = content.B;
		}

		/// <summary>Listens on 127.0.0.1:port (0 = a free port) and returns the port.</summary>
		public int Start(int port)
		{
			for (int attempt = 0; ; attempt++)
			{
				int p = port;
				if (p == 0)
				{
					var probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					p = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
				}
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try
				{
					l.Start();
				}
				catch (HttpListenerException) when (port == 0 && attempt < 5)
				{
					continue;
				}
				listener = l;
				Task.Run(() => Listen(l));
				return p;
			}
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}

		async Task Listen(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = await l.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				var _ = Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(Answer(body));
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		string Answer(string body)
		{
			JObject request;
			try
			{
				request = JObject.Parse(body);
			}
			catch (JsonException)
			{
				return Envelope(false, CLIENT_ERROR, null, null);
			}
			string session = (string)request["Session"];
			lock (gate)
			{
				var call = new Call { Session = session, Data = request["Data"] as JObject ?? new JObject(), Now = clock = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
				call.Player = session != null && sessions.ContainsKey(session) ? players[sessions[session]] : null;
				try
				{
					if (call.Player == null && !WithoutSession.Contains((string)request["Action"]))
					{
						throw new Fail(NO_SESSION);
					}
					if (call.Player != null)
					{
						Tick(call.Player, call.Now);
					}
					JToken data = Dispatch((string)request["Action"], call);
					return Envelope(true, 0, data, call.Session);
				}
				catch (Fail f)
				{
					return Envelope(false, f.Code, null, session);
				}
			}
		}

		static string Envelope(bool success, int error, JToken data, string session)
		{
			return new JObject { ["Success"] = success, ["Error"] = error, ["Data"] = data, ["Session"] = session }.ToString(Formatting.None);
		}

		JToken Dispatch(string action, Call c)
		{
			switch (action)
			{
				case "pmf_create_guest_account":
					c.Player = NewPlayer();
					c.Session = NewSession(c.Player);
					return new JObject { ["Text"] = c.Player.GuestToken };
				case "loginGame": return LoginGame(c);
				case "pmf_account_login":
					c.Player = ByCredentials(c.Data);
					if (c.Player == null)
					{
						throw new Fail(CLIENT_ERROR);
					}
					c.Session = NewSession(c.Player);
					return new JObject();
				case "getSaveInfo":
					Player owner = ByCredentials(c.Data);
					return new JObject { ["UserId"] = owner == null ? "0" : owner.UserId.ToString() };
				case "pmf_connect_account":
					// No sign-in service can vouch for a foreign account here: the connection fails.
					throw new Fail(CLIENT_ERROR);
				case "pmf_disconnect_account":
					// The player has no connection to remove.
					throw new Fail(NOT_CONNECTED);
				case "pmf_get_friends":
					return new JObject { ["AccountList"] = new JArray() };
				case "pmf_push_registration":
					c.P.PushToken = c.Text;
					return new JObject();
				case "pmf_verify_purchase":
					// Billing stays unpaid: no purchase can be verified.
					throw new Fail(CLIENT_ERROR);
				case "syncGame": return SyncGame(c);
				case "sync": return Sync(c);
				case "beginGame": return BeginGame(c);
				case "finishGame": return FinishGame(c);
				case "trade": return Trade(c);
				case "acceptOffer": return AcceptOffer(c);
				case "buyPlayEnergy":
					Charge(c.P, "FillPlayEnergy");
					c.P.Energy = Math.Max(c.P.Energy, content.Int("Energy.MaxRecharge"));
					c.P.RechargeAt = -1;
					return Messages(c.P);
				case "unlockArea": return UnlockArea(c);
				case "setLocale":
					if (string.IsNullOrEmpty(c.Text))
					{
						throw new Fail(CLIENT_ERROR);
					}
					c.P.Locale = c.Text;
					return new JObject();
				case "buySidekick": return BuySidekick(c);
				case "activateSidekick":
					if (!c.P.Owns(c.Text))
					{
						throw new Fail(CLIENT_ERROR);
					}
					c.P.ActiveSidekick = c.Text;
					return new JObject { ["messages"] = Messages(c.P), ["sidekickShopData"] = SidekickShop(c.P, c.Now) };
				case "deactivateSidekick":
					c.P.ActiveSidekick = null;
					return new JObject { ["messages"] = Messages(c.P), ["sidekickShopData"] = SidekickShop(c.P, c.Now) };
				case "wakeUpFriendSidekick": return WakeUpFriendSidekick(c);
				case "respondMessage": return RespondMessage(c);
				case "getChallenge": return new JObject { ["getChallenge"] = Challenge(c.P, c.Now), ["getMessages"] = Messages(c.P) };
				case "getShopInfo": return ShopInfo(c);
				case "getExchangeRate": return ExchangeRate(c);
				case "sendGift":
					SendGift(c.P, Friend(c), "gift", c.Now);
					return Messages(c.P);
				case "requestGift":
					SendGift(c.P, Friend(c), "gift_request", c.Now);
					return Messages(c.P);
				case "hz_invite_friend":
					if (!c.P.Invited.Add(c.Text ?? ""))
					{
						throw new Fail(COOLDOWN);
					}
					return new JObject();
				case "ad_reward": return AdReward(c);
				default: throw new Fail(CLIENT_ERROR);
			}
		}

		// ---- accounts and sessions

		Player NewPlayer()
		{
			var p = new Player { UserId = ++nextUserId, Soft = content.Int("StartSoftCurrency"), Hard = content.Int("StartHardCurrency"),
				Energy = content.Int("Energy.MaxRecharge"), Locale = (string)b["DefaultLocale"] };
			p.GuestToken = p.UserId + "x" + Token();
			players[p.UserId] = p;
			return p;
		}

		string NewSession(Player p)
		{
			string token = Token();
			sessions[token] = p.UserId;
			return token;
		}

		static string Token()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		/// <summary>The guest account of the authentication data (the guest token "user x token" as User and Token), or null.</summary>
		Player ByCredentials(JObject auth)
		{
			var info = auth["AuthenticationInfo"] as JObject;
			if (info == null)
			{
				return null;
			}
			string token = (string)info["User"] + "x" + (string)info["Token"];
			return players.Values.FirstOrDefault(x => x.GuestToken == token || info.Properties().Any(v => v.Value.Type == JTokenType.String && (string)v.Value == x.GuestToken));
		}

		JToken LoginGame(Call c)
		{
			Player byCredentials = ByCredentials(c.Data);
			var info = c.Data["AuthenticationInfo"] as JObject;
			bool credentials = info != null && info.Properties().Any(x => !string.IsNullOrEmpty(x.Value.ToString()));
			if (byCredentials != null)
			{
				c.Player = byCredentials;
				c.Session = NewSession(byCredentials);
			}
			else if (c.Player == null && (credentials || c.Session != null))
			{
				// An unknown session or guest token asks for a new login; another account type can't be signed in here.
				string type = (string)c.Data["AccountType"];
				throw new Fail(!credentials || string.IsNullOrEmpty(type) || type == "Guest" ? NO_SESSION : CLIENT_ERROR);
			}
			else if (c.Player == null)
			{
				// no session and no credentials: a new guest account
				c.Player = NewPlayer();
				c.Session = NewSession(c.Player);
			}
			Tick(c.Player, c.Now);
			return LoginParts(c.Player, c.Data["DirectoryChecksums"] as JObject ?? new JObject(), c.Now);
		}

		JObject LoginParts(Player p, JObject checksums, long now)
		{
			var changed = new JObject();
			foreach (var dir in content.Directories)
			{
				if ((string)checksums[dir.Key] != content.Hashes[dir.Key])
				{
					changed[dir.Key] = dir.Value;
				}
			}
			var offers = new JObject();
			foreach (var offer in ((JObject)b["ItemOffers"]).Properties())
			{
				offers[offer.Name] = content.Trade(offer.Name);
			}
			long start = TournamentStart(now);
			return new JObject
			{
				["accountFriends"] = AccountFriends(p),
				["pmf_account_login"] = new JObject { ["UserId"] = p.UserId },
				["pmf_push_get_enabled"] = new JObject { ["Text"] = p.PushToken != null ? "true" : "false" },
				["getEvents"] = new JObject { ["Events"] = b["Events"] },
				["getUserInfo"] = new JObject { ["Country"] = p.Locale.Split('_').Last(), ["PayingUser"] = false, ["Locale"] = p.Locale },
				["getTournamentTime"] = new JObject { ["StartTime"] = start, ["EndTime"] = start + 7 * 86400 },
				["getSidekickShopData"] = SidekickShop(p, now),
				["getShopData"] = ItemShop(p),
				["loadGame"] = SaveGame(p),
				["getChallenge"] = Challenge(p, now),
				["hz_get_servers"] = new JObject { ["Locales"] = b["Servers"] },
				["getMessages"] = Messages(p),
				["tournamentRewards"] = new JObject { ["rewards"] = b["TournamentRewards"] },
				["trades"] = new JObject { ["FillPlayEnergy"] = content.Trade("FillPlayEnergy"), ["MoreMovesTrade"] = content.Trade("MoreMoves"), ["ItemOffers"] = offers },
				["getCurrency"] = Currency(p),
				["pmf_get_ad_data"] = new JObject { ["Settings"] = b["AdSettings"] },
				["pmf_get_accounts"] = Accounts(p),
				["getClientData"] = new JObject { ["ChangedDirectories"] = changed },
				["pmf_sync_time"] = new JObject { ["ServerTime"] = now },
				["getRelationships"] = Relations(p, now),
				["itemOffersData"] = new JObject { ["balancing"] = b["itemOfferBalancing"], ["consecutiveGamesWithoutItems"] = p.GamesWithoutItems,
					["gamesWithoutItemOfferMade"] = p.GamesWithoutOffer, ["gotItemOffers"] = new JArray(p.GotItemOffers) },
				["levelData"] = new JObject { ["levelBalancing"] = content.LevelBalancing(), ["timesWonPerLevel"] = TimesWon(p) },
				["balancing"] = new JObject { ["experiencePerLevel"] = b["experiencePerLevel"], ["tutorialSidekick"] = b["tutorialSidekick"],
					["challenge"] = new JObject { ["Multiplier"] = b["challenge"]["Multiplier"], ["ChallengeRewards"] = b["challenge"]["ChallengeRewards"] } }
			};
		}

		JToken SyncGame(Call c)
		{
			Player p = c.P;
			string category = (string)c.Data["MessageCategory"];
			return new JObject
			{
				["accountFriends"] = AccountFriends(p),
				["getMessages"] = Messages(p, string.IsNullOrEmpty(category) ? null : category),
				["pmf_sync_time"] = new JObject { ["ServerTime"] = c.Now },
				["pmf_get_accounts"] = Accounts(p),
				["getRelationships"] = Relations(p, c.Now),
				["getCurrency"] = Currency(p)
			};
		}

		/// <summary>Replays the queued offline requests once each, then answers the synced objects.</summary>
		JToken Sync(Call c)
		{
			Player p = c.P;
			var done = new JArray();
			var batch = new HashSet<string>();
			JContainer queue = c.Data["offline_data"] as JContainer ?? c.Data;
			foreach (JObject request in queue.DescendantsAndSelf().OfType<JObject>().Where(o => o["requestID"] != null && o["action"] != null).ToList())
			{
				string id = (string)request["requestID"];
				string user = (string)request["userID"];
				if (user != null && user != p.UserId.ToString())
				{
					continue;
				}
				// Requests of one action in one second share an id (OfflineDataCache): all of a batch count, a later batch repeats none.
				if ((batch.Contains(id) || p.SyncedRequestIds.Add(id)) && Replayable.Contains((string)request["action"]))
				{
					batch.Add(id);
					long at = (long?)request["timestamp"] ?? 0;
					try
					{
						Dispatch((string)request["action"], new Call { Player = p, Session = c.Session, Data = request["requestData"] as JObject ?? new JObject(), Now = at > 0 && at < c.Now ? at : c.Now });
					}
					catch (Fail)
					{
						// a request the state no longer allows is dropped, as the online answer would have refused it
					}
				}
				if (!done.Any(x => (string)x == id))
				{
					done.Add(id);
				}
			}
			JObject parts = LoginParts(p, new JObject(), c.Now);
			parts["getClientData"]["ChangedDirectories"] = new JObject();
			var data = new JObject
			{
				["session"] = c.Session, ["currencies"] = parts["getCurrency"], ["gotItemOffers"] = parts["itemOffersData"]["gotItemOffers"],
				["consecutiveGamesWithoutItems"] = p.GamesWithoutItems, ["gamesWithoutItemOfferMade"] = p.GamesWithoutOffer,
				["timesWonPerLevel"] = parts["levelData"]["timesWonPerLevel"], ["activeSidekick"] = p.ActiveSidekick,
				["sidekicks"] = new JArray(p.Sidekicks), ["messages"] = new JArray(p.Inbox),
				["itemOfferBalancing"] = parts["itemOffersData"]["balancing"]
			};
			foreach (string key in new[] { "pmf_account_login", "loadGame", "pmf_push_get_enabled", "getEvents", "trades", "getUserInfo", "getTournamentTime",
				"tournamentRewards", "pmf_get_accounts", "getRelationships", "accountFriends", "getSidekickShopData", "getShopData", "pmf_sync_time",
				"getChallenge", "hz_get_servers", "pmf_get_ad_data", "getClientData" })
			{
				data[key] = parts[key];
			}
			return new JObject
			{
				["GameBalancing"] = new JObject { ["levelBalancing"] = parts["levelData"]["levelBalancing"], ["challengeBalancing"] = parts["balancing"]["challenge"],
					["experiencePerLevel"] = b["experiencePerLevel"], ["tutorialSidekick"] = b["tutorialSidekick"] },
				["GameData"] = data,
				["offline_data"] = new JObject { ["requestIds"] = done }
			};
		}

		// ---- play energy, levels, experience

		void Tick(Player p, long now)
		{
			int t = content.Int("Energy.RechargeTimeSeconds"), max = content.Int("Energy.MaxRecharge");
			if (p.RechargeAt != -1 && now >= p.RechargeAt)
			{
				int recharged = 1 + (int)((now - p.RechargeAt) / t);
				if (p.Energy + recharged >= max)
				{
					p.Energy = Math.Max(p.Energy, max);
					p.RechargeAt = -1;
				}
				else
				{
					p.Energy += recharged;
					p.RechargeAt += recharged * t;
				}
			}
			SettleTournament(p, now);
		}

		/// <summary>Energy at or above the recharge cap stops the recharge.</summary>
		void AddEnergy(Player p, int amount)
		{
			p.Energy += amount;
			if (p.Energy >= content.Int("Energy.MaxRecharge"))
			{
				p.RechargeAt = -1;
			}
		}

		JToken BeginGame(Call c)
		{
			Player p = c.P;
			// no level (0) is the highest one
			int level = (int?)c.Data["Level"] ?? 0;
			if (level > p.HighestLevel || p.Energy <= 0)
			{
				throw new Fail(CLIENT_ERROR);
			}
			var slots = (c.Data["SelectedSlots"] as JArray ?? new JArray()).Select(x => (int)x).ToList();
			var cost = new Dictionary<string, int>();
			foreach (int id in slots)
			{
				JObject slot = b["Slots"].ElementAtOrDefault(id) as JObject;
				if (slot == null || (int)slot["UnlockLevel"] > p.HighestLevel)
				{
					throw new Fail(CLIENT_ERROR);
				}
				JObject trade = content.Trade((string)slot["TradeId"]);
				string currency = (string)trade["Currency"];
				cost[currency] = (cost.ContainsKey(currency) ? cost[currency] : 0) + (int)trade["Price"];
			}
			if (cost.Any(x => p.Amount(x.Key) < x.Value))
			{
				throw new Fail(TRADE_CURRENCY_INSUFFICIENT);
			}
			foreach (var x in cost)
			{
				p.Add(x.Key, -x.Value);
			}
			p.Energy--;
			if (p.RechargeAt == -1 && p.Energy < content.Int("Energy.MaxRecharge"))
			{
				p.RechargeAt = c.Now + content.Int("Energy.RechargeTimeSeconds");
			}
			p.GamesWithoutItems = slots.Count > 0 ? 0 : p.GamesWithoutItems + 1;
			string free = (string)c.Data["GotFreeItemOffer"], made = (string)c.Data["LastItemOfferMade"];
			if (!string.IsNullOrEmpty(free))
			{
				p.GotItemOffers.Add(free);
			}
			p.GamesWithoutOffer = string.IsNullOrEmpty(made) ? p.GamesWithoutOffer + 1 : 0;
			// A friend's sidekick that joins the game sleeps afterwards.
			long friend = ActiveFriend(p);
			if (friend != 0 && !Sleeps(p, friend, c.Now))
			{
				p.FriendSidekickSleepsUntil[friend] = c.Now + content.Int("Sidekicks.CooldownTime");
			}
			long adLeft = p.AdRewardAt.Values.Select(at => at + content.Int("AdRewards.CooldownSeconds") - c.Now).DefaultIfEmpty(0).Max();
			return new JObject { ["ad_is_cooling"] = new JObject { ["CoolDownDuration"] = Math.Max(0, adLeft) }, ["getCurrency"] = Currency(p), ["getMessages"] = Messages(p) };
		}

		JToken FinishGame(Call c)
		{
			Player p = c.P;
			int level = (int?)c.Data["Level"] ?? 0;
			if (level < 1 || level > p.HighestLevel)
			{
				throw new Fail(CLIENT_ERROR);
			}
			int ducks = Math.Max(0, Math.Min((int?)c.Data["Ducks"] ?? 0, 3));
			int score = (int?)c.Data["Score"] ?? 0;
			bool won = ducks > 0;
			int bonus = Bonus(level, c.Data["Combos"] as JArray, won, p.Wins(level));
			int[] record = p.Level(level);
			if (won)
			{
				if (p.Energy < content.Int("Energy.MaxEnergy"))
				{
					AddEnergy(p, 1);
				}
				p.TimesWon[level] = p.Wins(level) + 1;
				JToken unlock = content.ShopSidekicks.FirstOrDefault(s => (int)s["UnlockLevel"] == level);
				if (unlock != null && !p.Owns((string)unlock["SidekickId"]))
				{
					p.Sidekicks.Add(Sidekick(unlock));
				}
				AddTournamentPoints(p, score, c.Now);
			}
			if (ducks > record[0])
			{
				GainExperience(p, ducks - record[0]);
				record[0] = ducks;
			}
			record[1] = Math.Max(record[1], score);
			RaiseHighestLevel(p);
			p.Add("SoftCurrency", bonus);
			// the metrics come in the request's own Metrics or in its challenge progress (RequestChallengeProgress.Metrics)
			JObject metrics = c.Data.DescendantsAndSelf().OfType<JProperty>().Where(x => x.Name == "Metrics").Select(x => x.Value as JObject).FirstOrDefault(x => x != null && x.HasValues);
			if (metrics != null)
			{
				ReportChallengeProgress(p, metrics, c.Now);
			}
			return new JObject
			{
				["endGame"] = new JObject { ["Text"] = bonus.ToString() },
				["reportChallengeProgress"] = Challenge(p, c.Now),
				["loadGame"] = SaveGame(p),
				["getMessages"] = Messages(p)
			};
		}

		/// <summary>The level's soft currency, as FinishGameRequestData.GetBonus computes it from the level balancing.</summary>
		int Bonus(int level, JArray combos, bool won, int timesWon)
		{
			JToken lb = b["levelBalancing"], lbonus = lb["LevelBonus"];
			float ret = (float)Math.Floor(Math.Floor(level / (float)lbonus["gainLevelDiv"]) * (float)lbonus["gain"] + (float)lbonus["min"]);
			ret = timesWon > 0 ? (float)Math.Floor(ret / (float)lbonus["playedDiv"]) : ret;
			var bonusValues = ((JObject)lb["ComboBonus"]).Properties().ToDictionary(x => int.Parse(x.Name), x => (int)x.Value);
			var all = bonusValues.Keys.ToDictionary(k => k, k => 0);
			foreach (JToken pair in combos ?? new JArray())
			{
				all[(int)pair[0]] = (int)pair[1];
			}
			int cur = 0, multi = 0, comboBonus = 0;
			foreach (int key in all.Keys.OrderBy(k => k))
			{
				if (bonusValues.ContainsKey(key))
				{
					comboBonus += multi * cur;
					cur = 0;
					multi = bonusValues[key];
				}
				cur += all[key];
			}
			comboBonus += multi * cur;
			float res = (int)ret + comboBonus;
			if (!won)
			{
				res *= (float)lb["LossMultiplier"];
			}
			return (int)res;
		}

		int ExperienceLevel(int experience)
		{
			return 1 + experience / content.Int("experiencePerLevel");
		}

		void GainExperience(Player p, int experience)
		{
			int before = ExperienceLevel(p.Experience);
			p.Experience += experience;
			for (int level = before + 1; level <= ExperienceLevel(p.Experience); level++)
			{
				p.Inbox.Add(Message("levelup", "", 0, p.UserId, level.ToString(), new JArray()));
			}
		}

		int UnlockRequirement(int level)
		{
			return (int?)b["levelBalancing"]["Unlocks"][level.ToString()] ?? 0;
		}

		/// <summary>The next level opens once the highest is won and its experience gate (if any) is met.</summary>
		void RaiseHighestLevel(Player p)
		{
			int next = p.HighestLevel + 1, requirement = UnlockRequirement(next);
			if (p.HighestLevel < content.MaxLevel && p.Level(p.HighestLevel)[0] > 0 && (requirement <= 0 || requirement <= p.Experience))
			{
				OpenLevel(p, next);
			}
		}

		void OpenLevel(Player p, int level)
		{
			p.HighestLevel = level;
			JToken special = b["levelBalancing"]["SpecialBonus"][level.ToString()];
			if (special != null)
			{
				p.Inbox.Add(Message("level_finished_bonus", level.ToString(), 0, p.UserId, "", Attachments("SoftCurrency", (int)special["SoftCurrency"], Specified)));
			}
		}

		JToken UnlockArea(Call c)
		{
			Player p = c.P;
			int next = p.HighestLevel + 1;
			if (next > content.MaxLevel || p.Level(p.HighestLevel)[0] <= 0 || UnlockRequirement(next) <= p.Experience)
			{
				throw new Fail(CLIENT_ERROR);
			}
			Charge(p, "UnlockArea");
			OpenLevel(p, next);
			return new JObject { ["loadGame"] = SaveGame(p), ["getMessages"] = Messages(p) };
		}

		// ---- trades

		JObject Charge(Player p, string tradeId)
		{
			JObject trade = content.Trade(tradeId);
			if (trade == null)
			{
				throw new Fail(CLIENT_ERROR);
			}
			if (p.Amount((string)trade["Currency"]) < (int)trade["Price"])
			{
				throw new Fail(TRADE_CURRENCY_INSUFFICIENT);
			}
			p.Add((string)trade["Currency"], -(int)trade["Price"]);
			return trade;
		}

		JToken Trade(Call c)
		{
			JObject known = content.Trade(c.Text);
			// These are bought through their own actions.
			if (known == null || new[] { "UnlockArea", "Sidekick", "WakeupSidekick" }.Contains((string)known["Item"]) || b["ItemOffers"][c.Text] != null)
			{
				throw new Fail(CLIENT_ERROR);
			}
			JObject trade = Charge(c.P, c.Text);
			string item = (string)trade["Item"];
			if (item == "SoftCurrency" || item == "HardCurrency")
			{
				c.P.Add(item, (int)trade["Amount"]);
			}
			else if (item == "PlayEnergy")
			{
				AddEnergy(c.P, (int)trade["Amount"]);
			}
			return new JObject { ["trade"] = trade, ["getMessages"] = Messages(c.P) };
		}

		JToken AcceptOffer(Call c)
		{
			if (b["ItemOffers"][c.Text ?? ""] == null)
			{
				throw new Fail(CLIENT_ERROR);
			}
			JObject trade = Charge(c.P, c.Text);
			c.P.GamesWithoutItems = 0;
			return new JObject { ["trade"] = trade, ["getMessages"] = Messages(c.P) };
		}

		JToken ShopInfo(Call c)
		{
			JObject shop = b["Shops"][c.Text ?? ""] as JObject;
			if (shop == null)
			{
				throw new Fail(CLIENT_ERROR);
			}
			var iaps = new JArray(shop["IAPs"].Select(i => new JObject { ["SKU"] = i["SKU"], ["Banner"] = "", ["Item"] = i["Item"], ["Amount"] = i["Amount"],
				["Title"] = i["Title"], ["Description"] = "", ["Image"] = "", ["EventId"] = "" }));
			return new JObject { ["EventTitle"] = null, ["EventDescription"] = null, ["EventId"] = null, ["Image"] = null,
				["Trades"] = new JArray(shop["Trades"].Select(t => content.Trade((string)t))), ["IAPs"] = iaps };
		}

		JToken ExchangeRate(Call c)
		{
			JToken from = b["ExchangeRatesToEUR"][((string)c.Data["CurrencyFrom"] ?? "").ToUpperInvariant()];
			JToken to = b["ExchangeRatesToEUR"][((string)c.Data["CurrencyTo"] ?? "").ToUpperInvariant()];
			if (from == null || to == null)
			{
				throw new Fail(CLIENT_ERROR);
			}
			return new JObject { ["Text"] = ((double)from / (double)to).ToString(CultureInfo.InvariantCulture) };
		}

		// ---- sidekicks

		static JObject Sidekick(JToken shop)
		{
			return new JObject { ["SidekickId"] = shop["SidekickId"], ["Level"] = 1, ["Cooldown"] = 0, ["Rarity"] = shop["Rarity"], ["Chance"] = shop["Chance"] };
		}

		bool Buyable(Player p, JToken s)
		{
			string pre = (string)s["Prerequisite"];
			return !p.Owns((string)s["SidekickId"]) && (int)s["UnlockLevel"] == 0 && (string.IsNullOrEmpty(pre) || p.Owns(pre));
		}

		JToken BuySidekick(Call c)
		{
			Player p = c.P;
			string id = (string)c.Data["boughtSidekick"];
			var shop = content.ShopSidekicks;
			if (string.IsNullOrEmpty(id))
			{
				// the server draws one by chance among those that can be bought
				var candidates = shop.Where(s => Buyable(p, s)).ToList();
				int roll = random.Next(candidates.Sum(s => (int)s["Chance"]));
				id = (string)candidates.FirstOrDefault(s => (roll -= (int)s["Chance"]) < 0)?["SidekickId"];
			}
			JToken entry = shop.FirstOrDefault(s => (string)s["SidekickId"] == id);
			if (entry == null || !Buyable(p, entry))
			{
				throw new Fail(CLIENT_ERROR);
			}
			if ((bool?)c.Data["isFree"] == true)
			{
				// free while a level-up message is pending; the hire uses it up
				JObject levelUp = p.Inbox.FirstOrDefault(m => (string)m["Category"] == "levelup");
				if (levelUp == null)
				{
					throw new Fail(CLIENT_ERROR);
				}
				p.Inbox.Remove(levelUp);
			}
			else
			{
				Charge(p, "HireSidekick");
			}
			JObject bought = Sidekick(entry);
			p.Sidekicks.Add(bought);
			return new JObject { ["boughtSidekick"] = bought, ["messages"] = Messages(p), ["sidekickShopData"] = SidekickShop(p, c.Now) };
		}

		/// <summary>The first related player with an active sidekick lends it.</summary>
		long ActiveFriend(Player p)
		{
			return p.Related.FirstOrDefault(id => players[id].ActiveSidekick != null);
		}

		static bool Sleeps(Player p, long friend, long now)
		{
			return p.FriendSidekickSleepsUntil.ContainsKey(friend) && p.FriendSidekickSleepsUntil[friend] > now;
		}

		JToken WakeUpFriendSidekick(Call c)
		{
			Player p = c.P;
			long friend = ActiveFriend(p);
			if (friend == 0 || !Sleeps(p, friend, c.Now))
			{
				throw new Fail(CLIENT_ERROR);
			}
			Charge(p, "WakeupSidekick");
			p.FriendSidekickSleepsUntil.Remove(friend);
			return new JObject { ["accountFriends"] = AccountFriends(p), ["pmf_get_accounts"] = Accounts(p), ["getRelationships"] = Relations(p, c.Now),
				["messages"] = Messages(p), ["sidekickShopData"] = SidekickShop(p, c.Now) };
		}

		/// <summary>The hire's trade; free (price 0) while a level-up message is pending.</summary>
		JObject HireTrade(Player p)
		{
			JObject trade = (JObject)content.Trade("HireSidekick").DeepClone();
			if (p.Inbox.Any(m => (string)m["Category"] == "levelup"))
			{
				trade["Price"] = 0;
			}
			return trade;
		}

		JObject SidekickShop(Player p, long now)
		{
			var friends = new JObject();
			foreach (long id in p.Related.Where(x => players[x].ActiveSidekick != null))
			{
				JObject sk = (JObject)players[id].Sidekicks.First(s => (string)s["SidekickId"] == players[id].ActiveSidekick).DeepClone();
				sk["Cooldown"] = Sleeps(p, id, now) ? p.FriendSidekickSleepsUntil[id] : 0;
				friends[id.ToString()] = sk;
			}
			return new JObject
			{
				["ActiveSidekick"] = p.ActiveSidekick, ["ActiveFriend"] = ActiveFriend(p), ["CooldownTime"] = b["Sidekicks"]["CooldownTime"],
				["Sidekicks"] = new JArray(p.Sidekicks),
				["ShopSidekicks"] = new JArray(content.ShopSidekicks.Select(s => new JObject { ["SidekickId"] = s["SidekickId"], ["Chance"] = s["Chance"],
					["UnlockLevel"] = s["UnlockLevel"], ["Prerequisite"] = s["Prerequisite"] })),
				["FriendSidekicks"] = friends,
				["HireTrade"] = HireTrade(p), ["WakeupTrade"] = content.Trade("WakeupSidekick")
			};
		}

		// ---- messages, gifts, challenge, tournament

		JObject Message(string category, string subject, long from, long to, string text, JArray attachments, int attachmentType = ForRecipient)
		{
			return new JObject
			{
				["MessageId"] = "m" + ++nextMessageId, ["From"] = from, ["To"] = to, ["Category"] = category, ["Subject"] = subject,
				["ContentType"] = "none", ["Message"] = text, ["AttachmentType"] = attachmentType, ["Attachments"] = attachments
			};
		}

		static JArray Attachments(string item, int amount, int type = ForRecipient)
		{
			return new JArray(new JObject { ["ItemId"] = item, ["Amount"] = amount, ["Type"] = type });
		}

		/// <summary>The inbox, plus "update" messages carrying the current currency and relations (ids change with their content).</summary>
		JObject Messages(Player p, string category = null)
		{
			var list = new JArray(p.Inbox.Where(m => category == null || (string)m["Category"] == category));
			var updates = new Dictionary<string, JObject> { ["currency"] = Currency(p) };
			if (p.Related.Count > 0)
			{
				updates["relationships"] = Relations(p, clock);
			}
			foreach (var update in updates)
			{
				string json = update.Value.ToString(Formatting.None);
				string id = "u_" + update.Key + "_" + Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(json))).Substring(0, 12);
				list.Add(new JObject { ["MessageId"] = id, ["From"] = 0, ["To"] = p.UserId, ["Category"] = "update", ["Subject"] = update.Key,
					["ContentType"] = "json", ["Message"] = json, ["AttachmentType"] = ForRecipient, ["Attachments"] = new JArray() });
			}
			return new JObject { ["Messages"] = list };
		}

		JToken RespondMessage(Call c)
		{
			Player p = c.P;
			JObject msg = p.Inbox.FirstOrDefault(m => (string)m["MessageId"] == (string)c.Data["MessageId"]);
			if (msg == null)
			{
				throw new Fail(CLIENT_ERROR);
			}
			p.Inbox.Remove(msg);
			JToken type = c.Data["ResponseType"];
			bool accept = type != null && (type.Type == JTokenType.Integer ? (int)type == 0 : (string)type == "Accept");
			if (accept)
			{
				int attachmentType = (int)msg["AttachmentType"];
				long receiver = attachmentType == ForRecipient ? (long)msg["To"] : attachmentType == ForSender ? (long)msg["From"] : 0;
				if (players.ContainsKey(receiver))
				{
					foreach (JToken a in msg["Attachments"])
					{
						Receive(players[receiver], (string)a["ItemId"], (int)a["Amount"]);
					}
				}
				string category = (string)msg["Category"];
				bool sendBack = (string)c.Data["Info"] == "answer_gift";
				if (category == "gift_request" || (category == "gift" && sendBack))
				{
					try
					{
						SendGift(p, (long)msg["From"], "gift", c.Now);
					}
					catch (Fail)
					{
						// the gift back waits for its cooldown
					}
				}
			}
			return Messages(p);
		}

		void Receive(Player p, string item, int amount)
		{
			if (item == "PlayEnergy")
			{
				int max = content.Int("Energy.MaxEnergy");
				if (p.Energy < max)
				{
					AddEnergy(p, Math.Min(amount, max));
				}
			}
			else if (item == "SoftCurrency" || item == "HardCurrency")
			{
				p.Add(item, amount);
			}
		}

		long Friend(Call c)
		{
			long id;
			if (!long.TryParse(c.Text, out id) || !players.ContainsKey(id) || id == c.P.UserId)
			{
				throw new Fail(CLIENT_ERROR);
			}
			return id;
		}

		/// <summary>Leaves a gift (play energy) or a gift request in the friend's inbox, once per cooldown.</summary>
		void SendGift(Player p, long friendId, string category, long now)
		{
			Dictionary<long, long> sent = category == "gift" ? p.GiftSentAt : p.RequestSentAt;
			if (sent.ContainsKey(friendId) && now < sent[friendId] + content.Int("GiftCooldownSeconds"))
			{
				throw new Fail(COOLDOWN);
			}
			Player friend = players[friendId];
			friend.Inbox.Add(Message(category, "", p.UserId, friendId, "", category == "gift" ? Attachments("PlayEnergy", content.Int("GiftEnergy")) : new JArray()));
			sent[friendId] = now;
			p.Related.Add(friendId);
			friend.Related.Add(p.UserId);
		}

		JToken AdReward(Call c)
		{
			Player p = c.P;
			string type = (string)c.Data["AdType"] ?? "";
			if (p.AdRewardAt.ContainsKey(type) && c.Now < p.AdRewardAt[type] + content.Int("AdRewards.CooldownSeconds"))
			{
				throw new Fail(COOLDOWN);
			}
			p.AdRewardAt[type] = c.Now;
			p.Inbox.Add(Message("ad_reward", type, 0, p.UserId, "", Attachments("SoftCurrency", content.Int("AdRewards.SoftCurrency"))));
			return Messages(p);
		}

		/// <summary>The player's daily challenge; a new one is drawn when it has expired.</summary>
		JObject Challenge(Player p, long now)
		{
			if (p.Challenge == null || now >= (long)p.Challenge["ExpiryTime"])
			{
				var goals = ((JObject)b["challenge"]["Goals"]).Properties().ToList();
				var difficulties = ((JObject)b["challenge"]["Multiplier"]).Properties().ToList();
				JProperty goal = goals[random.Next(goals.Count)], difficulty = difficulties[random.Next(difficulties.Count)];
				p.Challenge = new JObject
				{
					["ChallengeId"] = "c" + ++nextChallengeId + "_" + difficulty.Name + "_" + goal.Name, ["ExpiryTime"] = (now / 86400 + 1) * 86400,
					["TrackedMetric"] = goal.Name, ["Progress"] = 0, ["Goal"] = (int)goal.Value * (int)difficulty.Value
				};
				p.ChallengeRewarded = false;
			}
			return (JObject)p.Challenge.DeepClone();
		}

		void ReportChallengeProgress(Player p, JObject metrics, long now)
		{
			JObject ch = Challenge(p, now);
			int? value = (int?)metrics[(string)ch["TrackedMetric"]];
			if (value == null || p.ChallengeRewarded)
			{
				return;
			}
			int goal = (int)ch["Goal"];
			p.Challenge["Progress"] = Math.Min(goal, (int)ch["Progress"] + value.Value);
			if ((int)p.Challenge["Progress"] >= goal)
			{
				p.ChallengeRewarded = true;
				string difficulty = ((string)ch["ChallengeId"]).Split('_')[1];
				int reward = (int)b["challenge"]["ChallengeRewards"]["SoftCurrency"] * ((int?)b["challenge"]["Multiplier"][difficulty] ?? 1);
				p.Inbox.Add(Message("challenge_complete", "", 0, p.UserId, "", Attachments("SoftCurrency", reward, Specified)));
			}
		}

		/// <summary>Tournaments run a week from Monday 00:00 UTC.</summary>
		static long TournamentStart(long now)
		{
			long day = now / 86400;
			return (day - (day + 3) % 7) * 86400;
		}

		void AddTournamentPoints(Player p, int points, long now)
		{
			SettleTournament(p, now);
			p.TournamentStart = TournamentStart(now);
			p.TournamentPoints += Math.Max(0, points);
		}

		/// <summary>After a tournament ended, its players get their rank (and the rank's reward) as a "tournament" message.</summary>
		void SettleTournament(Player p, long now)
		{
			if (p.TournamentPoints <= 0 || p.TournamentStart == TournamentStart(now))
			{
				return;
			}
			if (!finishedTournaments.ContainsKey(p.TournamentStart))
			{
				finishedTournaments[p.TournamentStart] = players.Values.Where(x => x.TournamentStart == p.TournamentStart && x.TournamentPoints > 0)
					.OrderByDescending(x => x.TournamentPoints).Select(x => x.UserId).ToList();
			}
			List<long> ranking = finishedTournaments[p.TournamentStart];
			int rank = ranking.IndexOf(p.UserId) + 1;
			JToken reward = b["TournamentRewards"][rank.ToString()] ?? b["TournamentRewards"]["Consolation"];
			var attachments = new JArray();
			foreach (string currency in new[] { "SoftCurrency", "HardCurrency" })
			{
				if ((int)reward[currency] > 0)
				{
					attachments.Add(Attachments(currency, (int)reward[currency], Specified)[0]);
				}
			}
			string result = new JObject { ["Rank"] = rank, ["Points"] = p.TournamentPoints, ["Participants"] = ranking.Count }.ToString(Formatting.None);
			p.Inbox.Add(Message("tournament", "", 0, p.UserId, result, attachments));
			p.TournamentPoints = 0;
			p.TournamentStart = 0;
		}

		// ---- answer parts

		JObject Currency(Player p)
		{
			int per = content.Int("experiencePerLevel"), level = ExperienceLevel(p.Experience);
			return new JObject
			{
				["HardCurrency"] = p.Hard, ["SoftCurrency"] = p.Soft, ["tempSoftCurrencyChanges"] = 0,
				["PlayEnergyData"] = new JObject { ["PlayEnergy"] = p.Energy, ["MaxRecharge"] = b["Energy"]["MaxRecharge"], ["MaxEnergy"] = b["Energy"]["MaxEnergy"],
					["RechargeTimeSeconds"] = b["Energy"]["RechargeTimeSeconds"], ["TimeUntilRecharge"] = p.RechargeAt },
				["ExperienceData"] = new JObject { ["Experience"] = p.Experience, ["Level"] = level, ["ExperienceNextLevel"] = level * per,
					["ExperienceCurrentLevel"] = (level - 1) * per }
			};
		}

		JObject SaveGame(Player p)
		{
			var levels = new JArray();
			for (int level = 1; level <= p.HighestLevel; level++)
			{
				int[] record = p.Levels.ContainsKey(level) ? p.Levels[level] : new int[2];
				levels.Add(new JObject { ["LevelID"] = level, ["Ducks"] = record[0], ["Score"] = record[1] });
			}
			return new JObject { ["HighestLevel"] = p.HighestLevel, ["Levels"] = levels, ["AreaUnlocks"] = b["levelBalancing"]["Unlocks"], ["UnlockTrade"] = content.Trade("UnlockArea") };
		}

		JArray TimesWon(Player p)
		{
			return new JArray(Enumerable.Range(1, p.HighestLevel).Select(p.Wins));
		}

		JObject ItemShop(Player p)
		{
			var slots = new JArray(b["Slots"].Select((s, i) => new JObject { ["TradeId"] = s["TradeId"], ["SlotId"] = i, ["Trade"] = content.Trade((string)s["TradeId"]),
				["Active"] = 0, ["UnlockLevel"] = s["UnlockLevel"] }));
			return new JObject { ["Slots"] = slots, ["HighestLevel"] = p.HighestLevel, ["Currencies"] = Currency(p) };
		}

		JObject Accounts(Player p)
		{
			return new JObject { ["AccountList"] = new JArray(new JObject { ["AccountType"] = "Guest", ["AccountId"] = p.UserId.ToString(), ["UserId"] = p.UserId,
				["Properties"] = new JObject { ["Name"] = "Guest " + p.UserId } }) };
		}

		/// <summary>Relations to the players this one exchanged gifts or requests with.</summary>
		JObject Relations(Player p, long now)
		{
			long cooldown = content.Int("GiftCooldownSeconds");
			return new JObject { ["Relations"] = new JArray(p.Related.Select(id =>
			{
				long giftLeft = p.GiftSentAt.ContainsKey(id) ? p.GiftSentAt[id] + cooldown - now : 0;
				long requestLeft = p.RequestSentAt.ContainsKey(id) ? p.RequestSentAt[id] + cooldown - now : 0;
				return new JObject { ["UserId"] = id, ["CanReceiveGift"] = giftLeft <= 0, ["CanReceiveRequest"] = requestLeft <= 0,
					["TimeToReceiveGift"] = Math.Max(0, giftLeft), ["TournamentScore"] = players[id].TournamentPoints, ["HighestLevel"] = players[id].HighestLevel };
			})) };
		}

		JArray AccountFriends(Player p)
		{
			return new JArray(p.Related.Select(id => new JObject { ["UserId"] = id, ["Name"] = "Guest " + id, ["HighestLevel"] = players[id].HighestLevel,
				["TournamentScore"] = players[id].TournamentPoints, ["ActiveSidekick"] = players[id].ActiveSidekick }));
		}
	}
}
