using System.Collections.Generic;

/// <summary>
/// One step of an event campaign: its reward, whether it is earned ("get") and whether it was
/// earned just now ("new", the stamp to animate).
/// </summary>
public class DEventInfo : DAttend
{
	public bool isNew;

	public DEventInfo(Dictionary<string, object> _json) : base(_json)
	{
		isNew = _json.Has("new") && _json["new"].ToString() == "1";
	}
}
