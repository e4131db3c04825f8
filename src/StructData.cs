using UnityEngine;
using System.Collections.Generic;
using System;

using MiniJSON;

#region State

public class DServerTime
{
    public int time { get; private set; }
    public float updated { get; private set; }
    public int now
    {
        get
        {
            return time == 0 ? 0 : time + Mathf.RoundToInt(Time.realtimeSinceStartup - updated);
        }
    }

    public DServerTime()
    {
        time = 0;
    }

    public void SetTime(int _time)
    {
        time = _time;
        updated = Time.realtimeSinceStartup;
    }
}

public class DScore
{
    public TYPE_SCORE type { get; private set; }
    private SafeInt scoreF = new SafeInt();
    public int score { get { return scoreF.Get(); } }

    public DScore(Dictionary<string, object> _json)
    {
        this.type = (TYPE_SCORE)int.Parse(_json["id"].ToString());
        this.scoreF.Reset(int.Parse(_json["sa"].ToString()));
    }
}

public class DPriceTable
{
    public DPrice cube { get; private set; }
    public DPrice key1 { get; private set; }
    public DPrice key2 { get; private set; }
    public DPrice key3 { get; private set; }

    public DPrice booster1 { get; private set; }
    public DPrice booster2 { get; private set; }
    public DPrice booster3 { get; private set; }

    public DPrice retryRevive { get; private set; }
    public DPrice retryCrazy { get; private set; }

    public DPriceTable()
    {
        this.cube = new DPrice();
        this.key1 = new DPrice();
        this.key2 = new DPrice();
        this.key3 = new DPrice();

        this.booster1 = new DPrice();
        this.booster2 = new DPrice();
        this.booster3 = new DPrice();

        this.retryRevive = new DPrice();
        this.retryCrazy = new DPrice();
    }

    public DPrice GetKeyPrice(TYPE_BATTERY _type)
    {
        switch (_type)
        {
            case TYPE_BATTERY.normal: return key1;
            case TYPE_BATTERY.crazy: return key2;
            case TYPE_BATTERY.race: return key3;
            default: return null;
        }
    }
    public DPrice GetBoosterPrice(TYPE_REWARD _type)
    {
        switch (_type)
        {
            case TYPE_REWARD.booster1: return booster1;
            case TYPE_REWARD.booster2: return booster2;
            case TYPE_REWARD.booster3: return booster3;
            default: return null;
        }
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("cube"))
            this.cube.Update(_json["cube"].ToString());
        if (_json.Has("key1"))
            this.key1.Update(_json["key1"].ToString());
        if (_json.Has("key2"))
            this.key2.Update(_json["key2"].ToString());
        if (_json.Has("key3"))
            this.key3.Update(_json["key3"].ToString());

        if (_json.Has("booster1"))
            this.booster1.Update(_json["booster1"].ToString());
        if (_json.Has("booster2"))
            this.booster2.Update(_json["booster2"].ToString());
        if (_json.Has("booster3"))
            this.booster3.Update(_json["booster3"].ToString());

        if (_json.Has("retryRevive"))
            this.retryRevive.Update(_json["retryRevive"].ToString());
        if (_json.Has("retryCrazy"))
            this.retryCrazy.Update(_json["retryCrazy"].ToString());
    }
}
public class DPrice
{
    public TYPE_MONEY type { get; private set; }
    private SafeInt priceF = new SafeInt();
    public int price { get { return priceF.Get(); } }

    public DPrice() { }
    public DPrice(string _info)
    {
        this.Update(_info);
    }

    public void Update(string _info)
    {
        var info = _info.Split(':');
        this.type = (TYPE_MONEY)int.Parse(info[0]);
        this.priceF.Reset(int.Parse(info[1]));
    }
}

public class DSpin
{
    public List<DReward> items { get; private set; }
    public DBatteryInfo info { get; private set; }
    public TYPE_MONEY moneyType { get; private set; }
    public bool ready;

    public DSpin()
    {
        this.items = new List<DReward>();
        this.info = new DBatteryInfo();
        this.moneyType = TYPE_MONEY.free;
    }

