// Stands in for the game server's economy calls: shops, purchases, ads, spins, collections, quests, the store and friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	static partial class Api
	{
		// mt: TYPE_MONEY of the price (4 cash: only through the store, 5 ad); sid: the store SKU
		record Prod(string id, int mt, int price, int amount, string sid, string icon, string name, int slot = 0, int[][] packages = null);

		static readonly List<Prod> cubeProducts = new List<Prod> {
			new Prod("cube_1", 4, 0, 10, "com.example.racing.cube10", "1", "@SHOP_CUBE_1"), new Prod("cube_2", 4, 0, 60, "com.example.racing.cube60", "4", "@SHOP_CUBE_2"),
			new Prod("cube_3", 4, 0, 130, "com.example.racing.cube130", "6", "@SHOP_CUBE_3"), new Prod("cube_ad", 5, 0, 1, string.Empty, "2", "@SHOP_CUBE_AD") };
		static readonly List<Prod> coinProducts = new List<Prod> {
			new Prod("coin_1", 2, 5, 500, string.Empty, "1", "@SHOP_COIN_1"), new Prod("coin_2", 2, 20, 2500, string.Empty, "2", "@SHOP_COIN_2"),
			new Prod("coin_3", 2, 50, 7000, string.Empty, "3", "@SHOP_COIN_3") };
		static readonly List<Prod> gatchaProducts = new List<Prod> {
			new Prod("gatcha_car", 2, 10, 3, string.Empty, "1", "@SHOP_GATCHA_CAR"), new Prod("gatcha_pet", 1, 1000, 3, string.Empty, "2", "@SHOP_GATCHA_PET") };
		// slot 1: random boxes (bube, or an ad every 4 hours); slot 2: packages (a car and a pet for coins; cubes and a ticket for cash; boosters for black cubes), once a day
		static readonly List<Prod> eventProducts = new List<Prod> {
			new Prod("ev_box", 3, 10, 1, string.Empty, string.Empty, "@EV_BOX", 1), new Prod("ev_box_ad", 5, 0, 1, string.Empty, string.Empty, "@EV_BOX_AD", 1),
			new Prod("ev_pack_coin", 1, 3000, 1, string.Empty, string.Empty, "@EV_PACK_1", 2, new[] { new[] { 41, 31, 1 }, new[] { 42, 3, 1 } }),
			new Prod("ev_pack_cash", 4, 0, 1, "com.example.racing.pack1", string.Empty, "@EV_PACK_2", 2, new[] { new[] { 2, 0, 50 }, new[] { 63, 0, 1 } }),
			new Prod("ev_pack_bube", 3, 30, 1, string.Empty, string.Empty, "@EV_PACK_3", 2, new[] { new[] { 22, 0, 3 }, new[] { 23, 0, 3 } }) };
		static readonly int[][] boxRewards = { new[] { 1, 0, 1000 }, new[] { 2, 0, 5 }, new[] { 23, 0, 1 }, new[] { 63, 0, 1 }, new[] { 64, 0, 1 } };
		// the lucky wheel's 8 slots and their weights
		static readonly int[][] spin = { new[] { 1, 0, 100 }, new[] { 2, 0, 1 }, new[] { 1, 0, 300 }, new[] { 21, 0, 1 }, new[] { 1, 0, 500 }, new[] { 4, 0, 1 }, new[] { 22, 0, 1 }, new[] { 2, 0, 3 } };
		static readonly int[] spinWeights = { 25, 10, 20, 10, 10, 10, 10, 5 };

		#region Shops
		static Dictionary<string, object> ProdJson(Prod _p)
		{
			return J("id", _p.id, "mt", _p.mt, "price", _p.price, "amount", _p.amount, "sid", _p.sid, "icon", _p.icon, "name", _p.name, "desc", string.Empty);
		}

		static void ShopCube(Ctx _c) { _c.r["items"] = cubeProducts.Select(e => (object)ProdJson(e)).ToList(); }
		static void ShopCoin(Ctx _c) { _c.r["items"] = coinProducts.Select(e => (object)ProdJson(e)).ToList(); }
		static void ShopGatcha(Ctx _c) { _c.r["items"] = gatchaProducts.Select(e => (object)ProdJson(e)).ToList(); }

		// every card, owned ones marked; a reward card not owned is locked
		static void ShopCards(Ctx _c, bool _car)
		{
			var owned = _car ? _c.user.cars : _c.user.pets;
			_c.r["items"] = (_car ? GameData.cars : GameData.pets).Values.Select(e => (object)J("pid", e.pid, "has", owned.Contains(e.pid) ? 1 : 0, "price", e.grade * 10,
				"locked", e.isReward && !owned.Contains(e.pid) ? 1 : 0)).ToList();
		}

		// the box of the moment: it changes with the day and with each box opened
		static int[] BoxContent(User _u) { return boxRewards[(int)((_u.shopDay + _u.boxes) % boxRewards.Length)]; }

		static void ShopEvent(Ctx _c)
		{
			User u = _c.user;
			u.Tick(_c.now);
			long adWait = Math.Max(0, u.adBoxAt + 14400 - _c.now);
			long reset = (_c.now / 86400 + 1) * 86400 - _c.now;
			_c.r["remain"] = reset;
			_c.r["items"] = eventProducts.Select(p => {
				var d = J("id", p.id, "mt", p.mt, "sid", p.sid, "slot", p.slot, "name", p.name, "price", p.price, "img", Server.BaseUrl + "img/" + p.id + ".png",
					"packages", (p.packages ?? new[] { BoxContent(u) }).Select(e => (object)R(e)).ToList(),
					"lock", p.mt == 5 ? (adWait > 0 ? 1 : 0) : u.shopToday.Contains(p.id) ? 1 : 0);
				// random boxes: seconds to the next free one (the shop's reset) and to the next ad
				if (p.slot == 1) d["remain"] = reset + "|" + adWait;
				return (object)d;
			}).ToList();
		}

		static void BuyCoin(Ctx _c)
		{
			Prod p = coinProducts.Find(e => e.id == _c.F("pcode"));
			if (p == null || !Pay(_c.user, p.mt, p.price)) { Fail(_c); return; }
			_c.user.coin += p.amount;
		}

		// the coins missing, bought with cubes at the "cube" price
		static void BuyCoinAmount(Ctx _c)
		{
			int perCube = Price("cube").price;
			int cubes = (int)Math.Ceiling(Math.Max(1, _c.I("amount")) / (double)perCube);
			if (!Pay(_c.user, 2, cubes)) { Fail(_c); return; }
			_c.user.coin += cubes * perCube;
		}

		// keys of a mode refilled to the max: normal at the key1 price, crazy and race at 5 cubes
		static void BuyBattery(Ctx _c)
		{
			int type = Math.Clamp(_c.I("bt", 1), 1, 3);
			var price = type == 1 ? Price("key1") : (mt: 2, price: 5);
			Regen key = _c.user.regen[3 + type];
			if (key.cnt >= key.max || !Pay(_c.user, price.mt, price.price)) { Fail(_c); return; }
			key.cnt = key.max;
			key.Tick(_c.now);
		}

		/// <summary>
		/// BUY_GATCHA (gt 1 car, 2 pet): a ticket or the price, three random cards; a duplicate turns into bube.
		/// </summary>
		static void BuyGatcha(Ctx _c)
		{
			User u = _c.user;
			bool car = _c.I("gt", 1) == 1;
			int ticket = car ? 63 : 64;
			Prod p = gatchaProducts[car ? 0 : 1];
			if (u.Item(ticket) > 0) u.items[ticket]--;
			else if (!Pay(u, p.mt, p.price)) { Fail(_c); return; }
			_c.r["result"] = Enumerable.Range(0, 3).Select(i => (object)Card(u, car, 0, car ? 61 : 62)).ToList();
		}

		static void BuyEvent(Ctx _c)
		{
			User u = _c.user;
			Prod p = eventProducts.Find(e => e.id == _c.F("pcode"));
			if (p == null || p.mt == 4 || p.mt == 5 || u.shopToday.Contains(p.id)) { Fail(_c); return; }
			int[][] rewards = p.packages ?? new[] { BoxContent(u) };
			if (!Pay(u, p.mt, p.price)) { Fail(_c); return; }
			foreach (int[] r in rewards) Grant(u, r);
			u.shopToday.Add(p.id);
			if (p.packages == null) u.boxes++;
		}
		#endregion

		#region Ads, spin, collections, quests
		/// <summary>
		/// WATCH_AD: the reward of a watched ad, by scene (TYPE_AD_SCENE).
		/// </summary>
		static void WatchAd(Ctx _c)
		{
			User u = _c.user;
			int scene = _c.I("scene");
			switch (scene)
			{
				case 1: Grant(u, new[] { 3 + Math.Clamp(_c.I("pcode", 1), 1, 3), 0, 1 }); break;
				case 2: if (u.tx == null) Fail(_c); break;
				case 4:
					if (u.adBoxAt + 14400 > _c.now) { Fail(_c); return; }
					u.adBoxAt = _c.now;
					Grant(u, BoxContent(u));
					u.boxes++;
					break;
				case 5: if (u.regen[12].cnt > 0) u.adSpin = true; else Fail(_c); break;
				case 6: if (u.crazyFailed) u.crazyFailed = false; else Fail(_c); break;
				case 7:
					Prod p = cubeProducts.Find(e => e.mt == 5);
					if (u.regen[15].cnt <= 0) { Fail(_c); return; }
					u.regen[15].cnt--;
					u.cube += p.amount;
					break;
				case 11:
					if (u.lucky == null) { Fail(_c); return; }
					Grant(u, u.lucky);
					u.lucky = null;
					break;
				default:
					if (u.adReward == null) { Fail(_c); return; }
					Grant(u, u.adReward);
					u.adReward = null;
					break;
			}
		}

		// a free spin a day, else one after an ad (WATCH_AD scene 5); "rid" is where the wheel stops
		static void SpinGet(Ctx _c)
		{
			User u = _c.user;
			u.Tick(_c.now);
			if (u.regen[11].cnt > 0) u.regen[11].cnt--;
			else if (u.adSpin && u.regen[12].cnt > 0) { u.regen[12].cnt--; u.adSpin = false; }
			else { Fail(_c); return; }
			int pick = rnd.Next(spinWeights.Sum()), rid = 0;
			while (pick >= spinWeights[rid]) pick -= spinWeights[rid++];
			_c.r["rid"] = rid;
			_c.r["reward"] = new List<object> { Grant(u, spin[rid]) };
		}

		// car or pet groups with enough units owned (the collection's cond) whose reward unit is not owned yet
		static List<int> CompleteGroups(User _u, bool _car)
		{
			var owned = _car ? _u.cars : _u.pets;
			var conds = _car ? GameData.carConds : GameData.petConds;
			return (_car ? GameData.cars : GameData.pets).Values.GroupBy(e => e.group)
				.Where(g => conds.ContainsKey(g.Key) && g.Count(e => owned.Contains(e.pid)) >= conds[g.Key] && g.Any(e => e.isReward && !owned.Contains(e.pid))).Select(g => g.Key).ToList();
		}

		// the reward unit of a car or pet group
		static int RewardUnit(bool _car, int _gid)
		{
			return (_car ? GameData.cars : GameData.pets).Values.First(e => e.group == _gid && e.isReward).pid;
		}

		/// <summary>
		/// COLLECTION_GET: "gid" alone takes a collection's reward (Collections rows, all slots owned);
		/// with "cpe" (1 car, 2 pet) the reward unit of a card group owned up to its cond.
		/// </summary>
		static void CollectionGet(Ctx _c)
		{
			User u = _c.user;
			int gid = _c.I("gid"), cpe = _c.I("cpe");
			if (cpe > 0)
			{
				if (!CompleteGroups(u, cpe == 1).Contains(gid)) { Fail(_c); return; }
				Card(u, cpe == 1, RewardUnit(cpe == 1, gid), cpe == 1 ? 41 : 42);
				return;
			}
			var rows = GameData.collections.Where(e => e.gid == gid).ToList();
			if (rows.Count == 0 || u.collectionsGot.Contains(gid) || !rows.All(e => e.slots.All(s => (s.ut == 1 ? u.cars : u.pets).Contains(s.id)))) { Fail(_c); return; }
			u.collectionsGot.Add(gid);
			foreach (var row in rows) Grant(u, row.reward);
		}

		// 0 open, 1 cleared (reward waiting), 2 closed
		static int QuestStatus(User _u, int _id)
		{
			if (_u.questClosed.Contains(_id)) return 2;
			return (_u.questScore.TryGetValue(_id, out int score) ? score : 0) >= GameData.quests[_id].goal ? 1 : 0;
		}

		static void QuestList(Ctx _c)
		{
			_c.user.Tick(_c.now);
			_c.r["items"] = GameData.quests.Select(q => (object)J("id", q.Key, "score", Math.Min(q.Value.goal, _c.user.questScore.TryGetValue(q.Key, out int s) ? s : 0),
				"limit", q.Value.goal, "status", QuestStatus(_c.user, q.Key))).ToList();
		}

		// the reward goes back as JSON text of a DReward
		static void QuestGet(Ctx _c)
		{
			int id = _c.I("quest");
			if (!GameData.quests.ContainsKey(id) || QuestStatus(_c.user, id) != 1) { Fail(_c); return; }
			_c.user.questClosed.Add(id);
			_c.r["reward"] = JsonSerializer.Serialize(Grant(_c.user, GameData.quests[id].reward));
		}
		#endregion

		#region Store and friends
		// the payload names the player and the product; the server keeps the ones it gave out until their purchase is granted
		static void StorePayload(Ctx _c)
		{
			Prod p = cubeProducts.Concat(eventProducts).FirstOrDefault(e => e.id == _c.F("pcode") && e.mt == 4);
			if (p == null || p.slot == 2 && _c.user.shopToday.Contains(p.id)) { Fail(_c); return; }
			string payload = _c.user.uid + ":" + p.id + ":" + Guid.NewGuid().ToString("N");
			_c.user.payloads.Add(payload);
			_c.r["payload"] = payload;
			_c.r["productId"] = p.sid;
		}

		/// <summary>
		/// STORE_VERIFY: "receipts" alternates the purchase JSON and its web-safe signature (|@|). A purchase the store
		/// signed, with a payload given to this player, is granted once; "result" lists the SKUs the client may consume
		/// (granted now or before). A receipt with a payload not given out sets "paylodFailed"; after a purchase
		/// (not pending) nothing to grant is refused.
		/// </summary>
		static void StoreVerify(Ctx _c)
		{
			User u = _c.user;
			string[] parts = _c.F("receipts").Split("|@|");
			var consume = new List<object>();
			bool payloadFailed = false;
			for (int i = 0; i + 1 < parts.Length; i += 2)
			{
				if (!StoreSigned(parts[i], parts[i + 1]) || !(ParseJson(parts[i]) is JsonElement json)) continue;
				string order = Str(json, "orderId"), sku = Str(json, "productId"), payload = Str(json, "developerPayload");
				if (u.orders.Contains(order)) { consume.Add(sku); continue; }
				string[] pl = payload.Split(':');
				Prod p = pl.Length == 3 ? cubeProducts.Concat(eventProducts).FirstOrDefault(e => e.id == pl[1] && e.sid == sku) : null;
				if (p == null || !u.payloads.Remove(payload)) { payloadFailed = true; continue; }
				u.orders.Add(order);
				if (p.packages == null) u.cube += p.amount;
				else
				{
					foreach (int[] r in p.packages) Grant(u, r);
					u.shopToday.Add(p.id);
				}
				consume.Add(sku);
			}
			_c.r["result"] = consume;
			_c.r["paylodFailed"] = payloadFailed ? 1 : 0;
			if (consume.Count == 0 && _c.I("pending") != 1) Fail(_c);
		}

		// the key the store signs purchases with (its key pair stands in as one shared key): only test code gives one when it
		// starts the server; without one (the host's server) every receipt is refused
		internal static string storeKey;

		static bool StoreSigned(string _json, string _signature)
		{
			if (string.IsNullOrEmpty(storeKey)) return false;
			using (var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(storeKey)))
				return Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(_json))) == _signature.Replace('-', '+').Replace('_', '/');
		}

		static object ParseJson(string _text)
		{
			try { return JsonSerializer.Deserialize<JsonElement>(_text); }
			catch (JsonException) { return null; }
		}

		static string Str(JsonElement _json, string _key)
		{
			return _json.ValueKind == JsonValueKind.Object && _json.TryGetProperty(_key, out var v) ? v.ToString() : string.Empty;
		}

		static void FriendList(Ctx _c) { Friends(_c); }

		// a key to each game friend (by mail), at most once an hour per friend
		static void SendKey(Ctx _c)
		{
			User u = _c.user;
			var sent = new List<object>();
			foreach (string pid in _c.F("friend").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				int uid = platformUsers.Where(e => e.Key.EndsWith(":" + pid) && !e.Key.StartsWith("5:")).Select(e => e.Value).FirstOrDefault();
				User f = Find(uid);
				if (f == null || f == u || u.keySentAt.TryGetValue(uid, out long at) && at + 3600 > _c.now) continue;
				u.keySentAt[uid] = _c.now;
				AddMail(f, 7, u.name, string.Empty, new[] { 4, 0, 1 }, _c.now);
				sent.Add(J("pid", pid, "name", f.name, "batterySendable", 0, "batterySendRemain", 3600));
			}
			_c.r["result"] = sent;
		}

		static void Invite(Ctx _c)
		{
			var list = new List<object>();
			foreach (string pid in _c.F("friend").Split(',', StringSplitOptions.RemoveEmptyEntries))
				if (_c.user.invited.Add(pid)) list.Add(J("pid", pid, "invited", 1));
			_c.r["result"] = list;
		}
		#endregion
	}
}
