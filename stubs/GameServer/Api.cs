// Stands in for the game server's API (/api/<key>): one dispatch table, the reply envelope, login and lobby calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
	static partial class Api
	{
		/// <summary>
		/// One call: its form, the caller (from the session token) and the reply being built.
		/// </summary>
		class Ctx
		{
			public IFormCollection form;
			public User user;
			public long now;
			public Dictionary<string, object> r = J();

			// the last value of a field (a field sent twice counts once, the last)
			public string F(string _key) { return form != null && form.TryGetValue(_key, out var v) && v.Count > 0 ? v[v.Count - 1] : string.Empty; }
			public int I(string _key, int _default = 0) { return int.TryParse(F(_key), out int n) ? n : _default; }
			public float Float(string _key) { return float.TryParse(F(_key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : 0f; }
		}

		public const string PROMO_APP = "com.example.puzzle";
		private static readonly object sync = new object();
		private static readonly Random rnd = new Random();
		private static readonly Dictionary<int, User> users = new Dictionary<int, User>();
		// "pt:pid" → uid; session token → uid
		private static readonly Dictionary<string, int> platformUsers = new Dictionary<string, int>();
		private static readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
		private static readonly HashSet<string> statusApplied = new HashSet<string>();
		private static int nextUid = 10001, nextId = 1;

		// prices ("ppt"): "<TYPE_MONEY>:<price>"; cube is the coins one cube buys
		private static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
			{ "cube", "2:100" }, { "key1", "2:5" }, { "key2", "2:5" }, { "key3", "2:5" },
			{ "booster1", "1:300" }, { "booster2", "1:500" }, { "booster3", "1:800" }, { "retryRevive", "2:5" }, { "retryCrazy", "2:5" } };

		// calls that need no session
		private static readonly HashSet<string> open = new HashSet<string> { "BUNDLE", "CHECK", "INIT", "USER_UNREG_CANCEL", "USER_SLEEP_CANCEL", "GAME_TUTORIAL_INIT", "PING", "ABUSING_LOG" };

		private static readonly Dictionary<string, Action<Ctx>> calls = new Dictionary<string, Action<Ctx>> {
			{ "BUNDLE", Bundle }, { "CHECK", Check }, { "INIT", Init }, { "USER_UNREG", Unregister }, { "USER_UNREG_CANCEL", CancelStatus },
			{ "USER_SLEEP_CANCEL", CancelStatus }, { "USER_ALARM", c => c.user.push = c.I("push") }, { "USER_NICK", Nick }, { "USER_CPE", Equip },
			{ "ABUSING_LOG", AbusingLog }, { "PING", c => { if (c.user != null) c.user.pingAt = c.now; } }, { "COUPON", Coupon }, { "DEBUG_STAGE_OPEN", OpenAll },
			{ "LOBBY_CHAPTER", LobbyChapter }, { "LOBBY_CRAZY", LobbyCrazy }, { "BATTREY_CHECK", c => { } }, { "EVENT", c => c.r["events"] = new List<object> { EventJson(c.user, false) } },
			{ "MAIL", MailList }, { "MAIL_READ", MailRead }, { "POT_GET", PotGet }, { "X_PROMOTION", c => c.user.promoClicked.Add(c.F("appid")) },
			{ "GAME_STAGE_READY", StageReady }, { "GAME_STAGE_INIT", StageInit }, { "GAME_TUTORIAL_INIT", TutorialInit }, { "GAME_STAGE_CLEAR", StageClear },
			{ "GAME_STAGE_FAIL", StageFail }, { "ITEM_BUY_RETRY_REVIVE", BuyRevive },
			{ "GAME_CRAZY_READY", CrazyReady }, { "GAME_CRAZY_INIT", CrazyInit }, { "GAME_CRAZY_CLEAR", CrazyClear }, { "GAME_CRAZY_FAIL", CrazyFail },
			{ "ITEM_BUY_RETRY_CRAZY", BuyRetryCrazy },
			{ "GAME_RACE5_READY", c => Lucky(c) }, { "GAME_RACE5_INIT", Race5Init }, { "GAME_RACE5_RESULT", RaceResult }, { "GAME_RACE2_READY", Race2Ready },
			{ "GAME_RACE2_INIT", Race2Init }, { "GAME_RACE2_RESULT", RaceResult }, { "GAME_RACE_RECORD", RaceRecords }, { "GAME_RACE_RANK", RaceRankList },
			{ "GAME_RACE_RANK_GLOBAL", RaceRankList }, { "GAME_RACE_RANK_SOCIAL", RaceRankSocial }, { "GAME_RACE_MESSAGE", RaceMessages }, { "GAME_RACE_REPLAY", RaceReplay },
			{ "SHOP_CUBE", ShopCube }, { "SHOP_COIN", ShopCoin }, { "SHOP_CAR", c => ShopCards(c, true) }, { "SHOP_PET", c => ShopCards(c, false) },
			{ "SHOP_GATCHA", ShopGatcha }, { "SHOP_EVENT", ShopEvent }, { "BUY_COIN", BuyCoin }, { "BUY_COIN_AMOUNT", BuyCoinAmount },
			{ "BUY_BATTERY", BuyBattery }, { "BUY_GATCHA", BuyGatcha }, { "BUY_EVENT", BuyEvent }, { "WATCH_AD", WatchAd }, { "SPIN_GET", SpinGet },
			{ "COLLECTION_GET", CollectionGet }, { "QUEST", QuestList }, { "QUEST_GET", QuestGet },
			{ "STORE_PAYLOAD", StorePayload }, { "STORE_VERIFY", StoreVerify }, { "STORE_FAIL", c => { } },
			{ "FRIEND", FriendList }, { "FRIEND_SEND_BATTERY", SendKey }, { "FRIEND_INVITE", Invite },
		};

		static Api()
		{
			AddBots();
		}

		static void AddBots()
		{
			// players the server brings: race rivals and ranking neighbours (ghosts without a recording)
			string[] names = { "Bolt", "Dash", "Zip", "Rex" };
			int[] carPids = { 6, 16, 21, 31 };
			for (int i = 0; i < names.Length; i++)
			{
				var bot = new User(900001 + i, Now()) { name = names[i], car = carPids[i], pet = i + 1, racScore = 160 - i * 45, finalCleared = 30 - i * 7 };
				bot.cars.Add(bot.car);
				bot.pets.Add(bot.pet);
				users[bot.uid] = bot;
			}
		}

		// A fresh server: no accounts or sessions, only the bots.
		public static void Reset()
		{
			lock (sync)
			{
				users.Clear(); platformUsers.Clear(); tokens.Clear(); statusApplied.Clear();
				nextUid = 10001; nextId = 1; ahead = 0;
				AddBots();
			}
		}

		/// <summary>
		/// Runs one API call (the key in upper case) and gives the reply: the handler's fields, the server time and,
		/// for a signed-in player, the account block. A call that needs a session and has none gets "kick" (restart);
		/// an unknown key is a bad request.
		/// </summary>
		public static Dictionary<string, object> Call(string _key, IFormCollection _form)
		{
			lock (sync)
			{
				ahead += Settings.clockAhead;
				var c = new Ctx { form = _form, now = Now() };
				if (tokens.TryGetValue(c.F("token"), out int uid)) c.user = users[uid];
				if (!calls.TryGetValue(_key, out var handler))
					c.r["success"] = 1;
				else if (c.user == null && !open.Contains(_key))
					c.r["kick"] = 1;
				else
				{
					try { handler(c); }
					catch (Exception e)
					{
						// a fault of the stand-in: logged, answered as a bad request
						Console.Error.WriteLine("[GameServer] " + _key + ": " + e);
						c.r["success"] = 1;
					}
				}
				c.r["_tm"] = c.now;
				if (c.user != null)
				{
					c.r["account"] = c.user.Account(c.now);
					c.r["kmx"] = new List<int> { c.user.regen[4].max, c.user.regen[5].max, c.user.regen[6].max };
					c.r["badge"] = Badge(c.user);
				}
				return c.r;
			}
		}

		#region Helpers
		public static Dictionary<string, object> J(params object[] _kv)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i + 1 < _kv.Length; i += 2) d[(string)_kv[i]] = _kv[i + 1];
			return d;
		}

		static Dictionary<string, object> R(int[] _r) { return J("rt", _r[0], "rp", _r[1], "ra", _r[2]); }
		static Dictionary<string, object> R(int _rt, int _rp, int _ra) { return R(new[] { _rt, _rp, _ra }); }

		// seconds the server's clock is ahead of real time (GAME_SERVER_CLOCK_AHEAD)
		private static long ahead;
		public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ahead; }
		// league weeks start on Monday 00:00 UTC
		public static int Week(long _now) { return (int)((_now + 3 * 86400) / 604800); }
		static long WeekEnd(long _now) { return (Week(_now) + 1) * 604800L - 3 * 86400; }

		static void Fail(Ctx _c) { _c.r["success"] = 1; }

		static (int mt, int price) Price(string _name)
		{
			var p = GameData.Ints(prices[_name].Replace(':', ','));
			return (p[0], p[1]);
		}

		/// <summary>
		/// Takes the price if the player has it; cash is never paid here, free and ad prices always are.
		/// </summary>
		static bool Pay(User _u, int _mt, int _price)
		{
			switch (_mt)
			{
				case 0: case 5: return true;
				case 1: if (_u.coin < _price) return false; _u.coin -= _price; return true;
				case 2: if (_u.cube < _price) return false; _u.cube -= _price; return true;
				case 3: if (_u.bube < _price) return false; _u.bube -= _price; return true;
				default: return false;
			}
		}

		/// <summary>
		/// Gives a reward and returns it as the client reads it; a card already owned turns into bube.
		/// </summary>
		static Dictionary<string, object> Grant(User _u, int[] _r)
		{
			int rt = _r[0], rp = _r[1], ra = _r[2];
			switch (rt)
			{
				case 1: _u.coin += ra; break;
				case 2: _u.cube += ra; break;
				case 3: _u.bube += ra; break;
				case 4: case 5: case 6: case 11: case 12: case 15: _u.regen[rt].cnt += ra; break;
				case 7: case 8: case 9: case 10: _u.freeUntil[rt] = Math.Max(Now(), _u.freeUntil.TryGetValue(rt, out long end) ? end : 0) + ra * 3600L; break;
				case 41: case 42: case 61: case 62: return Card(_u, rt == 41 || rt == 61, rp, rt);
				default: _u.items[rt] = _u.Item(rt) + ra; break;
			}
			return R(_r);
		}

		/// <summary>
		/// A car or pet card (pid 0: a random one of the gatcha, one the player lacks while there is one): new → owned, duplicate → bube by grade.
		/// </summary>
		static Dictionary<string, object> Card(User _u, bool _car, int _pid, int _rt)
		{
			var table = _car ? GameData.cars : GameData.pets;
			var owned = _car ? _u.cars : _u.pets;
			if (_pid == 0)
			{
				var pool = table.Values.Where(e => !e.isReward).ToList();
				if (pool.Any(e => !owned.Contains(e.pid))) pool.RemoveAll(e => owned.Contains(e.pid));
				_pid = pool[rnd.Next(pool.Count)].pid;
			}
			int bube = 0;
			if (owned.Contains(_pid))
				_u.bube += bube = table[_pid].grade * 5;
			else
				owned.Add(_pid);
			return J("rt", _rt, "rp", _pid, "ra", 1, "pid", _pid, "ext", J("pid", _pid, "bube", bube));
		}

		static Dictionary<string, object> Badge(User _u)
		{
			return J("quest", GameData.quests.Keys.Count(id => QuestStatus(_u, id) == 1),
				"carCollection", CompleteGroups(_u, true).Count, "petCollection", CompleteGroups(_u, false).Count, "vs", _u.raceMsgs.Count);
		}

		static User Find(int _uid) { return users.TryGetValue(_uid, out var u) ? u : null; }
		#endregion

		#region Boot and account
		static void Bundle(Ctx _c)
		{
			_c.r["sv"] = "standin-" + GameData.dbVersion;
			_c.r["bundle"] = GameData.Bundles().Select(e => (object)J("file", e, "ver", 1)).ToList();
		}

		// "5:device,7:gpg,4:facebook"
		static List<string> Platforms(Ctx _c)
		{
			return _c.F("ps").Split(',', StringSplitOptions.RemoveEmptyEntries).Where(e => e.Contains(':') && !e.EndsWith(":")).ToList();
		}

		// a speed hack the client reported: kept on the player and logged
		static void AbusingLog(Ctx _c)
		{
			_c.user?.abusingLogs.Add(_c.I("type"));
			Console.Error.WriteLine("[GameServer] ABUSING_LOG type " + _c.I("type") + " from " + (_c.user?.uid ?? 0));
		}

		/// <summary>
		/// The status setting applies once per value: a cancel afterwards sticks.
		/// </summary>
		static void ApplyStatusSetting(User _u, long _now, bool _created = false)
		{
			// the stage setting clears every stage up to its number with three stars, once per value, from the account's next login
			if (!_created && Settings.accountStage.TryGetValue(_u.uid, out string stage) && int.TryParse(stage, out int last) && statusApplied.Add(_u.uid + "#" + last))
			{
				for (int id = 1; id <= Math.Min(last, GameData.stages.Count); id++) if (!_u.stages.ContainsKey(id)) _u.stages[id] = new[] { 3, 1, 0 };
				_u.finalCleared = Math.Max(_u.finalCleared, Math.Min(last, GameData.stages.Count));
			}
			if (!Settings.accountStatus.TryGetValue(_u.uid, out string status) || !statusApplied.Add(_u.uid + "=" + status)) return;
			_u.status = status;
			if (status == "U") _u.delAt = _now + 7 * 86400;
			if (status == "B" || status == "P" || status == "E") _u.banUntil = _now + 3 * 86400;
		}

		/// <summary>
		/// Time moves statuses on: a ban or sanction ends, a year away makes an account dormant, a pending deletion
		/// deletes it (true).
		/// </summary>
		static bool Expire(User _u, long _now)
		{
			if ((_u.status == "B" || _u.status == "P" || _u.status == "E") && _u.banUntil <= _now) _u.status = "N";
			if (_u.status == "N" && _now - _u.lastLogin > 365 * 86400) _u.status = "S";
			if (_u.status != "U" || _u.delAt > _now) return false;
			foreach (string pf in _u.platforms) platformUsers.Remove(pf);
			users.Remove(_u.uid);
			return true;
		}

		static void Check(Ctx _c)
		{
			var list = new List<object>();
			var platforms = Platforms(_c);
			// a platform no account holds yet joins the account that logs in with it (linking)
			var free = platforms.Where(e => !platformUsers.ContainsKey(e)).ToList();
			foreach (int uid in platforms.Where(platformUsers.ContainsKey).Select(e => platformUsers[e]).Distinct().ToList())
			{
				User u = users[uid];
				ApplyStatusSetting(u, _c.now);
				if (Expire(u, _c.now)) continue;
				string pf = platforms.First(e => platformUsers.TryGetValue(e, out int id) && id == uid);
				list.Add(J("uid", u.uid, "active", 1, "log_t", u.lastLogin, "status", u.status,
					"del_t", u.status == "U" ? Math.Max(0, u.delAt - _c.now) : 0, "ban_t", u.status == "B" || u.status == "P" || u.status == "E" ? Math.Max(1, u.banUntil - _c.now) : 0,
					"pt", pf.Split(':')[0], "pid", pf.Split(':')[1], "nick", u.name, "face", Server.BaseUrl + "img/face" + u.uid + ".png",
					"stage", u.finalCleared, "coin", u.coin, "cube", u.cube,
					"pf", u.platforms.Select(e => (object)J("pt", e.Split(':')[0], "pid", e.Split(':')[1], "active", 1))
						.Concat(free.Select(e => (object)J("pt", e.Split(':')[0], "pid", e.Split(':')[1], "active", 0))).ToList()));
			}
			_c.r["accounts"] = list;
		}

		static void Init(Ctx _c)
		{
			int aid = _c.I("aid", -1);
			User u;
			bool created = aid == -1;
			// the client reads "new" and "uid" of every INIT reply, a refused one too
			_c.r["new"] = created ? 1 : 0;
			_c.r["uid"] = aid.ToString();
			if (created)
			{
				u = new User(nextUid++, _c.now);
				int car = _c.I("car", 1);
				u.car = new[] { 1, 6, 16, 21, 31 }.Contains(car) ? car : 1;
				u.cars.Add(u.car);
				u.pet = 1;
				u.pets.Add(1);
				users[u.uid] = u;
				AddMail(u, 5, "Team", "Welcome!", new[] { 2, 0, 10 }, _c.now);
				ApplyStatusSetting(u, _c.now, true);
			}
			else
			{
				// only a normal account plays
				u = Find(aid);
				if (u != null) ApplyStatusSetting(u, _c.now);
				if (u == null || Expire(u, _c.now) || u.status != "N" || u.uid >= 900001) { Fail(_c); return; }
			}
			string name = Uri.UnescapeDataString(_c.F("name"));
			if (string.IsNullOrEmpty(u.name)) u.name = name.Length > 0 ? name : "Player" + u.uid;
			u.sms = _c.I("sms");
			u.push = _c.I("push");
			u.pub = _c.I("public");
			u.lastLogin = _c.now;
			foreach (string pf in Platforms(_c))
			{
				if (platformUsers.TryGetValue(pf, out int old) && old != u.uid) users[old].platforms.Remove(pf);
				platformUsers[pf] = u.uid;
				if (!u.platforms.Contains(pf)) u.platforms.Add(pf);
			}
			// a new account the status setting restricts is refused like an existing one; the next CHECK shows it
			_c.r["uid"] = u.uid.ToString();
			if (u.status != "N") { Fail(_c); return; }
			foreach (var t in tokens.Where(e => e.Value == u.uid).ToList()) tokens.Remove(t.Key);
			string token = Guid.NewGuid().ToString("N");
			tokens[token] = u.uid;
			_c.user = u;

			_c.r["lastChapter"] = GameData.lastChapter;
			_c.r["spc"] = GameData.spc;
			_c.r["tk"] = token + "|" + rnd.Next(1, 1000000);
			_c.r["ppt"] = prices;
			_c.r["spin"] = spin.Select(e => (object)R(e)).ToList();
			_c.r["products"] = cubeProducts.Where(e => e.mt == 4).Select(e => e.sid).Concat(eventProducts.Where(e => e.mt == 4).Select(e => e.sid)).ToList();
			Friends(_c);
		}

		static void Unregister(Ctx _c)
		{
			_c.user.status = "U";
			_c.user.delAt = _c.now + 7 * 86400;
			foreach (var t in tokens.Where(e => e.Value == _c.user.uid).ToList()) tokens.Remove(t.Key);
			_c.user = null;
		}

		// USER_UNREG_CANCEL / USER_SLEEP_CANCEL: the account is normal again
		static void CancelStatus(Ctx _c)
		{
			User u = Find(_c.I("aid"));
			if (u == null || u.status == "B" || u.status == "P" || u.status == "E") { Fail(_c); return; }
			u.status = "N";
		}

		static void Nick(Ctx _c)
		{
			string nick = System.Net.WebUtility.UrlDecode(_c.F("nick")).Trim();
			bool ok = nick.Length > 0 && nick.Length <= 12 && !new[] { "admin", "cubie", "gm" }.Any(w => nick.ToLowerInvariant().Contains(w));
			if (ok) _c.user.name = nick;
			_c.r["nc"] = ok ? 1 : 0;
		}

		static void Equip(Ctx _c)
		{
			int car = _c.I("nc"), pet = _c.I("np");
			if (car > 0) { if (_c.user.cars.Contains(car)) _c.user.car = car; else Fail(_c); }
			if (pet > 0) { if (_c.user.pets.Contains(pet)) _c.user.pet = pet; else Fail(_c); }
		}

		// coupons: code → reward, each once per player; the reward comes by mail
		static void Coupon(Ctx _c)
		{
			string code = _c.F("coupon").ToUpperInvariant();
			if (code != "GIFTCODESTANDIN1") { _c.r["result"] = 301; return; }
			if (!_c.user.coupons.Add(code)) { _c.r["result"] = 302; return; }
			AddMail(_c.user, 5, "Team", "Coupon", new[] { 2, 0, 20 }, _c.now);
			_c.r["result"] = 0;
		}

		static void OpenAll(Ctx _c)
		{
			foreach (var s in GameData.stages.Values)
				if (!_c.user.stages.ContainsKey(s.id)) _c.user.stages[s.id] = new[] { 1, 0, 0 };
			_c.user.finalCleared = GameData.stages.Count;
		}
		#endregion

		#region Lobby
		static void LobbyChapter(Ctx _c)
		{
			User u = _c.user;
			ResetCrazyIfFailed(u);
			int chapter = Math.Clamp(_c.I("chapter", u.openedChapter), 1, u.openedChapter);
			SelectCrazy(u, _c.I("crazy", u.crazyId));
			_c.r["adv"] = J("openedChapter", u.openedChapter, "lastChapter", GameData.lastChapter, "spc", GameData.spc,
				"stage", u.stages.OrderBy(e => e.Key).Select(e => (object)(e.Key + ":" + e.Value[0] + ":" + e.Value[1])).ToList(),
				"map", GameData.MapRef("map", GameData.chapters[chapter].map));
			_c.r["cra"] = CrazyJson(u);
			string league = CheckWeek(u, _c.now);
			_c.r["rac"] = RacJson(u, _c.now);

			// the first lobby entry of the day stamps the attendance board
			bool first = u.visitDay != _c.now / 86400;
			_c.r["visit"] = J("first", first ? 1 : 0);
			if (first)
			{
				u.visitDay = _c.now / 86400;
				if (u.attendStep < attend.Length)
				{
					Grant(u, attend[u.attendStep++]);
					_c.r["evdata"] = new List<object> { EventJson(u, true) };
				}
			}
			_c.r["hasEvent"] = u.attendStep < attend.Length || first ? 1 : 0;
			// a new league; last week's result only with a reward ("score|rank|0" is none)
			if (league != null) _c.r["rewardLeague"] = league.EndsWith("|0") ? J("new", 1) : J("new", 1, "reward", league);

			// promotion rewards: an app clicked and then reported installed ("apps") is rewarded once
			var cpr = new List<object>();
			foreach (string app in _c.F("apps").Split('|', StringSplitOptions.RemoveEmptyEntries))
				if (app == PROMO_APP && u.promoClicked.Contains(app) && u.promoRewarded.Add(app))
				{
					var reward = Grant(u, new[] { 2, 0, 5 });
					reward["appId"] = app;
					cpr.Add(reward);
				}
			if (cpr.Count > 0) _c.r["cpr"] = cpr;
			Friends(_c);
			_c.r["invited"] = u.invited.Select(e => (object)J("pid", e)).ToList();
		}

		static void LobbyCrazy(Ctx _c)
		{
			ResetCrazyIfFailed(_c.user);
			SelectCrazy(_c.user, _c.I("crazy", _c.user.crazyId));
			_c.r["cra"] = CrazyJson(_c.user);
		}

		static void PotGet(Ctx _c)
		{
			foreach (var pot in _c.user.Pots(_c.now)) Grant(_c.user, new[] { pot.Key, 0, pot.Value });
			_c.user.potAt = _c.now;
		}

		// the attendance board: 7 stamps, one a day
		static readonly int[][] attend = { new[] { 1, 0, 300 }, new[] { 21, 0, 1 }, new[] { 1, 0, 500 }, new[] { 2, 0, 3 }, new[] { 22, 0, 1 }, new[] { 1, 0, 1000 }, new[] { 63, 0, 1 } };

		static Dictionary<string, object> EventJson(User _u, bool _stamped)
		{
			var items = new List<object>();
			for (int i = 0; i < attend.Length; i++)
			{
				var item = R(attend[i]);
				item["order"] = i + 1;
				item["get"] = i < _u.attendStep ? 1 : 0;
				item["new"] = _stamped && i == _u.attendStep - 1 ? 1 : 0;
				items.Add(item);
			}
			return J("type", 1, "step", _u.attendStep, "score", _u.attendStep, "remain", Math.Max(0, _u.created / 86400 * 86400 + attend.Length * 86400 - Now()), "items", items);
		}

		static void AddMail(User _u, int _type, string _sender, string _msg, int[] _reward, long _now)
		{
			_u.mails.Add(new Mail { id = nextId++, type = _type, sender = _sender, msg = _msg, reward = _reward, expire = _now + 14 * 86400 });
		}

		static void MailList(Ctx _c)
		{
			_c.user.mails.RemoveAll(e => e.expire <= _c.now);
			_c.r["items"] = _c.user.mails.Select(e => {
				var d = J("id", e.id, "type", e.type, "sender", e.sender, "msg", e.msg, "remain", e.expire - _c.now);
				if (e.reward != null) d["reward"] = R(e.reward);
				return (object)d;
			}).ToList();
		}

		// reading a mail takes its reward and removes it
		static void MailRead(Ctx _c)
		{
			Mail mail = _c.user.mails.Find(e => e.id == _c.I("id"));
			if (mail == null) { Fail(_c); return; }
			if (mail.reward != null) Grant(_c.user, mail.reward);
			_c.user.mails.Remove(mail);
		}

		/// <summary>
		/// Game friends among the platform ids the client sends ("friend"): they show in friends, rankings and 1:1 races.
		/// </summary>
		static void Friends(Ctx _c)
		{
			var list = new List<object>();
			foreach (string pid in _c.F("friend").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				var uid = platformUsers.Where(e => e.Key.EndsWith(":" + pid) && !e.Key.StartsWith("5:")).Select(e => e.Value).FirstOrDefault();
				if (uid == 0 || uid == _c.user.uid) continue;
				User f = users[uid];
				_c.user.friends.Add(uid);
				long wait = _c.user.keySentAt.TryGetValue(uid, out long at) ? Math.Max(0, at + 3600 - _c.now) : 0;
				var d = f.Public();
				d["pid"] = pid;
				d["batterySendable"] = wait == 0 ? 1 : 0;
				d["batterySendRemain"] = wait;
				d["enabledNotification"] = f.push;
				d["pushStatus"] = f.push;
				d["smsStatus"] = f.sms;
				d["invited"] = _c.user.invited.Contains(pid) ? 1 : 0;
				list.Add(d);
			}
			if (list.Count > 0 || _c.form != null && _c.form.ContainsKey("friend")) _c.r["friends"] = list;
		}
		#endregion
	}
}