    public void UpdateByJson(List<object> _json)
    {
        this.items.Clear();
        foreach (var item in _json)
        {
            this.items.Add(new DReward(item as Dictionary<string, object>));
        }
    }
    public void UpdateByJson(Dictionary<string, object> _json)
    {
        this.ready = true;

        var regen = _json["regen"] as Dictionary<string, object>;
        var regenTiket = regen[string.Format("{0}", 11)] as Dictionary<string, object>;
        this.info.count = int.Parse(regenTiket["cnt"].ToString());
        this.info.remain = int.Parse(regenTiket["rem"].ToString());
        this.info.updated = Time.realtimeSinceStartup;

        this.moneyType = TYPE_MONEY.free;
        var regenAd = regen[string.Format("{0}", 12)] as Dictionary<string, object>;
        this.info.remainAd = int.Parse(regenAd["rem"].ToString());
        if (this.info.count > 0)
            return;

        this.info.count = int.Parse(regenAd["cnt"].ToString());
        this.moneyType = TYPE_MONEY.ad;
    }
}

#endregion
#region Product

public class DProd
{
    public string id;
    public string name;
    public string desc;
    public TYPE_MONEY moneyType;
    protected SafeInt priceF = new SafeInt();
    protected SafeInt amountF = new SafeInt();
    public DProd(string _json)
    {
        this.Init(_json);
    }
    public DProd(Dictionary<string, object> _json)
    {
        this.Init(_json);
    }
    public int price
    {
        get { return priceF.Get(); }
        set { priceF.Reset(value); }
    }
    public string formattedPrice { get; protected set; }
    public int amount
    {
        get { return amountF.Get(); }
        set { amountF.Reset(value); }
    }

    public virtual void Init(string _json)
    {
        this.Init(Json.Deserialize(_json.Trim()) as Dictionary<string, object>);
    }
    public virtual void Init(Dictionary<string, object> _json)
    {
        this.id = _json["id"].ToString();
        this.moneyType = (TYPE_MONEY)int.Parse(_json["mt"].ToString());
        this.price = _json.Has("price") ? int.Parse(_json["price"].ToString()) : 1;
        this.amount = _json.Has("amount") ? int.Parse(_json["amount"].ToString()) : 1;
    }
}
public class DProdItemBoost
{
    public int id;
    public int random;
    public TYPE_MONEY moneyType;
    public int price;
    public int count;
    public TYPE_REWARD type;

    public DProdItemBoost(TYPE_REWARD _type)
    {
        this.type = _type;
        this.id = (int)this.type;

        var priceInfo = G.PRICE.GetBoosterPrice(this.type);
        this.moneyType = priceInfo.type;
        this.price = priceInfo.price;

        this.count = G.ME.GetItemCount(this.type);
    }
    public DProdItemBoost(string _json)
    {
        this.Reset(_json);
    }

    public void Reset(string _json)
    {
#if !PRODUCTION
        Print.Log(_json);
        var json = Json.Deserialize(_json) as Dictionary<string, object>;
        this.id = int.Parse(json["id"].ToString());
        this.random = 0;
        this.moneyType = TYPE_MONEY.cube;
        this.price = 0;
        this.count = 0;
#endif
    }
}
public class DProdGatcha : DProd
{
    public string icon;

    public DProdGatcha(Dictionary<string, object> _json) : base(_json)
    {
        this.Init(_json);
    }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);

        this.icon = _json["icon"].ToString();
        this.name = Localization2.Get(_json["name"].ToString());
        this.desc = Localization2.Get(_json["desc"].ToString());
    }
}
public class DProdCoin : DProd
{
    public string icon;
    public DProdCoin(Dictionary<string, object> _json) : base(_json)
    {
        this.Init(_json);
    }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);

        this.icon = _json["icon"].ToString();
        this.name = Localization2.Get(_json["name"].ToString());
        this.desc = Localization2.Get(_json["desc"].ToString());
    }
}
public class DProdCube : DProd
{
    public string icon;
    public DProdCube(Dictionary<string, object> _json) : base(_json)
    {
        this.Init(_json);
    }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);

        string sid = _json["sid"].ToString();
        formattedPrice = StoreManager.price.Has(sid) ? StoreManager.price[sid] : "unknown";

        this.icon = _json["icon"].ToString();
        this.name = Localization2.Get(_json["name"].ToString());
        this.desc = Localization2.Get(_json["desc"].ToString());
    }
}
public class DProdCar
{
    public DCar card;
    public bool has;
    public bool locked;
    public int usedMoney;
    public TYPE_MONEY moneyType;
    protected SafeInt priceF = new SafeInt();

