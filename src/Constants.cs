using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Fixed settings: API paths, cache folders, versions and URLs the service check sets, stage-data
/// codes, bundle-name patterns, directions and layers.
/// </summary>
public static class Constants
{
	#region Server
	// Store page; the service check may replace it.
	public static string APP_URL = "market://details?id=com.example.racing";

	// Set by the service check (UDWManager).
	public static string DB_URL;
	public static string L10N_URL;
	public static string L10N_ZIP_URL;
	public static int DB_VERSION;
	public static int L10N_VERSION;

	/// <summary>
	/// API key → path under G.API_HOST (the key in lower case).
	/// </summary>
	public static readonly Dictionary<string, string> API = new Dictionary<string, string>();

	// Background calls: one try, no retry popup.
	public static readonly List<string> SYS_API_KEYS = new List<string> { "PING", "ABUSING_LOG" };
	#endregion

	#region Cache folders (under persistentDataPath)
	public static string MAP_PATH { get { return Folder("map"); } }
	public static string STAGE_PATH { get { return Folder("stage"); } }
	public static string NOTICE_PATH { get { return Folder("notice"); } }
	public static string RES_PATH { get { return Folder("res"); } }
	#endregion

	#region Stage data
	// Maps shipped in StreamingAssets (stage/<id>, map/<id>).
	public static readonly List<int> EMBEDED_MAP_IDS = new List<int>();

	/// <summary>
	/// Record kind → the start of its first field ("<prefix><uid>[:<parentUid>]").
	/// </summary>
	public static readonly Dictionary<string, string> STAGE_OBJ = new Dictionary<string, string>();

	// Short prefab keys used in stage data; a key not listed is the prefab name itself.
	public static readonly Dictionary<string, string> PREFAB_KEY_TO_NAME = new Dictionary<string, string>();

	/// <summary>
	/// Face key (0..31) → which faces F,R,B,L,T stay on ("1") or go ("0"); bit 0 is F.
	/// </summary>
	public static readonly Dictionary<string, string> BLOCK_KEY_TO_FACE = new Dictionary<string, string>();

	// Bundle of a prefab by its name: P_a<n>_ areakit, P_w<n>_ worldkit, P_g<n>_ gamekit, P_Car_<mid> carkit, P_Pet_<mid> petkit.
	public static readonly Regex REGEX_AREA_KIT = new Regex(@"(?:^|/)P_a(\d+)_");
	public static readonly Regex REGEX_WORLD_KIT = new Regex(@"(?:^|/)P_w(\d+)_");
	public static readonly Regex REGEX_GAME_KIT = new Regex(@"(?:^|/)P_g(\d+)_");
	public static readonly Regex REGEX_CAR_KIT = new Regex(@"(?:^|/)P_Car_(\d+)");
	public static readonly Regex REGEX_PET_KIT = new Regex(@"(?:^|/)P_Pet_(\d+)");
	#endregion

	#region Geometry
	// By move direction index: 0 up (+z), 1 right (+x), 2 down, 3 left.
	public static readonly Vector3[] DIRECTIONS = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
	public static readonly Quaternion[] ROTATIONS = { Quaternion.Euler(0f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f), Quaternion.Euler(0f, 180f, 0f), Quaternion.Euler(0f, 270f, 0f) };
	public static readonly Vector3 VEC_UP_0d1 = new Vector3(0f, 0.1f, 0f);

	// Raycast masks.
	public static int LAYER_FLOOR { get { return LayerMask.GetMask("RoadAndCollider"); } }
	public static int LAYER_SIGN { get { return LayerMask.GetMask("Sign"); } }
	#endregion

	// FPS label texts.
	public static readonly Dictionary<int, string> INT_STRING = new Dictionary<int, string>();

	static Constants()
	{
		string[] keys = {
			"BUNDLE", "CHECK", "INIT", "USER_UNREG", "USER_UNREG_CANCEL", "USER_SLEEP_CANCEL", "USER_ALARM", "USER_NICK", "USER_CPE",
			"ABUSING_LOG", "PING", "COUPON", "DEBUG_STAGE_OPEN",
			"LOBBY_CHAPTER", "LOBBY_CRAZY", "BATTREY_CHECK", "EVENT", "MAIL", "MAIL_READ", "POT_GET", "X_PROMOTION",
			"GAME_STAGE_READY", "GAME_STAGE_INIT", "GAME_STAGE_CLEAR", "GAME_STAGE_FAIL", "GAME_TUTORIAL_INIT", "ITEM_BUY_RETRY_REVIVE",
			"GAME_CRAZY_READY", "GAME_CRAZY_INIT", "GAME_CRAZY_CLEAR", "GAME_CRAZY_FAIL", "ITEM_BUY_RETRY_CRAZY",
			"GAME_RACE5_READY", "GAME_RACE5_INIT", "GAME_RACE5_RESULT", "GAME_RACE2_READY", "GAME_RACE2_INIT", "GAME_RACE2_RESULT",
			"GAME_RACE_RECORD", "GAME_RACE_RANK", "GAME_RACE_RANK_GLOBAL", "GAME_RACE_RANK_SOCIAL", "GAME_RACE_MESSAGE", "GAME_RACE_REPLAY",
			"SHOP_CUBE", "SHOP_COIN", "SHOP_CAR", "SHOP_PET", "SHOP_GATCHA", "SHOP_EVENT", "BUY_COIN", "BUY_COIN_AMOUNT", "BUY_BATTERY",
			"BUY_GATCHA", "BUY_EVENT", "WATCH_AD", "SPIN_GET", "COLLECTION_GET", "QUEST", "QUEST_GET",
			"STORE_PAYLOAD", "STORE_VERIFY", "STORE_FAIL", "FRIEND", "FRIEND_SEND_BATTERY", "FRIEND_INVITE" };
		foreach (string key in keys)
			API[key] = key.ToLower();

		foreach (string kind in new[] { "ROAD", "SLOPE", "MAP", "MOVING", "MOVING_HOLDER", "DECO", "COIN", "SCORE", "BATTERY", "FIELD_ITEM",
			"GIMMICK", "OBSTACLE", "OBSTACLE_SIGN", "SIGN", "BOSS", "DYNAMIC_SHADOW", "MAP_LOC", "CONTAINER", "COLLIDER" })
			STAGE_OBJ[kind] = kind.ToLower() + ":";

		for (int key = 0; key < 32; key++)
		{
			char[] faces = new char[5];
			for (int i = 0; i < 5; i++)
				faces[i] = (key >> i & 1) == 1 ? '1' : '0';
			BLOCK_KEY_TO_FACE[key.ToString()] = new string(faces);
		}

		for (int i = 0; i <= 120; i++)
			INT_STRING[i] = i.ToString();
	}

	private static string Folder(string _name)
	{
		string path = Path.Combine(Application.persistentDataPath, _name);
		Directory.CreateDirectory(path);
		return path;
	}
}
