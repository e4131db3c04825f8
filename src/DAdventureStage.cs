/*
 * Represents one adventure stage: static data copied from the TableStage row for its id, plus play
 * results, star missions, mission, rewards and map taken from server JSON. The constructor loads
 * the table row at once. UpdateByJson applies the JSON keys that are present and then reloads the
 * row, because id may have changed.
 */
using System.Collections.Generic;

public class DAdventureStage
{
	public DAdventureStage (int _id)
	{
		id = _id;
		UpdateInfo ();
	}

    public int id { get; private set; }
    public int heart { get; private set; }
    public bool isFirst { get; private set; }
    public int score { get; private set; }
    public float time { get; private set; }
    public int star { get; private set; }
	public List<int> starMission { get; private set; }
    public DAdventureMission mission { get; private set; }
	public List<DReward> rewards { get; private set; }
    public DMap map { get; private set; }

    public int chapterNo { get; private set; }
    public string chapterName { get; private set; }
    public int stageNo { get; private set; }
    public TYPE_GAME_MODE gameMode { get; private set; }
    public int icon { get; private set; }
    public int clearRt { get; private set; }
    public string desc { get; private set; }
    public string descMission { get; private set; }

	private void UpdateInfo ()
	{
		// Fetches the row from the shared table and closes the table; the assignments below copy
		// their values from that row object.
		TableStage table = Singleton<TableStage>.instance;
		RowStage row = table.GetInfo (id);
		table.Close ();
		chapterNo = row.chapterNo;
		chapterName = row.chapterName;
		stageNo = row.stageNo;
		gameMode = row.mode;
		icon = row.icon;
		clearRt = row.clearRt;
		desc = row.desc;
		descMission = row.descMission;
	}
	public void UpdateByJson (Dictionary<string, object> _json)
	{
		if (_json.Has ("id")) id = int.Parse (_json["id"].ToString ());
		if (_json.Has ("heart")) heart = int.Parse (_json["heart"].ToString ());
		if (_json.Has ("first")) isFirst = _json["first"].ToString () == "1";
		if (_json.Has ("score")) score = int.Parse (_json["score"].ToString ());
		if (_json.Has ("time")) time = float.Parse (_json["time"].ToString ());
		if (_json.Has ("star")) star = int.Parse (_json["star"].ToString ());
		
		if (_json.Has ("starMission")) {
			starMission = new List<int>();
			foreach (object m in _json["starMission"] as List<object>) {
				starMission.Add (int.Parse (m.ToString ()));
			}
		}

		if (_json.Has ("mission")) mission = new DAdventureMission (_json["mission"] as Dictionary<string, object>);

		if (_json.Has ("reward")) {
			rewards = new List<DReward>();
			foreach (var r in _json["reward"] as List<object>) {
				rewards.Add (new DReward(r as Dictionary<string, object>));
			}
		}

		if (_json.Has ("map")) map = new DMap (_json["map"] as Dictionary<string, object>);

		// Reloading after id is set keeps the chapter, stage number, icon, descriptions and mode
		// in step with the new id.
		UpdateInfo ();

		// Runs after UpdateInfo, so a mode sent by the server overrides the table's mode; without
		// the key, the table value stays.
		if (_json.Has ("mode")) gameMode = (TYPE_GAME_MODE)int.Parse (_json["mode"].ToString ());
	}
}
