using System;
using System.Collections.Generic;

/// <summary>
/// A car (cubie) card: the pid, and the info TableCar injects from the data file.
/// </summary>
[Serializable]
public class DCar
{
	public int pid;
	public int mid;
	public int grade;

	public int group;
	public int order;

	public bool isReward;

	public string name;
	public string descLong;
	public string descShort;
	public string descGet;
	public string abIcon;
	public int scoreItemId;

	public DCar(Dictionary<string, object> _json, bool _inject)
	{
		Init(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, _inject);
	}
	public DCar(int _pid, bool _inject)
	{
		Init(_pid, _inject);
	}

	private void Init(int _pid, bool _inject)
	{
		pid = _pid;

		if (_inject)
			Singleton<TableCar>.instance.InjectInfo(this);
	}
}
