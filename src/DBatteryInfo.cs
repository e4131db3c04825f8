using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One regenerating counter of the account ("regen" entry {cnt, rem}): the count and the seconds
/// to the next regeneration, counted down from the time of the update.
/// </summary>
public class DBatteryInfo
{
	public int count;
	public int remain;
	public int remainAd;
	public float updated;

	public DBatteryInfo() { }
	public DBatteryInfo(Dictionary<string, object> _json)
	{
		count = int.Parse(_json["cnt"].ToString());
		remain = int.Parse(_json["rem"].ToString());
		updated = Time.realtimeSinceStartup;
	}

	public int remainTime
	{
		get { return Left(remain); }
	}
	public int remainTimeAd
	{
		get { return Left(remainAd); }
	}

	private int Left(int _sec)
	{
		return Mathf.Max(0, _sec - Mathf.FloorToInt(Time.realtimeSinceStartup - updated));
	}

	/// <summary>
	/// Reads the account's "regen" dictionary (reward type id → {cnt, rem}).
	/// </summary>
	public static Dictionary<int, DBatteryInfo> Parse(Dictionary<string, object> _regen)
	{
		var infos = new Dictionary<int, DBatteryInfo>();
		foreach (var item in _regen)
			infos[int.Parse(item.Key)] = new DBatteryInfo(item.Value as Dictionary<string, object>);
		return infos;
	}
}
