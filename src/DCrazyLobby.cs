/*
 * Fills the crazy lobby from a reply. UpdateByJson overwrites only the fields whose keys are
 * present, so a partial reply keeps the rest. A "list" key rebuilds crazyList and states together.
 * GetState answers Play for any chapter not in that list.
 */
using System.Collections.Generic;

/// <summary>
/// The crazy mode lobby ("cra"): the current crazy chapter, its route progress and stage, the
/// unlocked chapters and their state. The statics carry a game's outcome back to the lobby.
/// </summary>
public class DCrazyLobby
{
	public static bool Continue;
	public static bool IsCrazyFailed;
	public static int FailedCrazyID = -1;
	public static DCrazyCompleteInfo completeInfo;
	/// <summary>
	/// completeInfo alone signals completion; setting it to null turns the flag off.
	/// </summary>
	public static bool IsCrazyComplete
	{
		get { return completeInfo != null; }
	}

	/// <summary>
	/// The stage of the route to play next.
	/// </summary>
	public class Stage
	{
		public int id;
		public int heart;
		public DMap map;
	}

	public int id { get; private set; }
	public int stageLimit { get; private set; }
	public int stageToClear { get; private set; }
	public DReward reward { get; private set; }
	public DMap map { get; private set; }
	public Stage stage { get; private set; }
	public List<int> crazyList { get; private set; }

	private Dictionary<int, CrazyChapterState> states = new Dictionary<int, CrazyChapterState>();

	public DCrazyLobby()
	{
		crazyList = new List<int>();
	}

	public string name
	{
		get
		{
			// Empty when TableCrazy has no row for the current id.
			var row = Singleton<TableCrazy>.instance.GetChapterInfo(id);
			return row == null ? string.Empty : row.name;
		}
	}

	public CrazyChapterState GetState(int _chapterId)
	{
		return states.Has(_chapterId) ? states[_chapterId] : CrazyChapterState.Play;
	}

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		if (_json.Has("id")) id = int.Parse(_json["id"].ToString());
		if (_json.Has("stageLimit")) stageLimit = int.Parse(_json["stageLimit"].ToString());
		if (_json.Has("stageToClear")) stageToClear = int.Parse(_json["stageToClear"].ToString());
		if (_json.Has("reward")) reward = new DReward(_json["reward"] as Dictionary<string, object>);
		if (_json.Has("map")) map = new DMap(_json["map"] as Dictionary<string, object>);

		if (_json.Has("stage"))
		{
			var json = _json["stage"] as Dictionary<string, object>;
			// A new Stage replaces the old one, so a reply without "heart" or "map" resets them to
			// 0 and null; a missing "id" throws.
			stage = new Stage();
			stage.id = int.Parse(json["id"].ToString());
			stage.heart = json.Has("heart") ? int.Parse(json["heart"].ToString()) : 0;
			stage.map = json.Has("map") ? new DMap(json["map"] as Dictionary<string, object>) : null;
		}

		// unlocked chapters as "chapterId:cleared", e.g. "2:1"
		if (_json.Has("list"))
		{
			// Clearing both first drops chapters absent from the new list, which then fall back to
			// Play.
			crazyList.Clear();
			states.Clear();
			foreach (var item in _json["list"] as List<object>)
			{
				var pair = item.ToString().Split(':');
				int chapterId = int.Parse(pair[0]);
				crazyList.Add(chapterId);
				// Only a second part of exactly "1" gives Clear: "2:1" is Clear, while "3:0" or
				// "3" is Play. A repeated chapter appears twice in crazyList and keeps its last
				// state.
				states[chapterId] = pair.Length > 1 && pair[1] == "1" ? CrazyChapterState.Clear : CrazyChapterState.Play;
			}
		}
	}
}
