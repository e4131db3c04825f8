/*
 * Adventure-stage variant of the shared game-ready panel. RequestGameReady selects G.stageId in
 * the adventure lobby, sets up the social prompt, disables the rank tween and sends
 * "GAME_STAGE_READY". The reply updates the stage from "stage", then shows the stage number,
 * mission goal, rank list, boosters and stars, and checks several tutorial flows. The start
 * request sends the stage id and booster selection to "GAME_STAGE_INIT". On success game data is
 * built from the stage map and heart, and StartGame records pre-game progress before loading the
 * game scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameReadyStage : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageNum;
    [SerializeField] UILabel lblGoal;
    [SerializeField] StageStar stageStar;
    [SerializeField] GameObject checkMission;
    [SerializeField] AdvStageRank advStageRank;
    [SerializeField] TweenPosition rankTween;

    [SerializeField] GameObject facebookInfo;
    [SerializeField] GameObject facebookLogin;
    [SerializeField] UIButton btnFacebook;

    [SerializeField] GameObject invite;
    [SerializeField] UIButton btnInvitation;

    protected override void InitPanel()
    {
        base.InitPanel();

        // Rank and stars are cleared and the stage labels hidden here; they are shown again only
        // in HandleRequestGameReady.
        advStageRank.Reset();
        stageStar.Reset();
        stageStar.TurnOff();

        NGUITools.SetActive(lblStageNum.gameObject, false);
        NGUITools.SetActive(lblGoal.gameObject, false);
        NGUITools.SetActive(checkMission.gameObject, false);
    }

    protected override void InitGameMode()
    {
        // The mode comes from the current adventure stage rather than being fixed for this panel.
        Game.gameMode = G.LOBBY_ADV.stage.gameMode;
    }

    protected override void InitBatteryPopupType()
    {
        batteryPopupType = TYPE_POPUP.batteryNormal;
    }

    protected override TYPE_BATTERY GetBatteryType()
    {
        return TYPE_BATTERY.normal;
    }

    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // The stage is selected before the request, because the reply handler writes into
        // G.LOBBY_ADV.stage.
        G.LOBBY_ADV.SetStage(G.stageId);
        InitFacebookInfo();
        InitRank();

        DRequestParam rp = new DRequestParam();
        rp.Add("stage", G.stageId);

        RequestUtil.Api("GAME_STAGE_READY", rp.ToForm(), OnSuccess_RequestGameReady, OnError);
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> _json)
    {
        base.HandleRequestGameReady(_json);

        G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
        // isFirst is read only after the stage has been updated from the reply.
        Game.isFirstPlay = G.LOBBY_ADV.stage.isFirst;

        NGUITools.SetActive(lblStageNum.gameObject, true);
        // The text is the localized prefix, a space and the stage id.
        lblStageNum.text = Localization2.Get("@UI_0019") + " " + G.LOBBY_ADV.stage.id.ToString();

        InitGoal();
        SetRank(_json);

        InitBooster();
        stageStar.TurnOn(G.LOBBY_ADV.stage.star);

        // Six tutorial flows are checked in this order, after all panel content has been filled.
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideStageReadyStart);
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideStageReadyStart2);
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideStageReadyStart3);
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideBooster1);
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideBooster2);
        TG.Check_FlowTutorial(TG.TUTO_FLOW.guideBooster3);
    }

    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        booster.TrackBuy("ADV");

        DRequestParam rp = new DRequestParam();
        // Uses the id of the lobby stage, which RequestGameReady selected from G.stageId.
        rp.Add("stage", G.LOBBY_ADV.stage.id);
        rp.Add("boost", booster.GetBoosterInfoForServer());

        RequestUtil.Api("GAME_STAGE_INIT", rp.ToForm(), OnSuccess_RequestGameStart, OnError);
    }

    protected override void HandleRequestGameStart(Dictionary<string, object> _json)
    {
        G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
        Game.InitData(G.LOBBY_ADV.stage.map, G.LOBBY_ADV.stage.heart, _json);
    }

    protected override void StartGame()
    {
        // Before the scene change, the last played stage, total stars, chapter and a one-entry
        // list with the mission's clear flag are copied into storage and G.ME.
        UserStorage.Game.lastPlayedStageId = G.stageId;

        G.curPlayingAdvStage = G.stageId;

        G.ME.totalStarBeforAdv = G.ME.totalStar;
        G.ME.chapterIdBeforAdv = G.chapterId;
        G.ME.missionClearBeforeAdv = new List<bool>();
        G.ME.missionClearBeforeAdv.Add(G.LOBBY_ADV.stage.mission.isClear);

        SceneChanger.ChangeToGameLoading();
    }

    void InitGoal()
    {
        NGUITools.SetActive(lblGoal.gameObject, true);
        NGUITools.SetActive(checkMission.gameObject, G.LOBBY_ADV.stage.mission.isClear);

        string desc = string.Empty;
        {
            desc = G.LOBBY_ADV.stage.descMission;
        }

        lblGoal.text = desc;
    }

    void InitRank()
    {
        // The rank tween stays disabled until SetRank resets and plays it when the rank data
        // arrives.
        rankTween.enabled = false;
    }

    void SetRank(Dictionary<string, object> _json)
    {
        // "rankAll" is read as a list and "rankMe" as a dictionary; the as casts give null for any
        // other type.
        advStageRank.Init(_json["rankAll"] as List<object>, _json["rankMe"] as Dictionary<string, object>);

        rankTween.ResetToBeginning();
        rankTween.PlayForward();
    }

    void InitFacebookInfo()
    {
        NGUITools.SetActive(facebookInfo, false);
        NGUITools.SetActive(facebookLogin, false);
        NGUITools.SetActive(invite, false);

        // Three outcomes: not logged in shows the info and login button; logged in with no game
        // users shows the info and invite; otherwise all three stay hidden. Each click handler is
        // bound only in the branch that shows its button.
        if (!SocialPlatformManager.isFriendLoggedIn)
        {
            NGUITools.SetActive(facebookInfo, true);
            NGUITools.SetActive(facebookLogin, true);
            EventDelegate.Set(btnFacebook.onClick, OnClick_Facebook);
        }

        else if (G.FRIENDS.GetGameUsers().Count == 0)
        {
            NGUITools.SetActive(facebookInfo, true);
            NGUITools.SetActive(invite, true);
            EventDelegate.Set(btnInvitation.onClick, OnClick_Invite);
        }
    }

    void OnClick_Facebook()
    {
        SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(() =>
        {
            PanelSocialLoginConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
            panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
        });
    }

    public void OnClick_Invite()
    {
        // Unlike the race info panel, this one stays open after the friend list opens.
        PanelFriendList panel = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject) as PanelFriendList;
        panel.OpenInvitationTab();
    }
}
