using System.Collections.Generic;

/// <summary>
/// Sends the cleared crazy stage (GAME_CRAZY_CLEAR) while the clear effects play; the game mode
/// then polls response, which stays null until the reply arrives.
/// </summary>
public class RequestCrazyClear
{
	public static Dictionary<string, object> response;

	public static void RequestInfo()
	{
		response = null;

		DRequestParam request = new DRequestParam();
		request.Add("tx",		Game.txData);
		request.Add("pm",		(int)Game.gameMode);
		request.Add("stage",	G.LOBBY_CRA.stage.id);
		request.Add("car",		G.ME.car.pid);
		request.Add("pet",		G.ME.pet.pid);
		request.Add("boost",	Game.usedBoost);
		request.Add("score",	Game.result.score);
		request.Add("time",		Game.result.time.ToString("0.000"));
		request.Add("coin",		Game.result.coin);
		request.Add("crazy",	G.LOBBY_CRA.id);
		request.Add("rvw",		Game.result.reviveWatch);
		request.Add("rvm",		Game.result.reviveMoney);
		request.Add("lc",		Game.result.logCount);
		request.form.AddField("al", Game.result.actionLog);

		RequestUtil.Api("GAME_CRAZY_CLEAR", request.ToForm(), (Dictionary<string, object> _json) => response = _json, OnError);
	}

	private static void OnError(TYPE_ERROR_MSG _type)
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
	}
}
