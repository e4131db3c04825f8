using System.Collections.Generic;

/// <summary>
/// State of the race being played: mode, map and car, pause and time scale, the touched signs and
/// the result sent to the server.
/// </summary>
public static class Game
{
	public static TYPE_GAME_MODE gameMode;
	public static DMap map;
	public static DCar car;
	public static int heart;
	// Sent back with the result requests ("tx", "boost").
	public static string txData = string.Empty;
	public static string usedBoost = "000";
	public static bool useBooster1;
	public static bool useBooster2;
	public static bool useBooster3;

	public static bool isFirstPlay;
	public static bool isReady;
	public static bool isPaused;
	public static bool becamePaused;
	// Game time: CTSDeltaTimer sets deltaTime each frame from the engine's and timeScale.
	public static float deltaTime;
	public static float timeScale = 1f;
	public static float carMovedDistance;

	public static SignBase triggeredSign;
	public static SignBase lastTriggeredSign;

	public static Result result = new Result();

	/// <summary>
	/// Starts a run from the game-init reply ("tx", "boost": one '0'/'1' per booster slot).
	/// </summary>
	public static void InitData(DMap _map, int _heart, Dictionary<string, object> _json)
	{
		map = _map;
		heart = _heart;
		txData = _json.Has("tx") ? _json["tx"].ToString() : string.Empty;
		usedBoost = _json.Has("boost") ? _json["boost"].ToString() : "000";
		useBooster1 = usedBoost.Length > 0 && usedBoost[0] == '1';
		useBooster2 = usedBoost.Length > 1 && usedBoost[1] == '1';
		useBooster3 = usedBoost.Length > 2 && usedBoost[2] == '1';
		isReady = false;
		isPaused = false;
		becamePaused = false;
		triggeredSign = null;
		lastTriggeredSign = null;
		result = new Result();
	}

	public class Result
	{
		public FinalGameScore finalScore;
		public int score;
		public int coin;
		public int star;
		public int rank;
		public int comboMax;
		public int remainHeartNum;
		public float time;
		public bool isDead;
		public string mission = string.Empty;
		public string logCount = string.Empty;
		public string actionLog = string.Empty;
		// "Y" once the player revived by paying or by watching an ad.
		public string reviveMoney = "N";
		public string reviveWatch = "N";
		public byte[] ghost;

		public void Init(FinalGameScore _final, float _time, int _coin, int _heart)
		{
			finalScore = _final;
			score = _final.score;
			time = _time;
			coin = _coin;
			remainHeartNum = _heart;
		}

		public void AppendActionLog(string _log)
		{
			actionLog += _log;
		}
	}
}
