using System.Collections.Generic;

/// <summary>
/// The daily visit ("visit" of LOBBY_CHAPTER): whether this is the first lobby entry of the day.
/// </summary>
public class DVisit
{
	public bool isFirstAccessDaily { get; private set; }

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		isFirstAccessDaily = _json.Has("first") && _json["first"].ToString() == "1";
	}

	public void Clear()
	{
		isFirstAccessDaily = false;
	}
}
