using System.Collections.Generic;

/// <summary>
/// A player as the server shows it (rankings, friends, ghosts, the player himself). Reply keys
/// are the field names.
/// </summary>
public class DUser
{
	public string uid;
	public string pid;
	public string name;
	public string faceRemoteUrl;

	public virtual int carMid { get; set; }
	public virtual int petMid { get; set; }
	public virtual int carCount { get; set; }
	public virtual int petCount { get; set; }

	public int finalClearedStageId;
	public int totalStar;
	public int racRank;
	public int racScore;

	public int smsStatus;
	public int pushStatus;
	public int publicStatus;

	public bool isGameFriend;

	public DUser(string _uid)
	{
		uid = _uid;
	}

	public virtual void UpdateByJson(Dictionary<string, object> _json)
	{
		if (_json.Has("uid")) uid = _json["uid"].ToString();
		if (_json.Has("pid")) pid = _json["pid"].ToString();
		if (_json.Has("name")) name = _json["name"].ToString();
		if (_json.Has("faceRemoteUrl")) faceRemoteUrl = _json["faceRemoteUrl"].ToString();

		carMid = GetInt(_json, "carMid", carMid);
		petMid = GetInt(_json, "petMid", petMid);
		carCount = GetInt(_json, "carCount", carCount);
		petCount = GetInt(_json, "petCount", petCount);

		finalClearedStageId = GetInt(_json, "finalClearedStageId", finalClearedStageId);
		totalStar = GetInt(_json, "totalStar", totalStar);
		racRank = GetInt(_json, "racRank", racRank);
		racScore = GetInt(_json, "racScore", racScore);

		smsStatus = GetInt(_json, "smsStatus", smsStatus);
		pushStatus = GetInt(_json, "pushStatus", pushStatus);
		publicStatus = GetInt(_json, "publicStatus", publicStatus);
	}

	/// <summary>
	/// The int under the key, or the current value if the key is absent.
	/// </summary>
	protected static int GetInt(Dictionary<string, object> _json, string _key, int _value)
	{
		return _json.Has(_key) ? int.Parse(_json[_key].ToString()) : _value;
	}

	/// <summary>
	/// A "1"/"0" flag under the key, or the current value if the key is absent.
	/// </summary>
	protected static bool GetBool(Dictionary<string, object> _json, string _key, bool _value)
	{
		return _json.Has(_key) ? _json[_key].ToString() == "1" : _value;
	}
}
