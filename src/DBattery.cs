using System.Collections.Generic;

/// <summary>
/// The keys ("batteries") per game mode, from the account's "regen" counters: key1..key3 (4..6)
/// hold the count and the time to the next key, key1FT..keysFT (7..10) the remaining free time
/// (free play of one mode, or of all). "kmx" gives the key maximum per mode.
/// </summary>
public class DBattery
{
	public bool ready;

	private Dictionary<int, DBatteryInfo> infos = new Dictionary<int, DBatteryInfo>();
	private int[] maxes = new int[0];

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		if (!_json.Has("regen"))
			return;

		infos = DBatteryInfo.Parse(_json["regen"] as Dictionary<string, object>);
		ready = true;
	}
	public void UpdateByJson(int[] _maxes)
	{
		maxes = _maxes;
	}

	public bool CanUse(TYPE_BATTERY _type)
	{
		return HasFT(TYPE_BATTERY.all) || HasFT(_type) || GetCount(_type) > 0;
	}
	public int GetCount(TYPE_BATTERY _type)
	{
		var info = GetInfo(_type, TYPE_REWARD.key1);
		return info == null ? 0 : info.count;
	}
	public int GetMax(TYPE_BATTERY _type)
	{
		int idx = (int)_type - 1;
		return idx >= 0 && idx < maxes.Length ? maxes[idx] : 0;
	}
	public int GetRemainTime(TYPE_BATTERY _type)
	{
		var info = GetInfo(_type, TYPE_REWARD.key1);
		return info == null ? 0 : info.remainTime;
	}
	public int GetRemainFreeTime(TYPE_BATTERY _type)
	{
		var info = GetInfo(_type, TYPE_REWARD.key1FT);
		return info == null ? 0 : info.remainTime;
	}
	public bool HasFT(TYPE_BATTERY _type)
	{
		return GetRemainFreeTime(_type) > 0;
	}

	// normal, crazy, race (and all for free time) follow the first reward id of the block
	private DBatteryInfo GetInfo(TYPE_BATTERY _type, TYPE_REWARD _first)
	{
		int last = _first == TYPE_REWARD.key1 ? (int)TYPE_BATTERY.race : (int)TYPE_BATTERY.all;
		if ((int)_type < 1 || (int)_type > last)
			return null;

		int id = (int)_first + (int)_type - 1;
		return infos.Has(id) ? infos[id] : null;
	}
}