    public DProdCar(Dictionary<string, object> _json)
    {
        this.Init(_json, false);
    }
    public DProdCar(Dictionary<string, object> _json, bool _has)
    {
        this.Init(_json, _has);
    }
    public DProdCar(RowCardCar _card, bool _has)
    {
        this.card = new DCar(_card.pid, false);
        this.has = _has;
    }
    public int price
    {
        get { return priceF.Get(); }
        set { priceF.Reset(value); }
    }
    public void Init(Dictionary<string, object> _json, bool _has)
    {
        this.card = new DCar(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, false);
        this.has = (_json.Has("has") ? _json["has"].ToString() == "1" : false) || _has;
        this.price = _json.Has("price") ? int.Parse(_json["price"].ToString()) : 0;
        this.moneyType = TYPE_MONEY.coin;
    }
}
public class DProdPet
{
    public DPet card;
    public bool has;
    public bool locked;
    public int usedMoney;
    public TYPE_MONEY moneyType;
    protected SafeInt priceF = new SafeInt();

    public DProdPet(Dictionary<string, object> _json)
    {
        this.Init(_json, false);
    }
    public DProdPet(Dictionary<string, object> _json, bool _has)
    {
        this.Init(_json, _has);
    }
    public DProdPet(RowCardPet _card, bool _has)
    {
        this.card = new DPet(_card.pid, false);
        this.has = _has;
    }
    public int price
    {
        get { return priceF.Get(); }
        set { priceF.Reset(value); }
    }
    public void Init(Dictionary<string, object> _json, bool _has)
    {
        this.card = new DPet(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, false);
        this.has = (_json.Has("has") ? _json["has"].ToString() == "1" : false) || _has;
        this.locked = _json.Has("locked") ? _json["locked"].ToString() == "1" : false;
        this.price = _json.Has("price") ? int.Parse(_json["price"].ToString()) : 0;
        this.moneyType = TYPE_MONEY.coin;
    }
}
#endregion
#region Reward

public class DReward
{
    public TYPE_REWARD type;
    public int param;
    public int amount;
    public string name;
    public string desc;
    public string icon;
    public string texture;
    public Dictionary<string, object> ext;
    public int bube;

    public DReward(DReward _target)
    {
        this.type = _target.type;
        this.param = _target.param;
        this.amount = _target.amount;
        this.ext = _target.ext;
        this.bube = _target.bube;

        this.name = _target.name;
        this.desc = _target.desc;
        this.icon = _target.icon;
        this.texture = _target.texture;
    }
    public DReward(TYPE_REWARD _type, int _param, int _amount)
    {
        this.type = _type;
        this.param = _param;
        this.amount = _amount;
        this.ext = null;
        this.bube = 0;

        var table = Singleton<TableRewardType>.instance;
        var info = table.GetInfo((int)this.type);
        this.name = info.name;
        this.desc = info.desc;
        this.icon = info.icon;
    }
    public DReward(Dictionary<string, object> _json)
    {
        this.Init(_json);
    }
    public DReward(string _json)
    {
        this.Init(Json.Deserialize(_json.Trim()) as Dictionary<string, object>);
    }

