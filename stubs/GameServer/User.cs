// Stands in for the server's player records: one user's state in memory and the "account" block replies carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// A counter that grows by one every interval up to its max ("regen" {cnt, rem}): keys, spins, ad tickets.
	/// </summary>
	class Regen
	{
		public int cnt, max, interval;
		public long next;

		public Regen(int _max, int _interval) { max = cnt = _max; interval = _interval; }

		public void Tick(long _now)
		{
			if (cnt >= max) { next = 0; return; }
			if (next == 0) next = _now + interval;
			while (cnt < max && _now >= next) { cnt++; next += interval; }
			if (cnt >= max) next = 0;
		}

		public int Rem(long _now) { return next == 0 ? 0 : (int)Math.Max(0, next - _now); }
	}

	/// <summary>
	/// A race result kept with its ghost: replayed from the records, raced by others.
	/// </summary>
	class Record
	{
		public int id, map, rank, league, carMid, petMid;
		public float time;
		public string filename;
		public List<string> ghost = new List<string>();
		public List<Dictionary<string, object>> rivals = new List<Dictionary<string, object>>();
	}

	class Mail
	{
		public int id, type;
		public string sender, msg;
		public int[] reward;
		public long expire;
	}

	/// <summary>
	/// A race message: a friend's challenge waiting for a revenge.
	/// </summary>
	class RaceMsg
	{
		public int id, from, turn, recordId;
		public string body;
	}

	class User
	{
		public int uid;
		public string name, status = "N";
		public long created, lastLogin, delAt, banUntil, pingAt;
		public int sms, push, pub;
		// the types of the speed hacks the client reported (ABUSING_LOG)
		public List<int> abusingLogs = new List<int>();
		// linked platforms as "pt:pid" (5 guest, 7 Google Play, 4 Facebook)
		public List<string> platforms = new List<string>();

		public int coin = 3000, cube = 30, bube;
		public int car, pet;
		public List<int> cars = new List<int>(), pets = new List<int>();
		public Dictionary<int, int> items = new Dictionary<int, int>();
		public long potAt;
		// regen counters by reward type: keys 4..6, spins 11/12, cube ad ticket 15; free time 7..10 as end times; the event shop's
		// box tickets 13/14 come from its daily box and its ad box (shopToday, adBoxAt)
		public Dictionary<int, Regen> regen = new Dictionary<int, Regen>();
		public Dictionary<int, long> freeUntil = new Dictionary<int, long>();

		// stage id → star, mission clear, best score
		public Dictionary<int, int[]> stages = new Dictionary<int, int[]>();
		public int finalCleared;

		public int crazyId = 1, crazyStep;
		public bool crazyFailed;
		public HashSet<int> crazyCleared = new HashSet<int>();

		public int racScore, week;
		public List<Record> records = new List<Record>();
		public List<RaceMsg> raceMsgs = new List<RaceMsg>();

		public List<Mail> mails = new List<Mail>();
		public Dictionary<int, int> questScore = new Dictionary<int, int>();
		public HashSet<int> questClosed = new HashSet<int>();
		public long questDay;
		public HashSet<int> collectionsGot = new HashSet<int>();
		public int attendStep;
		public long visitDay;
		public HashSet<string> shopToday = new HashSet<string>();
		public long shopDay, adBoxAt;
		public int boxes;
		public HashSet<string> promoClicked = new HashSet<string>(), promoRewarded = new HashSet<string>();
		public HashSet<string> invited = new HashSet<string>();
		public HashSet<int> friends = new HashSet<int>();
		public Dictionary<int, long> keySentAt = new Dictionary<int, long>();
		public HashSet<string> coupons = new HashSet<string>();
		// store payloads given out and not yet used; store orders granted
		public HashSet<string> payloads = new HashSet<string>(), orders = new HashSet<string>();

		// the game in progress (the *_INIT reply's tx) and what its result screens may grant
		public string tx;
		public int playMode, playStage, playLeague, playType, playRtid, retryStage;
		public List<Dictionary<string, object>> playRivals;
		public int[] lucky, adReward;
		public bool adSpin;

		public User(int _uid, long _now)
		{
			uid = _uid;
			created = lastLogin = _now;
			potAt = _now - 6 * 3600;
			week = Api.Week(_now);
			regen[4] = new Regen(5, 600);
			regen[5] = new Regen(5, 900);
			regen[6] = new Regen(5, 900);
			regen[11] = new Regen(1, 86400);
			regen[12] = new Regen(3, 14400);
			regen[15] = new Regen(1, 14400);
		}

		public int totalStar { get { return stages.Values.Sum(e => e[0]); } }
		public int openedChapter { get { return Math.Min(GameData.lastChapter, Math.Min(finalCleared, GameData.stages.Count - 1) / GameData.spc + 1); } }
		public string mainPid { get { return platforms.Count == 0 ? string.Empty : platforms[platforms.Count - 1].Split(':')[1]; } }
		public int carMid { get { return GameData.cars.TryGetValue(car, out var c) ? c.mid : 0; } }
		public int petMid { get { return GameData.pets.TryGetValue(pet, out var c) ? c.mid : 0; } }
		public int Item(int _type) { return items.TryGetValue(_type, out int n) ? n : 0; }

		/// <summary>
		/// Coins and a key wait in the home pots: 10 coins an hour per owned car (up to 500), a key after 12 hours.
		/// </summary>
		public Dictionary<int, int> Pots(long _now)
		{
			long hours = (_now - potAt) / 3600;
			var pots = new Dictionary<int, int>();
			int coins = (int)Math.Min(500, hours * 10 * cars.Count);
			if (coins > 0) pots[1] = coins;
			if (hours >= 12) pots[4] = 1;
			return pots;
		}

		public void Tick(long _now)
		{
			foreach (Regen r in regen.Values) r.Tick(_now);
			long day = _now / 86400;
			if (questDay != day)
			{
				questDay = day;
				foreach (int id in GameData.quests.Where(e => e.Value.type > 100).Select(e => e.Key).ToList())
				{
					questScore.Remove(id);
					questClosed.Remove(id);
				}
			}
			if (shopDay != day) { shopDay = day; shopToday.Clear(); }
		}

		/// <summary>
		/// The "account" block: profile, money, cards, items, pots and the regen counters.
		/// </summary>
		public Dictionary<string, object> Account(long _now)
		{
			Tick(_now);
			var counters = new Dictionary<string, object>();
			foreach (var r in regen) counters[r.Key.ToString()] = Api.J("cnt", r.Value.cnt, "rem", r.Value.Rem(_now));
			for (int t = 7; t <= 10; t++) counters[t.ToString()] = Api.J("cnt", 0, "rem", freeUntil.TryGetValue(t, out long end) ? Math.Max(0, end - _now) : 0);
			// the daily box until taken today, then at the shop's reset; the ad box four hours after the last one taken
			bool boxTaken = shopToday.Contains("ev_box");
			counters["13"] = Api.J("cnt", boxTaken ? 0 : 1, "rem", boxTaken ? (_now / 86400 + 1) * 86400 - _now : 0);
			counters["14"] = Api.J("cnt", adBoxAt + 14400 > _now ? 0 : 1, "rem", Math.Max(0, adBoxAt + 14400 - _now));
			return Api.J("uid", uid.ToString(), "pid", mainPid, "name", name, "faceRemoteUrl", Server.BaseUrl + "img/face" + uid + ".png",
				"smsStatus", sms, "pushStatus", push, "publicStatus", pub,
				"finalClearedStageId", finalCleared, "lastUnlockStageID", Math.Min(finalCleared + 1, GameData.stages.Count), "totalStar", totalStar,
				"racScore", racScore, "racRank", Api.RaceRank(this),
				"car", car, "pet", pet, "cars", cars, "pets", pets,
				"items", items.ToDictionary(e => e.Key.ToString(), e => (object)e.Value),
				"pots", Pots(_now).ToDictionary(e => e.Key.ToString(), e => (object)e.Value),
				"coin", coin, "cube", cube, "bube", bube, "regen", counters);
		}

		/// <summary>
		/// A player as others see him (rankings, friends, ghosts).
		/// </summary>
		public Dictionary<string, object> Public()
		{
			return Api.J("uid", uid.ToString(), "pid", mainPid, "name", name, "faceRemoteUrl", Server.BaseUrl + "img/face" + uid + ".png",
				"carMid", carMid, "petMid", petMid, "carCount", cars.Count, "petCount", pets.Count,
				"finalClearedStageId", finalCleared, "totalStar", totalStar, "racScore", racScore, "racRank", Api.RaceRank(this));
		}
	}
}
