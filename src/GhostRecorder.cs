using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Records the player's race for others to race against: one line per action,
/// "time|action|x,y,z|data" (time in race seconds from the lap manager). GetElapsedTime gives the
/// seconds since the last action of a kind (how long a pause or effect lasted).
/// </summary>
public class GhostRecorder
{
	LapManager mgrLap;
	List<string> lines = new List<string>();
	Dictionary<TYPE_GHOST_ACTION, float> lastTimes = new Dictionary<TYPE_GHOST_ACTION, float>();
	bool recording;

	public GhostRecorder(LapManager _mgrLap)
	{
		mgrLap = _mgrLap;
	}

	public bool isAvailable
	{
		get { return lines.Count > 0; }
	}

	public void Start()
	{
		recording = true;
	}

	public void Stop()
	{
		recording = false;
	}

	public void AddAction(TYPE_GHOST_ACTION _type, string _data)
	{
		Add(_type, string.Empty, _data);
	}

	public void AddAction(TYPE_GHOST_ACTION _type, Vector3 _pos)
	{
		Add(_type, _pos.ToStringCode(3), string.Empty);
	}

	public void AddAction(TYPE_GHOST_ACTION _type, Vector3 _pos, string _data)
	{
		Add(_type, _pos.ToStringCode(3), _data);
	}

	void Add(TYPE_GHOST_ACTION _type, string _pos, string _data)
	{
		if (!recording)
			return;
		lines.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}|{1}|{2}|{3}", mgrLap.time, (int)_type, _pos, _data));
		lastTimes[_type] = mgrLap.time;
	}

	public float GetElapsedTime(TYPE_GHOST_ACTION _type)
	{
		float last;
		return lastTimes.TryGetValue(_type, out last) ? mgrLap.time - last : 0f;
	}

	public void ClearData()
	{
		lines.Clear();
		lastTimes.Clear();
	}

	public string GetGhostData()
	{
		StringBuilder sb = new StringBuilder();
		foreach (string line in lines)
			sb.Append(line).Append('\n');
		return sb.ToString();
	}
}
