using System.Collections.Generic;

/// <summary>
/// Sends the adventure stage result (GAME_STAGE_CLEAR) while the clear effects play; the game mode
/// then polls response, which stays null until the reply arrives.
/// </summary>
public class RequestAdventureClear
{
	public static Dictionary<string, object> response;

	#region Methods
	public static void Request()
	{
		response = null;
		RequestUtil.Api("GAME_STAGE_CLEAR", GetResultParam().ToForm(), (Dictionary<string, object> _json) => { SetOpenFlags(); response = _json; }, OnError);
	}

	/// <summary>
	/// A first clear opens the next stage; a chapter's last stage opens the next chapter, or is the last one there is.
	/// </summary>
	static void SetOpenFlags()
	{
		int stageID = G.LOBBY_ADV.stage.id;
		int chapterID = CubieUtil.GetChapterID(stageID);
		bool chapterEnd = stageID == CubieUtil.GetFinalStageID(chapterID);
		G.isNewAdvStageOpen = G.LOBBY_ADV.stage.isFirst;
		G.isNewAdvChapterOpen = G.isNewAdvStageOpen && chapterEnd && chapterID < G.LOBBY_ADV.chapterLimit;
		G.isFinalStageCleardFirst = G.isNewAdvStageOpen && chapterEnd && chapterID == G.LOBBY_ADV.chapterLimit;
	}

	/// <summary>
	/// The played stage and its result; also sent by RequestAdventureFail.
	/// </summary>
	public static DRequestParam GetResultParam()
	{
		DRequestParam request = new DRequestParam();
		request.Add("tx",		Game.txData);
		request.Add("pm",		(int)Game.gameMode);
		request.Add("stage",	G.LOBBY_ADV.stage.id);
		request.Add("car",		G.ME.car.pid);
		request.Add("pet",		G.ME.pet.pid);
		request.Add("boost",	Game.usedBoost);
		request.Add("score",	Game.result.score);
		request.Add("time",		Game.result.time.ToString("0.000"));
		request.Add("coin",		Game.result.coin);
		request.Add("star",		Game.result.star);
		request.Add("mission",	Game.result.mission);
		request.Add("heart",	Game.result.remainHeartNum);
		request.Add("lc",		Game.result.logCount);
		request.form.AddField("al", Game.result.actionLog);
		return request;
	}
	#endregion

	private static void OnError(TYPE_ERROR_MSG _type)
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
	}
}
