using System.Collections.Generic;

/// <summary>
/// A player of a race ranking or race message: league and rank, and for a message its id, text
/// and turn.
/// </summary>
public class DUserPvp : DUser
{
	public int leagueId;
	public int rank;
	public int turn;
	public string msgId;
	public string msgBody;

	public DUserPvp(string _uid) : base(_uid) { }

	public override void UpdateByJson(Dictionary<string, object> _json)
	{
		base.UpdateByJson(_json);
		leagueId = GetInt(_json, "leagueId", leagueId);
		rank = GetInt(_json, "rank", rank);
		turn = GetInt(_json, "turn", turn);
		if (_json.Has("msgId")) msgId = _json["msgId"].ToString();
		if (_json.Has("msgBody")) msgBody = _json["msgBody"].ToString();
	}
}
