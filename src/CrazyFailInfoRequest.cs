/*
 * Sends the result of a failed crazy-mode run to the GAME_CRAZY_FAIL API while a mini loading
 * popup is shown. The form holds the run's stage, car, pet, boosters, score, time, coin, revive
 * counts and action log. A failed request closes the popup and goes back to the crazy lobby.
 */
using System.Collections.Generic;

public class CrazyFailInfoRequest
{
	public static void Request( System.Action<Dictionary<string, object>> _onSuccess )
	{
		PopupControl.ToggleMiniLoadingPopup( true );

		DRequestParam dRequestParam = new DRequestParam();
		
		dRequestParam.Add( "tx", Game.txData );
		dRequestParam.Add( "pm", (int)Game.gameMode );
		dRequestParam.Add( "stage", G.LOBBY_CRA.stage.id );
		dRequestParam.Add( "car", G.ME.car.pid );
		dRequestParam.Add( "pet", G.ME.pet.pid );
		dRequestParam.Add( "boost", Game.usedBoost );
		dRequestParam.Add( "score", Game.result.score );
		// Time is sent with three decimals; 12.3456 becomes "12.346".
		dRequestParam.Add( "time", Game.result.time.ToString( "0.000" ) );
		dRequestParam.Add( "coin", Game.result.coin );
		dRequestParam.Add( "crazy", G.LOBBY_CRA.id );
		dRequestParam.Add( "rvw", Game.result.reviveWatch );
		dRequestParam.Add( "rvm", Game.result.reviveMoney );
		dRequestParam.Add( "lc", Game.result.logCount );

		string file = Game.result.actionLog;
		// The action log goes straight into the underlying form instead of through Add.
		dRequestParam.form.AddField( "al", file );

		// On success only _onSuccess runs; Request itself does not close the loading popup.
		RequestUtil.Api( "GAME_CRAZY_FAIL", dRequestParam.ToForm(), _onSuccess, OnError );
	}

	private static void OnError( TYPE_ERROR_MSG _type )
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		SceneChanger.ChangeIntoLobby( LobbySceneType.Crazy );
	}
}
