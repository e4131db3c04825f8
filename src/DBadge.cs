using System.Collections.Generic;

/// <summary>
/// Counts of new content behind lobby buttons ("badge" in replies): quests, completed car and pet
/// collections, and race challenges.
/// </summary>
public class DBadge
{
	public int quest;
	public int carCollection;
	public int petCollection;
	public int vs;

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		if (_json.Has("quest")) quest = int.Parse(_json["quest"].ToString());
		if (_json.Has("carCollection")) carCollection = int.Parse(_json["carCollection"].ToString());
		if (_json.Has("petCollection")) petCollection = int.Parse(_json["petCollection"].ToString());
		if (_json.Has("vs")) vs = int.Parse(_json["vs"].ToString());
	}
}
