using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The running event campaign ("evdata"/"events"): its type, the player's step and score, the
/// time left and its steps. hasCache marks data not shown yet; the event popup shows it and clears.
/// </summary>
public class DEventList
{
	public TYPE_EVENT eventType { get; private set; }
	public int step { get; private set; }
	public int score { get; private set; }
	public List<DEventInfo> infos { get; private set; }
	public bool hasCache;
	public bool isOpened;

	private int remain;
	private float updated;

	public DEventList()
	{
		infos = new List<DEventInfo>();
	}

	public int remainTime
	{
		get { return Mathf.Max(0, remain - Mathf.FloorToInt(Time.realtimeSinceStartup - updated)); }
	}

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		eventType = (TYPE_EVENT)int.Parse(_json["type"].ToString());
		step = _json.Has("step") ? int.Parse(_json["step"].ToString()) : 0;
		score = _json.Has("score") ? int.Parse(_json["score"].ToString()) : 0;
		remain = _json.Has("remain") ? int.Parse(_json["remain"].ToString()) : 0;
		updated = Time.realtimeSinceStartup;

		infos = new List<DEventInfo>();
		if (_json.Has("items"))
		{
			foreach (var item in _json["items"] as List<object>)
				infos.Add(new DEventInfo(item as Dictionary<string, object>));
		}
		hasCache = true;
	}

	public void Clear()
	{
		hasCache = false;
	}
}
