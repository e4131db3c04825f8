/*
 * Runs the tutorial race. Scene setup registers game-over and game-end listeners, builds the
 * tutorial car and stage 1, and asks the server to initialise the tutorial. On success it fills
 * Game's shared state and continues into InitGameScene; on failure it returns to the intro scene.
 * InitControls spawns the car at the track's start sign, opens the tutorial UI and loading popup,
 * and points the camera; StartGame launches the race once the car has loaded. Finishing, dying,
 * exiting, and retry or exit from the pause panel all go through OnClear, which plays the clear
 * sequence and then moves to the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameModeTutorial : GameModeBase
{
    DCar tutorialCar;
    DAdventureStage stage;

    void Awake()
    {
        sceneType = TYPE_SCENE.GameAdventure;
        InitOnAwake(TYPE_GAME_MODE.tutorial);
    }

    protected override void InitScene()
    {
        base.InitScene();
        G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_OVER, OnEvent_GameOver);
        G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_END, OnEvent_GameEnd);
        // The tutorial always uses the fixed tutorial car pid, and its stage is stage 1 rather
        // than one picked in the lobby.
        tutorialCar = new DCar(G.TUTORIAL_CAR_PID, true);
        stage = new DAdventureStage(1);

        // The mini loading popup stays up until one of the two request callbacks hides it.
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam _fields = new DRequestParam();
        _fields.Add("car", tutorialCar.pid);
        RequestUtil.Api("GAME_TUTORIAL_INIT", _fields.ToForm(), InitScene_Complete, InitScene_Error);
    }

    private void InitScene_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        SceneChanger.ChangeToIntro();
    }

    private void InitScene_Complete(Dictionary<string, object> _json)
    {
        // The stage must be updated from the response before InitData, because InitData reads
        // stage.map and stage.heart.
        stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
        Game.InitData(stage.map, stage.heart, _json);
        Game.gameMode = gameMode;
        Game.car = this.tutorialCar;
        PopupControl.ToggleMiniLoadingPopup(false);
        InitGameScene();
    }

    protected override void InitControls()
    {
        base.InitControls();
        mgrScore = new ScoreManager(this);
        mgrScore.Init();
        mgrMission = new MissionManager(this);
        mgrMission.Init();
        // 차 생성.
        GameObject _obj = ResourceUtil.CreateGameObject(null, PrefabUtil.GetCarModel(this.tutorialCar.mid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetCarBundleName(this.tutorialCar.mid));
        // The car and the camera target both use the track's start sign, so the car spawns where
        // the camera is already looking.
        _obj.transform.position = mgrTrack.startSignTransform.position;
        _obj.transform.rotation = Quaternion.identity;
        _obj.name = "Car";
        // 차 초기화.
        ctlCar = _obj.GetComponent<CarActor>();
        ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);
        // UI 생성
        ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiTutorial, GameObject.Find("_GamePlayUI"), this.gameObject) as PanelGameUiBase;
        ctlBaseUI.Init(this);
        // 카메라 설정.
        ctlCamera = this.GetComponentInChildren<Camera>().GetComponent<GameCamera>();
        ctlCamera.SetFollowTarget(mgrTrack.startSignTransform, TYPE_CAMERA_TARGET.actor);

        // InitControls_End runs only when the tutorial loading popup closes itself after its timed
        // delay.
        SetStageLoadCompleted();

        ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingTutorial, GameObject.Find("_GamePlayUI"), this.gameObject);
        ctlStageLoading.OnClosePanel = InitControls_End;
        (ctlStageLoading as PanelGameLoadingTutorial).CloseAfterForSeconds();
    }

    protected override bool StartGame()
    {
        // Repeated calls after the race has started return true without starting it again.
        if (isStarted)
        {
            return true;
        }

        // Returns false while the car is missing or still loading, so the race never starts
        // without a loaded car.
        if (ctlCar == null || !ctlCar.isLoaded)
        {
            return false;
        }

        ctlCar.StartRace(roadPath, mode);
        mgrTrack.StartRace();
        isStarted = true;

        (ctlBaseUI as PanelGameUiTutorial).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax);
        ctlBaseUI.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);
        return true;
    }
		
	private void OnEvent_GameEnd(EGameEvent _e)
    {
        // The car is told the game is over before OnClear disables the controls and starts the
        // clear sequence.
        ctlCar.OnGameOver(true);
        OnClear();
    }

    protected override void OnClear()
    {
        base.OnClear();
        // Clearing the ready flag and setting isClear mark the run as finished for the rest of the
        // game code.
        Game.isReady = false;
        this.isClear = true;
        ctlBaseUI.ToggleCarControls(false);
        StartCoroutine(StartClearGFX());
    }

    IEnumerator StartClearGFX()
    {
        // The camera stops following the car so the car can drive on through the exit.
        ctlCamera.SetFollowTarget(null, TYPE_CAMERA_TARGET.actor);
        PanelGameClearShow _clearPanel = PopupControl.OpenPopup(TYPE_POPUP.gameClearShow, gameObject) as PanelGameClearShow;
        _clearPanel.Init(this.perfectClearChecker.IsPerfectClear());
        // 배경음 페이드 아웃.
        SingletonMB<SoundManager>.instance.FadeOutBgm();
        // Fanfare 재생.
        G.ED.DispatchEvent<EGameEvent>(EventCreator.FireSignResultFanfare());
        // Timing from the fanfare: the finish door opens 0.3 s later, and the title scene loads
        // 1.5 s after that, about 1.8 s in total.
        yield return new WaitForSeconds(0.3f);
        // 피니쉬 지점 출구 열기.
        mgrTrack.endDoor.PlayAnimation_Slot();
        yield return new WaitForSeconds(1.5f);
        // 타이틀로 이동.
        SceneChanger.ChangeToTitle();
    }

    /// <summary>
    /// In the tutorial, dying still ends as a clear, so the player can't fail the run.
    /// </summary>
    protected override void OnDead()
    {
        base.OnDead();
        OnClear();
    }

    void OnExit()
    {
        OnClear();
    }

    /// <summary>
    /// Retry and exit from the pause panel also just finish the tutorial as a clear.
    /// </summary>
    protected override void OnClick_RetryInPausePanel(EUIEvent _e)
    {
        OnClear();
    }

    protected override void OnClick_ExitInGame(EUIEvent _e)
    {
        OnClear();
    }
}
