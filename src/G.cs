using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Core globals: the event bus, the player's state stores, the hosts the service check sets, and
/// the flags one scene leaves for the next.
/// </summary>
public static class G
{
	#region Events
	/// <summary>
	/// Made by G.Init in each scene's Awake (by SceneBase.InitScene in a scene without it), so the scene's
	/// objects can listen from their Start; disposed when the scene goes.
	/// </summary>
	public static EventDispatcher ED;

	/// <summary>
	/// Sends through ED; without one (before a scene starts) the event is only given back.
	/// </summary>
	public static void DispatchEvent<T>(T _e) where T : EventBase
	{
		if (ED != null) ED.DispatchEvent<T>(_e);
		else _e.Clear();
	}
	#endregion

	#region State
	public static DUserMe ME;
	public static DFriend FRIENDS;
	public static DMoney MONEY;
	public static DBattery BATTERY;
	public static DFreeAdTickets AD_TICKET;
	public static DBadge BADGE;
	public static DSpin SPIN;
	public static DEventList EVENT;
	public static DAdventureLobby LOBBY_ADV;
	public static DCrazyLobby LOBBY_CRA;
	public static DRaceLobby LOBBY_RAC;
	public static DVisit VISIT;
	public static DPriceTable PRICE;
	public static DServerTime SERVER_TIME;
	public static DNoticeList NOTICE;
	public static DUpMo UP_MO;
	public static Dictionary<string, object> ATTEND;
	#endregion

	#region Hosts
	public static string API_HOST = string.Empty;
	public static string API_HOST_ROOT = string.Empty;
	public static string CDN_HOST = string.Empty;
	#endregion

	#region Flow
	public static int TUTORIAL_CAR_PID = 1;
	public static float FONT_LOAD_PROGRESS;

	public static int chapterId;
	public static int stageId;
	public static int curPlayingAdvStage;
	public static TYPE_BATTERY batteryType = TYPE_BATTERY.normal;
	public static LobbySceneType lobbyBeginType;
	public static float gameQuality = 1f;
	public static CTSParticleSystem.Type ctsParticleType = CTSParticleSystem.Type.Original;
	public static string mapData;
	public static string[] mapDataList;
	public static DReward advClearReward;
	public static List<DPromotionReward> promotionRewards;

	public static bool fromTitle;
	public static bool isFirstLoaded = true;
	public static bool isFirstAccessRegist;
	public static bool forceFinishPendingPurchases;
	public static bool openNoticeAndEvent;
	public static bool openStageReadyPopup;
	public static bool openCrazyReadyPopup;
	public static bool openReadyPopupRace2;
	public static bool openReadyPopupRace5;
	public static bool openRaceReplay;
	public static bool isAdvNextStage;
	public static bool isAdvRetry;
	public static bool isNewAdvStageOpen;
	public static bool isNewAdvChapterOpen;
	public static bool isFinalStageCleardFirst;

	public static bool leagueRestart;
	public static bool leagueRewardOpen;
	public static int prevLeagueRank;
	public static int prevLeagueScore;
	public static RowRaceReward prevLeagueReward;
	// Read only by the legacy LobbyBeginningPopup.
	public static object leagueReward;
	public static object prevLeagueInfo;
	#endregion

	/// <summary>
	/// Makes the stores that don't exist yet (existing ones keep their state) and reads the quality
	/// setting.
	/// </summary>
	public static void Init()
	{
		ED = new EventDispatcher();
		if (FRIENDS == null) FRIENDS = new DFriend();
		if (MONEY == null) MONEY = new DMoney();
		if (BATTERY == null) BATTERY = new DBattery();
		if (AD_TICKET == null) AD_TICKET = new DFreeAdTickets();
		if (BADGE == null) BADGE = new DBadge();
		if (SPIN == null) SPIN = new DSpin();
		if (EVENT == null) EVENT = new DEventList();
		if (LOBBY_ADV == null) LOBBY_ADV = new DAdventureLobby();
		if (LOBBY_CRA == null) LOBBY_CRA = new DCrazyLobby();
		if (LOBBY_RAC == null) LOBBY_RAC = new DRaceLobby();
		if (VISIT == null) VISIT = new DVisit();
		if (PRICE == null) PRICE = new DPriceTable();
		if (SERVER_TIME == null) SERVER_TIME = new DServerTime();
		if (NOTICE == null) NOTICE = new DNoticeList();
		if (UP_MO == null) UP_MO = new DUpMo();
		gameQuality = UserStorage.Setting.gameQuality;
	}

	/// <summary>
	/// Set once at the splash: NGUI reads its text from the downloaded localization file.
	/// </summary>
	public static void InitUnitySetting()
	{
		Localization.loadFunction = LoadLocalization;
	}

	public static bool IsKorea()
	{
		return UnityUtil.GetCountryCode() == "KR";
	}

	#region URLs
	public static string GetBundle(int _version, string _file)
	{
		return string.Format("{0}ab/{1}/{2}", CDN_HOST, _version, _file);
	}

	public static string GetChapterMap(string _file)
	{
		return CDN_HOST + "map/" + _file;
	}

	public static string GetGameTrack(string _file)
	{
		return CDN_HOST + "stage/" + _file;
	}
	#endregion

	/// <summary>
	/// NGUI's Localization.LoadFunction: the localization CSV PanelUpdate saved, or null (NGUI then
	/// reads Resources).
	/// </summary>
	public static byte[] LoadLocalization(string _path)
	{
		string path = Path.Combine(Application.persistentDataPath, "l10n");
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}
}
