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
		RequestUtil.Api("GAME_STAGE_CLEAR", GetResultParam().ToForm(), (Dictionary<string, object> _json) => { G.isNewAdvStageOpen = G.LOBBY_ADV.stage.isFirst; response = _json; }, OnError);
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
