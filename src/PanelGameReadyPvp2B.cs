/*
 * Race-2 variant of the shared game-ready panel; it fills the base class steps with race-specific
 * requests. Init must set the race type and rtid before the start request, because
 * RequestGameStart sends both to "GAME_RACE2_INIT" with the booster selection. On start success
 * the race lobby is refreshed from "rac", the league-play flag is set and game data is built from
 * the race stage map and heart. StartGame then saves the score before the race and loads the game
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameReadyPvp2B : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageGoal;
    [SerializeField] TweenScale tweenVS;

    TYPE_PVP pvpType;
    string rtid;

    public void Init(TYPE_PVP _pvpType, string _rtid)
    {
        pvpType = _pvpType;
        rtid = _rtid;
    }

    protected override void InitPanel()
    {
        base.InitPanel();

        InitRacePoint();

        tweenVS.ResetToBeginning();
        tweenVS.PlayForward();
    }

    /// <summary>
    /// Game mode is left unchanged here; StartGame sets it to race just before the scene change.
    /// </summary>
    protected override void InitGameMode()
    {
    }

    protected override void InitBatteryPopupType()
    {
        batteryPopupType = TYPE_POPUP.batteryRace;
    }

    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        RequestUtil.Api("GAME_RACE2_READY", OnSuccess_RequestGameReady, OnError);
    }

    protected override void OnShow()
    {
        G.DispatchEvent(EventCreator.OpenRaceReadyPopup());
    }

    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // Booster purchases are tracked under "RAC2" before the start request is sent.
        booster.TrackBuy("RAC2");

        DRequestParam rp = new DRequestParam();
        rp.Add("boost", booster.GetBoosterInfoForServer());
        rp.Add("raceType", (int)pvpType);
        rp.Add("rtid", rtid);

        RequestUtil.Api("GAME_RACE2_INIT", rp.ToForm(), OnSuccess_RequestGameStart, OnError);
    }

    protected override void HandleRequestGameStart(Dictionary<string, object> _json)
    {
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        UserStorage.Game.leaguePlay = true;
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, _json);
    }

    protected override void StartGame()
    {
        G.ME.rankPointBeforeRace = G.ME.racScore;
        Game.gameMode = TYPE_GAME_MODE.race;
        SceneChanger.ChangeToGameLoading();
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> _json)
    {
        base.HandleRequestGameReady(_json);
        InitBooster();
    }

    /// <summary>
    /// The battery check always passes for this panel.
    /// </summary>
    protected override bool CheckBattery()
    {
        return true;
    }

    void InitRacePoint ()
    {
        NGUITools.SetActive(lblStageGoal.gameObject, true);
        // Shows the current race score from the race lobby.
        lblStageGoal.text = string.Format("{0}", G.LOBBY_RAC.score);
    }
}
