// Stands in for the game server's play calls: adventure stages, crazy routes and ghost races, from ready to result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	static partial class Api
	{
		#region Shared
		// the "watch an ad" bonus of a ready popup: a booster
		static void Lucky(Ctx _c)
		{
			_c.user.lucky = new[] { 21 + rnd.Next(3), 0, 1 };
			_c.r["lucky"] = new List<object> { R(_c.user.lucky) };
		}

		// a free time of the mode (1 normal, 2 crazy, 3 race) or of all
		static bool Free(User _u, int _type, long _now)
		{
			return _u.freeUntil.TryGetValue(10, out long all) && all > _now || _u.freeUntil.TryGetValue(6 + _type, out long one) && one > _now;
		}

		static bool HasKey(User _u, int _type, long _now) { return Free(_u, _type, _now) || _u.regen[3 + _type].cnt > 0; }

		/// <summary>
		/// Takes a key of the mode, unless a free time runs; then the boosters. Nothing is taken when either fails.
		/// </summary>
		static bool Start(Ctx _c, int _type)
		{
			if (!HasKey(_c.user, _type, _c.now) || !UseBoosters(_c)) return false;
			if (!Free(_c.user, _type, _c.now))
			{
				_c.user.regen[3 + _type].cnt--;
				_c.user.regen[3 + _type].Tick(_c.now);
			}
			return true;
		}

		/// <summary>
		/// The boosters of "boost" ('1' per slot 1..3): an owned one is used, another is bought at its price. All or nothing.
		/// </summary>
		static bool UseBoosters(Ctx _c)
		{
			User u = _c.user;
			int coin = u.coin, cube = u.cube, bube = u.bube;
			var items = new Dictionary<int, int>(u.items);
			string boost = _c.F("boost");
			for (int i = 0; i < 3 && i < boost.Length; i++)
			{
				if (boost[i] != '1') continue;
				if (u.Item(21 + i) > 0) { u.items[21 + i]--; continue; }
				var price = Price("booster" + (i + 1));
				if (!Pay(u, price.mt, price.price))
				{
					u.coin = coin; u.cube = cube; u.bube = bube; u.items = items;
					return false;
				}
			}
			return true;
		}

		static void StartPlay(Ctx _c, int _mode, int _stage)
		{
			_c.user.tx = Guid.NewGuid().ToString("N");
			_c.user.playMode = _mode;
			_c.user.playStage = _stage;
			_c.r["tx"] = _c.user.tx;
			_c.r["boost"] = _c.F("boost").Length == 3 ? _c.F("boost") : "000";
		}

		// a result belongs to the game its INIT started ("tx"), once
		static bool EndPlay(Ctx _c, params int[] _modes)
		{
			User u = _c.user;
			if (u.tx == null || _c.F("tx") != u.tx || !_modes.Contains(u.playMode)) { Fail(_c); return false; }
			u.tx = null;
			return true;
		}

		/// <summary>
		/// Coins picked up in the game, and quest progress from the result ("lc": turns, perfect, good, bad, obstacles, revives, combo).
		/// </summary>
		static Dictionary<string, object> PlayResult(Ctx _c)
		{
			User u = _c.user;
			int coin = Math.Clamp(_c.I("coin"), 0, 10000);
			int[] lc = _c.F("lc").Split(',').Select(e => int.TryParse(e, out int n) ? n : 0).ToArray();
			int Lc(int i) => i < lc.Length ? lc[i] : 0;
			var progress = new Dictionary<int, (int value, bool max)> {
				{ 16, (coin, false) }, { 24, (Lc(1), false) }, { 25, (Lc(2), false) }, { 26, (Lc(3), false) }, { 29, (Lc(4), false) },
				{ 27, (Lc(6), true) }, { 28, (_c.I("score"), true) } };
			var done = new List<string>();
			foreach (var q in GameData.quests)
			{
				if (!progress.TryGetValue(q.Value.type % 100, out var p) || QuestStatus(u, q.Key) != 0) continue;
				int score = u.questScore.TryGetValue(q.Key, out int s) ? s : 0;
				u.questScore[q.Key] = p.max ? Math.Max(score, p.value) : score + p.value;
				if (QuestStatus(u, q.Key) == 1) done.Add(q.Key.ToString());
			}
			if (done.Count > 0) _c.r["nqc"] = string.Join(",", done);
			_c.r["coin"] = coin;
			return Grant(u, new[] { 1, 0, coin });
		}

		// the reward of the result screen's ad (WATCH_AD scenes 3, 8, 9, 10)
		static void AdReward(Ctx _c, int[] _reward)
		{
			_c.user.adReward = _reward;
			_c.r["rewardAd"] = new List<object> { R(_reward) };
		}
		#endregion

		#region Adventure
		static Dictionary<string, object> StageJson(User _u, GameData.Stage _s)
		{
			_u.stages.TryGetValue(_s.id, out int[] rec);
			int[] m = _s.mission;
			return J("id", _s.id, "heart", 3, "first", rec == null ? 1 : 0, "score", rec?[2] ?? 0, "star", rec?[0] ?? 0, "starMission", _s.stars, "mode", _s.mode,
				"mission", J("type", m[0], "limit", m[1], "clear", rec != null && rec[1] == 1 ? 1 : 0, "rt", m[2], "rp", m[3], "ra", m[4]),
				"reward", new List<object> { R(_s.reward) });
		}

		// the stage's best scores: everyone who played it, and the player
		static void StageRank(Ctx _c, int _stage)
		{
			var list = users.Values.Where(e => e.stages.ContainsKey(_stage)).OrderByDescending(e => e.stages[_stage][2]).ToList();
			_c.r["rankAll"] = list.Take(10).Select((e, i) => (object)J("uid", e.uid.ToString(), "name", e.name, "rank", i + 1, "score", e.stages[_stage][2])).ToList();
			int me = list.IndexOf(_c.user);
			_c.r["rankMe"] = me < 0 ? J("score", 0) : J("rank", me + 1, "score", _c.user.stages[_stage][2]);
		}

		static GameData.Stage OpenStage(Ctx _c)
		{
			if (GameData.stages.TryGetValue(_c.I("stage"), out var s) && s.id <= _c.user.finalCleared + 1) return s;
			Fail(_c);
			return null;
		}

		static void StageReady(Ctx _c)
		{
			var s = OpenStage(_c);
			if (s == null) return;
			Lucky(_c);
			_c.r["stage"] = StageJson(_c.user, s);
			StageRank(_c, s.id);
		}

		static void StageInit(Ctx _c)
		{
			User u = _c.user;
			var s = OpenStage(_c);
			if (s == null) return;
			bool retry = _c.I("retry") == 1;
			// a retry is the free one a fail offered; otherwise a key goes
			if (retry ? u.retryStage != s.id || !UseBoosters(_c) : !Start(_c, 1)) { Fail(_c); return; }
			u.retryStage = retry ? -s.id : 0;
			var stage = StageJson(u, s);
			stage["map"] = GameData.MapRef("stage", s.map);
			_c.r["stage"] = stage;
			StartPlay(_c, s.mode, s.id);
		}

		// the tutorial's run: stage 1 on the tutorial track
		static void TutorialInit(Ctx _c)
		{
			var s = GameData.stages[1];
			var stage = _c.user == null ? J("id", 1, "heart", 3, "mission", J("type", 0, "limit", 0, "clear", 0, "rt", 1, "rp", 0, "ra", 0)) : StageJson(_c.user, s);
			stage["map"] = GameData.MapRef("stage", 100);
			stage["mode"] = 0;
			_c.r["stage"] = stage;
			_c.r["boost"] = "000";
			if (_c.user != null) StartPlay(_c, 0, 1);
			else _c.r["tx"] = string.Empty;
		}

		static bool MissionClear(Ctx _c, int[] _m)
		{
			if (new[] { "1", "Y", "y" }.Contains(_c.F("mission"))) return true;
			string[] lc = _c.F("lc").Split(',');
			switch (_m[0])
			{
				case 2: return _c.I("coin") >= _m[1];
				case 1: return _c.Float("time") >= _m[1];
				case -1: return _c.Float("time") > 0 && _c.Float("time") <= _m[1];
				case 3: return _c.I("heart") >= _m[1];
				case 5: return lc.Length > 6 && int.TryParse(lc[6], out int combo) && combo >= _m[1];
				default: return false;
			}
		}

		/// <summary>
		/// GAME_STAGE_CLEAR (tx, score, coin, time, star, mission, lc): stars and mission kept at their best, a first clear
		/// opens the next stage with its reward (the chapter's reward after its last stage), crazy chapters open by stars.
		/// </summary>
		static void StageClear(Ctx _c)
		{
			User u = _c.user;
			if (!EndPlay(_c, 0, 11, 12)) return;
			var s = GameData.stages[u.playStage];
			int score = Math.Max(0, _c.I("score"));
			int star = _c.form.ContainsKey("star") ? Math.Clamp(_c.I("star"), 0, 3) : s.stars.Count(e => score >= e);
			// crazy chapters open by stars once the Crazy area is (stage 25 cleared), so its opening stage opens the first ones
			int crazyBefore = u.finalCleared < 25 ? 0 : GameData.crazies.Values.Count(e => e.up <= u.totalStar);
			bool first = !u.stages.TryGetValue(s.id, out int[] rec);
			if (first) u.stages[s.id] = rec = new int[3];
			bool missionFirst = rec[1] == 0 && MissionClear(_c, s.mission);
			rec[0] = Math.Max(rec[0], star);
			rec[2] = Math.Max(rec[2], score);
			if (missionFirst) rec[1] = 1;

			var game = new List<object> { PlayResult(_c) };
			var lobby = new List<object>();
			if (first)
			{
				u.finalCleared = Math.Max(u.finalCleared, s.id);
				var reward = Grant(u, s.reward);
				if (s.no == GameData.spc) { game.Add(reward); lobby.Add(Grant(u, GameData.chapters[s.chapter].reward)); }
				else lobby.Add(reward);
			}
			_c.r["rewardGame"] = game;
			_c.r["rewardLobby"] = lobby;
			_c.r["rewardMission"] = missionFirst ? new List<object> { Grant(u, s.mission.Skip(2).ToArray()) } : new List<object>();
			var opened = GameData.crazies.Values.OrderBy(e => e.id).Where(e => u.finalCleared >= 25 && e.up <= u.totalStar).ToList();
			_c.r["crazy"] = opened.Count > crazyBefore ? opened.Last().id : 0;
			_c.r["stage"] = StageJson(u, s);
			StageRank(_c, s.id);
			AdReward(_c, new[] { 1, 0, 100 });
		}

		/// <summary>
		/// GAME_STAGE_FAIL (tx, score, coin, lc): the coins stay; a stage not cleared yet offers one free retry ("retry").
		/// </summary>
		static void StageFail(Ctx _c)
		{
			User u = _c.user;
			if (!EndPlay(_c, 0, 11, 12)) return;
			bool offer = u.retryStage != -u.playStage && !u.stages.ContainsKey(u.playStage);
			u.retryStage = offer ? u.playStage : 0;
			_c.r["retry"] = offer ? 1 : 0;
			_c.r["rewardGame"] = new List<object> { PlayResult(_c) };
			AdReward(_c, new[] { 1, 0, 50 });
		}

		static void BuyRevive(Ctx _c)
		{
			User u = _c.user;
			var price = Price("retryRevive");
			if (u.tx == null || _c.I("stage") != u.playStage) Fail(_c);
			else if (u.Item(24) > 0) u.items[24]--;
			else if (!Pay(u, price.mt, price.price)) Fail(_c);
		}
		#endregion

		#region Crazy
		static Dictionary<string, object> CrazyJson(User _u)
		{
			var ch = GameData.crazies[_u.crazyId];
			return J("id", ch.id, "stageLimit", ch.stages, "stageToClear", _u.crazyStep, "reward", R(ch.reward), "map", GameData.MapRef("map", ch.map),
				"stage", J("id", _u.crazyStep + 1, "heart", 3, "map", GameData.MapRef("stage", ch.track)),
				"list", GameData.crazies.Values.Where(e => e.up <= _u.totalStar).OrderBy(e => e.id).Select(e => (object)(e.id + ":" + (_u.crazyCleared.Contains(e.id) ? 1 : 0))).ToList());
		}

		// another crazy chapter (if its stars are reached) starts its route anew
		static void SelectCrazy(User _u, int _id)
		{
			if (_id == _u.crazyId || !GameData.crazies.TryGetValue(_id, out var ch) || ch.up > _u.totalStar) return;
			_u.crazyId = _id;
			_u.crazyStep = 0;
			_u.crazyFailed = false;
		}

		// a fail not continued loses the route
		static void ResetCrazyIfFailed(User _u)
		{
			if (!_u.crazyFailed) return;
			_u.crazyFailed = false;
			_u.crazyStep = 0;
		}

		static void CrazyReady(Ctx _c)
		{
			ResetCrazyIfFailed(_c.user);
			SelectCrazy(_c.user, _c.I("crazy", _c.user.crazyId));
			Lucky(_c);
			_c.r["stage"] = CrazyJson(_c.user);
		}

		static void CrazyInit(Ctx _c)
		{
			User u = _c.user;
			ResetCrazyIfFailed(u);
			SelectCrazy(u, _c.I("crazy", u.crazyId));
			if (u.finalCleared < 25 || !Start(_c, 2)) { Fail(_c); return; }
			_c.r["stage"] = CrazyJson(u);
			StartPlay(_c, 21, u.crazyStep + 1);
		}

		/// <summary>
		/// GAME_CRAZY_CLEAR (tx, coin, lc): the route moves on; its last stage gives the chapter's reward and starts it over.
		/// </summary>
		static void CrazyClear(Ctx _c)
		{
			User u = _c.user;
			if (!EndPlay(_c, 21)) return;
			var game = new List<object> { PlayResult(_c) };
			var ch = GameData.crazies[u.crazyId];
			if (++u.crazyStep >= ch.stages)
			{
				game.Add(Grant(u, ch.reward));
				u.crazyCleared.Add(ch.id);
				u.crazyStep = 0;
			}
			_c.r["rewardGame"] = game;
		}

		static void CrazyFail(Ctx _c)
		{
			User u = _c.user;
			if (!EndPlay(_c, 21)) return;
			_c.r["rewardGame"] = new List<object> { PlayResult(_c) };
			u.crazyFailed = u.crazyStep > 0;
			_c.r["stage"] = CrazyJson(u);
		}

		// continue the route where it failed
		static void BuyRetryCrazy(Ctx _c)
		{
			User u = _c.user;
			var price = Price("retryCrazy");
			if (!u.crazyFailed) Fail(_c);
			else if (u.Item(25) > 0) u.items[25]--;
			else if (!Pay(u, price.mt, price.price)) { Fail(_c); return; }
			u.crazyFailed = false;
		}
		#endregion

		#region Race
		public static int RaceRank(User _u)
		{
			return 1 + users.Values.Count(e => e.racScore > _u.racScore);
		}

		static Dictionary<string, object> Pvp(User _u)
		{
			var d = _u.Public();
			d["rank"] = RaceRank(_u);
			d["leagueId"] = League(_u);
			return d;
		}

		// the best league the player's stages open: bronze 15, silver 20, gold 30
		static int League(User _u) { return _u.finalCleared >= 30 ? 3 : _u.finalCleared >= 20 ? 2 : 1; }

		static Dictionary<string, object> RacJson(User _u, long _now, Dictionary<string, object> _stage = null)
		{
			var d = J("score", _u.racScore, "week", _u.week, "rank", RaceRank(_u), "reset", WeekEnd(_now),
				"ranks", users.Values.OrderByDescending(e => e.racScore).Take(5).Select(e => (object)Pvp(e)).ToList());
			if (_stage != null) d["stage"] = _stage;
			return d;
		}

		/// <summary>
		/// A new week: last week's score and rank give the league reward, the score starts again. "prevScore|prevRank|rewardId", or null.
		/// </summary>
		static string CheckWeek(User _u, long _now)
		{
			if (_u.week == Week(_now)) return null;
			int score = _u.racScore, rank = RaceRank(_u);
			var reward = score > 0 ? GameData.raceRewards.FirstOrDefault(e => rank <= e.rank) : default;
			if (reward.reward != null) Grant(_u, reward.reward);
			_u.racScore = 0;
			_u.week = Week(_now);
			return score + "|" + rank + "|" + reward.id;
		}

		static Dictionary<string, object> Ghost(User _owner, Record _rec)
		{
			return J("uid", _owner.uid.ToString(), "name", _owner.name, "carMid", _rec?.carMid ?? _owner.carMid, "petMid", _rec?.petMid ?? _owner.petMid,
				"finished", _rec == null || _rec.ghost.Count > 0 ? 1 : 0, "time", _rec?.time ?? 20f + rnd.Next(1000) / 100f, "filename", _rec?.filename ?? string.Empty, "ghostData", _rec?.ghost ?? new List<string>());
		}

		static Dictionary<string, object> RaceStage(int _type, int _league, int _map, List<Dictionary<string, object>> _ghosts, string _rtid = null, int _turn = 0)
		{
			var d = J("league", _league, "id", _map, "heart", 3, "type", _type, "turn", _turn, "ghostMax", _ghosts.Count,
				"gfiles", string.Join(",", _ghosts.Select(e => e["filename"])), "ghosts", _ghosts, "map", GameData.MapRef("stage", _map));
			if (_rtid != null) d["rtid"] = _rtid;
			return d;
		}

		static void Race5Init(Ctx _c)
		{
			User u = _c.user;
			int league = Math.Clamp(_c.I("league", 1), 1, 3);
			if (u.finalCleared < 15 || league > League(u) || !Start(_c, 3)) { Fail(_c); return; }
			int map = GameData.leagues[league].map;
			// four rivals: others' recorded ghosts on this track, then the server's players
			var rivals = users.Values.Where(e => e != u).Select(e => (user: e, rec: e.records.FirstOrDefault(r => r.map == map && r.ghost.Count > 0)))
				.Where(e => e.rec != null).OrderBy(e => rnd.Next()).Take(4).Select(e => Ghost(e.user, e.rec)).ToList();
			rivals.AddRange(users.Values.Where(e => e.uid >= 900001).OrderBy(e => rnd.Next()).Take(4 - rivals.Count).Select(e => Ghost(e, null)));
			u.playRivals = rivals;
			u.playLeague = league;
			u.playType = 1;
			_c.r["rac"] = RacJson(u, _c.now, RaceStage(1, league, map, rivals));
			StartPlay(_c, 31, map);
		}

		static void Race2Ready(Ctx _c)
		{
			User u = _c.user;
			Lucky(_c);
			_c.r["remain"] = WeekEnd(_c.now) - _c.now;
			var friends = u.friends.Select(Find).Where(e => e != null).ToList();
			_c.r["users"] = friends.Select(e => (object)Pvp(e)).ToList();
			var msgs = u.raceMsgs.Select(m => {
				var d = Pvp(users[m.from]);
				d["msgId"] = m.id.ToString();
				d["msgBody"] = m.body;
				d["turn"] = m.turn;
				d["ghost"] = 1;
				return (object)d;
			}).ToList();
			foreach (User f in friends.Where(f => u.raceMsgs.All(m => m.from != f.uid)))
			{
				var d = f.Public();
				d["ghost"] = f.records.Any(r => r.ghost.Count > 0) ? 1 : 0;
				msgs.Add(d);
			}
			_c.r["msgs"] = msgs;
		}

		/// <summary>
		/// GAME_RACE2_INIT: raceType 1 races a record's rivals again (rtid = record id), 2 challenges a player's latest ghost
		/// (rtid = uid, "-uid" with a ghost), 3 answers a race message (rtid = msgId).
		/// </summary>
		static void Race2Init(Ctx _c)
		{
			User u = _c.user;
			int type = _c.I("raceType", 2), turn = 0, id = Math.Abs(int.TryParse(_c.F("rtid"), out int n) ? n : 0), league = 1;
			var ghosts = new List<Dictionary<string, object>>();
			int map = GameData.leagues[1].map;
			if (type == 1)
			{
				Record rec = u.records.Find(e => e.id == id);
				if (rec == null) { Fail(_c); return; }
				ghosts.AddRange(rec.rivals);
				(map, league) = (rec.map, rec.league);
			}
			else
			{
				RaceMsg msg = type == 3 ? u.raceMsgs.Find(e => e.id == id) : null;
				User rival = Find(type == 3 ? msg?.from ?? 0 : id);
				if (rival == null || rival == u) { Fail(_c); return; }
				Record rec = type == 3 ? rival.records.Find(e => e.id == msg.recordId) : rival.records.FirstOrDefault(e => e.ghost.Count > 0);
				ghosts.Add(Ghost(rival, rec));
				if (rec != null) map = rec.map;
				turn = msg?.turn ?? 0;
			}
			if (!UseBoosters(_c)) { Fail(_c); return; }
			u.playRivals = ghosts;
			u.playType = type;
			u.playRtid = id;
			u.playLeague = league;
			_c.r["rac"] = RacJson(u, _c.now, RaceStage(type, league, map, ghosts, _c.F("rtid"), turn));
			StartPlay(_c, 31, map);
		}

		/// <summary>
		/// GAME_RACE5_RESULT / GAME_RACE2_RESULT (tx, rank, time, coin, ghost file): league points by place, coins for a top 3,
		/// the race kept as a record with its ghost; a 1:1 race leaves the rival a message to answer.
		/// </summary>
		static void RaceResult(Ctx _c)
		{
			User u = _c.user;
			if (!EndPlay(_c, 31)) return;
			int rankO = RaceRank(u);
			_c.r["resetPeriod"] = CheckWeek(u, _c.now) != null ? 1 : 0;
			int rank = Math.Clamp(_c.I("rank", 1), 1, u.playRivals.Count + 1);
			var game = new List<object> { PlayResult(_c) };
			if (u.playType == 1 && u.playRivals.Count > 1)
			{
				u.racScore += new[] { 30, 20, 10, 5, 0, 0 }[rank - 1];
				if (rank <= 3) game.Add(Grant(u, new[] { 1, 0, GameData.leagues[u.playLeague].coin }));
			}
			else if (rank == 1) u.racScore += 10;

			var file = _c.form.Files.GetFile("ghost");
			// a record's id is the time it was raced (the client shows "recorded" as a time too), one a second per player
			var rec = new Record { id = Math.Max((int)_c.now, u.records.Count > 0 ? u.records[0].id + 1 : 0), map = u.playStage, rank = rank, league = u.playLeague, time = _c.Float("time"), carMid = u.carMid, petMid = u.petMid, rivals = u.playRivals };
			if (file != null)
			{
				rec.filename = file.FileName;
				using var reader = new StreamReader(file.OpenReadStream());
				rec.ghost = reader.ReadToEnd().Replace("\r", string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
			}
			u.records.Insert(0, rec);
			if (u.records.Count > 10) u.records.RemoveAt(10);
			if (u.playType >= 2)
			{
				RaceMsg answered = u.raceMsgs.Find(e => e.id == u.playRtid);
				User rival = Find(u.playType == 3 ? answered?.from ?? 0 : u.playRtid);
				if (answered != null) u.raceMsgs.Remove(answered);
				if (rival != null && rival.uid < 900001)
					rival.raceMsgs.Add(new RaceMsg { id = nextId++, from = u.uid, turn = (answered?.turn ?? 0) + 1, recordId = rec.id, body = u.name + ": " + rec.time.ToString("0.00") });
			}
			_c.r["rewardGame"] = game;
			_c.r["rankO"] = rankO;
			_c.r["rankN"] = RaceRank(u);
			if (rank > 3) AdReward(_c, new[] { 1, 0, 100 });
		}

		static void RaceRecords(Ctx _c)
		{
			_c.r["rac"] = RacJson(_c.user, _c.now);
			_c.r["records"] = _c.user.records.Select(e => (object)J("recorded", e.id, "map", e.map, "rank", e.rank, "laptime", (int)(e.time * 1000), "ghosts", e.rivals)).ToList();
		}

		static void RaceRankList(Ctx _c)
		{
			_c.r["rac"] = RacJson(_c.user, _c.now);
			_c.r["rankTotal"] = users.Count;
			_c.r["ranks"] = users.Values.OrderByDescending(e => e.racScore).Take(50).Select(e => (object)Pvp(e)).ToList();
		}

		static void RaceRankSocial(Ctx _c)
		{
			_c.r["rac"] = RacJson(_c.user, _c.now);
			_c.r["ranks"] = _c.user.friends.Select(Find).Append(_c.user).Where(e => e != null).OrderByDescending(e => e.racScore).Select(e => (object)Pvp(e)).ToList();
		}

		static void RaceMessages(Ctx _c)
		{
			_c.r["rac"] = RacJson(_c.user, _c.now);
			_c.r["messages"] = _c.user.raceMsgs.Select(m => {
				var d = Pvp(users[m.from]);
				d["msgId"] = m.id.ToString();
				d["msgBody"] = m.body;
				d["turn"] = m.turn;
				return (object)d;
			}).ToList();
		}

		/// <summary>
		/// GAME_RACE_REPLAY: replayType 1 replays an own record (its ghost and its rivals), 2 a race message's ghost.
		/// </summary>
		static void RaceReplay(Ctx _c)
		{
			User u = _c.user;
			int id = int.TryParse(_c.F("rtid"), out int n) ? n : 0;
			RaceMsg msg = _c.I("replayType", 1) == 2 ? u.raceMsgs.Find(e => e.id == id) : null;
			User owner = msg == null ? u : Find(msg.from);
			Record rec = owner?.records.Find(e => e.id == (msg == null ? id : msg.recordId));
			if (rec == null) { Fail(_c); return; }
			var ghosts = new List<Dictionary<string, object>> { Ghost(owner, rec) };
			if (msg == null) ghosts.AddRange(rec.rivals);
			_c.r["rac"] = RacJson(u, _c.now, RaceStage(1, rec.league, rec.map, ghosts, _c.F("rtid")));
			StartPlay(_c, 32, rec.map);
		}
		#endregion
	}
}