    public bool isCar
    {
        get { return this.type == TYPE_REWARD.car || this.type == TYPE_REWARD.carGatcha; }
    }
    public bool isPet
    {
        get { return this.type == TYPE_REWARD.pet || this.type == TYPE_REWARD.petGatcha; }
    }
    public virtual void Init(Dictionary<string, object> _json)
    {
        this.type = (TYPE_REWARD)int.Parse(_json.Has("rt") ? _json["rt"].ToString() : _json["type"].ToString());
        this.param = int.Parse(_json.Has("rp") ? _json["rp"].ToString() : _json["param"].ToString());
        this.amount = int.Parse(_json.Has("ra") ? _json["ra"].ToString() : _json["amount"].ToString());
        if (this.type == TYPE_REWARD.none)
            return;

        if (_json.Has("ext"))
        {
            this.ext = _json["ext"] as Dictionary<string, object>;
            this.param = ext.Has("pid") ? int.Parse(ext["pid"].ToString()) : param;
            this.bube = ext.Has("bube") ? int.Parse(ext["bube"].ToString()) : 0;

            if (this.type == TYPE_REWARD.carGatcha)
                this.type = TYPE_REWARD.car;
            else if (this.type == TYPE_REWARD.petGatcha)
                this.type = TYPE_REWARD.pet;
        }
        else
        {
            this.ext = null;
            this.bube = 0;
        }

        var table = Singleton<TableRewardType>.instance;
        var info = table.GetInfo((int)this.type);
        this.name = info.name;
        this.desc = info.desc;
        this.icon = info.icon;

        if (this.type == TYPE_REWARD.car)
        {
            this.texture = PrefabUtil.GetCarImg(this.param);
        }
        else if (this.type == TYPE_REWARD.pet)
        {
            this.texture = PrefabUtil.GetPetImg(this.param);
        }
    }
}
public class DPromotionReward : DReward
{
    public string appId;

    public DPromotionReward(DReward _target) : base(_target) { }
    public DPromotionReward(TYPE_REWARD _type, int _param, int _amount) : base(_type, _param, _amount) { }
    public DPromotionReward(Dictionary<string, object> _json) : base(_json) { }
    public DPromotionReward(string _json) : base(_json) { }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);
        if (_json.Has("appId"))
        {
            this.appId = _json["appId"].ToString();
        }
    }
}
#endregion
#region Quest

public class DQuest
{
    public int id;
    public int questType;
    public int order;
    public string name;
    public DReward reward;

    public string qid;
    public int score = -1;                  // current progress
    public int limit = -1;                  // maximum amount of progress
    public float progress;                  // calculated progress
    public TYPE_QUEST_STATUS status;        // current status

    public DQuest(int _id, TYPE_QUEST_STATUS _status)
    {
        this.id = _id;
        this.status = _status;
    }
    public DQuest(Dictionary<string, object> _json)
    {
        this.Init(_json);
    }
    public void Init(Dictionary<string, object> _json)
    {
        this.id = int.Parse(_json["id"].ToString());

        if (_json.Has("score"))
            this.score = int.Parse(_json["score"].ToString());
        if (_json.Has("limit"))
            this.limit = int.Parse(_json["limit"].ToString());
        if (_json.Has("status"))
            this.status = (TYPE_QUEST_STATUS)int.Parse(_json["status"].ToString());

        this.UpdateProgress();
    }
    public void UpdateProgress()
    {
        this.progress = this.status == TYPE_QUEST_STATUS.open ? this.score * 1f / limit : 1f;
    }
    public void CopyFrom(DQuest _info)
    {
        if (_info.score > -1)
            this.score = _info.score;
        if (_info.limit > -1)
            this.limit = _info.limit;
        this.status = _info.status;
        this.UpdateProgress();
    }
}

public class DProgressCount
{
    public int curr;
    public int total;

    public DProgressCount(int _total)
    {
        this.total = _total;
        this.curr = 0;
    }

    public bool hasNext
    {
        get { return this.curr < this.total; }
    }
}

public class DProgressPercent
{
    public bool isComplete;
    public float max;
    public float cur;
    public float time;
    public DProgressPercent(float _max)
    {
        this.isComplete = false;
        this.cur = 0f;
        this.max = _max;
        this.time = Time.time;
    }

