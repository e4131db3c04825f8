using System;
using System.Collections.Generic;

/// <summary>
/// Sends the failed adventure stage (GAME_STAGE_FAIL) and answers (success, free retry offered,
/// coins earned, reply); without a reply the result screen still opens, with nothing earned.
/// </summary>
public class RequestAdventureFail
{
	public static void RequestInfo(Action<bool, bool, int, Dictionary<string, object>> _callback)
	{
		RequestUtil.Api("GAME_STAGE_FAIL", RequestAdventureClear.GetResultParam().ToForm(), (Dictionary<string, object> _json) => {
			bool retry = _json.Has("retry") && _json["retry"].ToString() == "1";
			int coin = _json.Has("coin") ? int.Parse(_json["coin"].ToString()) : 0;
			_callback(true, retry, coin, _json);
		}, (TYPE_ERROR_MSG _type) => _callback(false, false, 0, new Dictionary<string, object>()));
	}
}
