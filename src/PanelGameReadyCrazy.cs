/*
 * Ready panel for crazy mode, built on the base class's ready/start sequence. Its ready request
 * sends the current G.LOBBY_CRA id to GAME_CRAZY_READY and refreshes that stage from the response.
 * The start request sends the id plus the booster choice to GAME_CRAZY_INIT. The result then feeds
 * Game.InitData before the scene switches to game loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameReadyCrazy : PanelGameReadyBase 
{
    #region mono
    [SerializeField]
    private UILabel lblStageNum;
    [SerializeField]
    private ProgressState_Crazy progressState;
	#endregion
	
	protected override void InitPanel()
	{
		// The base runs first, sending the ready request. The labels are filled from G.LOBBY_CRA
		// as it stands at that moment.
		base.InitPanel();
		lblStageNum.text = G.LOBBY_CRA.name;
		progressState.Init(G.LOBBY_CRA.stageToClear);
	}
	
	protected override void InitGameMode()
	{
		Game.gameMode = TYPE_GAME_MODE.crazy;
	}
	
	protected override void InitBatteryPopupType()
	{
		batteryPopupType = TYPE_POPUP.batteryCrazy;
	}
	
	#region callback networking
	
	protected override TYPE_BATTERY GetBatteryType()
	{
		return TYPE_BATTERY.crazy;
	}
	
	protected override void RequestGameReady()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		
		var param = new DRequestParam();
		param.Add ("crazy", G.LOBBY_CRA.id);
		
		RequestUtil.Api ("GAME_CRAZY_READY", 
		                 param.ToForm(), 
		                 OnSuccess_RequestGameReady,
		                 OnError);
	}
	
	#region request game start
	
	protected override void HandleRequestGameReady(Dictionary<string, object> _json)
	{
		base.HandleRequestGameReady(_json);

		// The response's "stage" object updates G.LOBBY_CRA before boosters are set up and the
		// tutorial check runs.
		G.LOBBY_CRA.UpdateByJson(_json["stage"] as Dictionary<string, object>);
		
		InitBooster();
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideCrazyReadyStart);
	}
	
	protected override void RequestGameStart()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		
		// Booster purchases are tracked under "CRA" before the request is sent.
		booster.TrackBuy("CRA");
		
		var param = new DRequestParam();
		param.Add ("crazy", G.LOBBY_CRA.id);
		param.Add ("boost", booster.GetBoosterInfoForServer());
		RequestUtil.Api (	"GAME_CRAZY_INIT",
		                 param.ToForm(),
		                 OnSuccess_RequestGameStart,
		                 OnError );
	}
	
	protected override void HandleRequestGameStart(Dictionary<string, object> _json)
	{
		// The stage is refreshed first, so Game.InitData gets the map and heart values from the
		// start response.
		G.LOBBY_CRA.UpdateByJson(_json["stage"] as Dictionary<string, object>);
		
		Game.InitData(G.LOBBY_CRA.stage.map, G.LOBBY_CRA.stage.heart, _json);
	}
	
	protected override void StartGame()
	{
		Game.gameMode = TYPE_GAME_MODE.crazy;
		
		SceneChanger.ChangeToGameLoading();
	}
	#endregion
	
	#endregion
	
}
