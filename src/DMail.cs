using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One mail of the mailbox (MAIL "items"): a message (notice, event, a friend's key or cube) or a
/// gift with a reward to claim, and the time until it expires.
/// </summary>
public class DMail
{
	public int id;
	public TYPE_MAIL type;
	public string sender;
	public string msg;
	public DReward reward;

	private int remain;
	private float updated;

	public DMail(Dictionary<string, object> _json)
	{
		id = int.Parse(_json["id"].ToString());
		type = (TYPE_MAIL)int.Parse(_json["type"].ToString());
		sender = _json.Has("sender") ? _json["sender"].ToString() : string.Empty;
		msg = _json.Has("msg") ? _json["msg"].ToString() : string.Empty;
		reward = _json.Has("reward") ? new DReward(_json["reward"] as Dictionary<string, object>) : null;
		remain = _json.Has("remain") ? int.Parse(_json["remain"].ToString()) : 0;
		updated = Time.realtimeSinceStartup;
	}

	public int remainTime
	{
		get { return Mathf.Max(0, remain - Mathf.FloorToInt(Time.realtimeSinceStartup - updated)); }
	}
}