    public float p
    {
        get
        {
            return max > 0f ? Mathf.Clamp01(cur / max) : 1f;
        }
    }
}
#endregion

#region Race

public class DRaceLobby
{
    public int score { get; private set; }
    public int week { get; private set; }
    public int rank { get; private set; }
    public DRaceStage stage { get; private set; }
    public List<DUserPvp> ranks { get; private set; }


    public int reset;
    public int remainTime
    {
        get { return this.reset - TimeUtil.GetTimeStamp(); }
    }

    public DRaceLobby() { }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("score"))
        {
            this.score = int.Parse(_json["score"].ToString());
        }
        if (_json.Has("week"))
        {
            this.week = int.Parse(_json["week"].ToString());
        }
        if (_json.Has("rank"))
        {
            this.rank = int.Parse(_json["rank"].ToString());
        }
        if (_json.Has("reset"))
        {
            this.reset = int.Parse(_json["reset"].ToString());
        }
        if (_json.Has("stage"))
        {
            this.stage = new DRaceStage(_json["stage"] as Dictionary<string, object>);
        }
        if (_json.Has("ranks"))
        {
            this.ranks = new List<DUserPvp>();
            foreach (var item in _json["ranks"] as List<object>)
            {
                var info = new DUserPvp(string.Empty);
                info.UpdateByJson(item as Dictionary<string, object>);

                this.ranks.Add(info);
            }
        }
    }
}
public class DRaceStage
{
    public int leagueId { get; private set; }
    public string leagueIcon { get; private set; }
    public string leagueName { get; private set; }

    public int id { get; private set; }
    public int heart { get; private set; }
    public TYPE_PVP type;
    public string rtid { get; private set; }
    public int turn { get; private set; }
    public DMap map { get; private set; }
    public int ghostMax;
    public string ghostFiles;
    public List<DUserGhost> ghostUsers;

    public DRaceStage(Dictionary<string, object> _json)
    {
        this.UpdateByJson(_json);
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("league"))
        {
            this.leagueId = int.Parse(_json["league"].ToString());

            var info = Singleton<TableRaceLeague>.instance.GetInfo(this.leagueId);
            this.leagueIcon = info.icon;
            this.leagueName = info.name;
        }

        this.id = int.Parse(_json["id"].ToString());
        this.heart = int.Parse(_json["heart"].ToString());
        this.type = (TYPE_PVP)int.Parse(_json["type"].ToString());
        if (_json.Has("rtid"))
            this.rtid = _json["rtid"].ToString();
        if (_json.Has("turn"))
            this.turn = int.Parse(_json["turn"].ToString());

        this.ghostMax = int.Parse(_json["ghostMax"].ToString());
        this.ghostFiles = _json["gfiles"].ToString();
        this.ghostUsers = new List<DUserGhost>();
        foreach (var item in _json["ghosts"] as List<object>)
        {
            var info = new DUserGhost(string.Empty);
            info.UpdateByJson(item as Dictionary<string, object>);

            this.ghostUsers.Add(info);
        }
        this.ghostUsers.Sort((_a, _b) =>
        {
            if (_a.finished != _b.finished)
            {
                if (_a.finished) return -1;
                if (_b.finished) return 1;
            }
            return Mathf.RoundToInt(_a.time * 1000f - _b.time * 1000f);
        });

        this.map = new DMap(_json["map"] as Dictionary<string, object>);
    }
}

public class DRaceRecord
{
    public int recorded;
    public int map;
    public int rank;
    public float laptime;
    public int users;

    public DRaceRecord() { }
    public DRaceRecord(Dictionary<string, object> _json)
    {
        this.recorded = int.Parse(_json["recorded"].ToString());
        this.map = int.Parse(_json["map"].ToString());
        this.rank = int.Parse(_json["rank"].ToString());
        this.laptime = int.Parse(_json["laptime"].ToString()) / 1000f;
        this.users = (_json["ghosts"] as List<object>).Count;
    }
}
#endregion
