using System.Collections.Generic;

/// <summary>
/// Ad-watch tickets from the account's "regen" counters (spin4H, cube4H…): how many ads can be
/// watched for a reward now, and the time until the next ticket.
/// </summary>
public class DFreeAdTickets
{
	private Dictionary<int, DBatteryInfo> infos = new Dictionary<int, DBatteryInfo>();

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		if (_json.Has("regen"))
			infos = DBatteryInfo.Parse(_json["regen"] as Dictionary<string, object>);
	}

	public int GetCount(TYPE_REWARD _type)
	{
		return infos.Has((int)_type) ? infos[(int)_type].count : 0;
	}
	public int GetRemainTime(TYPE_REWARD _type)
	{
		return infos.Has((int)_type) ? infos[(int)_type].remainTime : 0;
	}
}
