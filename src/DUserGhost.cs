using System.Collections.Generic;

/// <summary>
/// An opponent of a race, raced as a ghost: the ghost file it came from, its result, and its
/// recording (the lines of its ghost data).
/// </summary>
public class DUserGhost : DUser
{
	public string filename;
	public bool finished;
	public float time;
	public List<string> ghostData = new List<string>();

	public DUserGhost(string _uid) : base(_uid) { }

	public override void UpdateByJson(Dictionary<string, object> _json)
	{
		base.UpdateByJson(_json);
		if (_json.Has("filename")) filename = _json["filename"].ToString();
		finished = GetBool(_json, "finished", finished);
		if (_json.Has("time")) time = float.Parse(_json["time"].ToString());

		if (_json.Has("ghostData"))
		{
			ghostData = new List<string>();
			foreach (var line in _json["ghostData"] as List<object>)
				ghostData.Add(line.ToString());
		}
	}
}
