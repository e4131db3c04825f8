/*
 * League-race variant of the shared game-ready panel. SetLeague stores the league id, looks up its
 * TableRaceLeague row and shows that row's trophy icon, with a scale tween, and its name. The
 * ready request goes to "GAME_RACE5_READY", and the start request sends the league id and booster
 * selection to "GAME_RACE5_INIT". On success the race lobby is updated from "rac" and game data is
 * built from the race stage. StartGame saves the pre-race score and loads the game scene. Game
 * mode and battery type are fixed to race.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameReadyPvp5B : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageGoal;
    [SerializeField] UILabel lblTitle;
    [SerializeField] UISprite imgTrophy;
    [SerializeField] TweenScale tweenTrophy;

    /// <summary>
    /// Stays 1 if SetLeague is never called; it is both the TableRaceLeague lookup key and the
    /// "league" value sent by RequestGameStart.
    /// </summary>
    int leagueId = 1;

    public void SetLeague(int _leagueId)
    {
        leagueId = _leagueId;
        RowRaceLeague info = Singleton<TableRaceLeague>.instance.GetInfo(leagueId);

        NGUITools.SetActive(imgTrophy.gameObject, true);
        imgTrophy.spriteName = info.icon;

        // The tween is reset before playing, so the trophy animates again on every SetLeague call.
        tweenTrophy.ResetToBeginning();
        tweenTrophy.PlayForward();

        lblTitle.text = info.name;
    }

    protected override void InitPanel()
    {
        base.InitPanel();

        lblStageGoal.gameObject.SetActive(true);
        lblStageGoal.text = string.Format("{0}", G.LOBBY_RAC.score);
    }

    protected override void InitGameMode()
    {
        Game.gameMode = TYPE_GAME_MODE.race;
    }

    protected override void InitBatteryPopupType()
    {
        batteryPopupType = TYPE_POPUP.batteryRace;
    }

    protected override TYPE_BATTERY GetBatteryType()
    {
        return TYPE_BATTERY.race;
    }

    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        RequestUtil.Api("GAME_RACE5_READY", OnSuccess_RequestGameReady, OnError);
    }

    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        booster.TrackBuy("RAC5");

        DRequestParam rp = new DRequestParam();
        rp.Add("league", leagueId);
        rp.Add("boost", booster.GetBoosterInfoForServer());

        RequestUtil.Api("GAME_RACE5_INIT", rp.ToForm(), OnSuccess_RequestGameStart, OnError);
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
        // Game mode is set to race here as well as in InitGameMode.
        Game.gameMode = TYPE_GAME_MODE.race;
        SceneChanger.ChangeToGameLoading();
    }

    protected override void OnShow()
    {
        G.DispatchEvent(EventCreator.OpenRaceReadyPopup());
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> _json)
    {
        base.HandleRequestGameReady(_json);
        InitBooster();

        // The tutorial check runs after the boosters have been set up from the ready reply.
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideRaceReadyStart);
    }
}
