/*
 * Three game modes share one lifecycle: a crazy stage with a single car, a race against recorded
 * ghost users, and a replay that plays only those ghosts. Each sets its scene type and mode in
 * Awake, registers event handlers and analytics in InitScene, then builds the cars, ghosts and
 * gameplay UI in InitControls. InitControls ends by opening a loading popup whose close callback
 * is InitControls_End and by marking the stage loaded. StartGame returns false until the needed
 * actors report loaded, and once started it returns true without starting anything again. The
 * crazy and race modes fill Game.result on clear or death, stop any recording, ask the server for
 * result data and open a result panel; once that panel finishes opening, tweens, UI, track, ghosts
 * and car are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Crazy-stage mode with one player car and an energy gauge; a run counts as cleared only if energy
/// is left when GAME_END arrives.
/// </summary>
public class GameModeCrazy : GameModeBase {
	private void Awake() {
		sceneType = TYPE_SCENE.GameCrazy;
		InitOnAwake(TYPE_GAME_MODE.crazy);
	}

	// 게임씬 초기화
	protected override void  InitScene() {
		base.InitScene();

		// The game over, battery revive and revive handlers are not declared in this class, so
		// they come from GameModeBase; game end and popup opening are handled below.
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_OVER, OnEvent_GameOver);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.BATTERY_REVIVE, OnEvent_BatteryRevive);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.REVIVE, OnEvent_Revive);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_END, OnEvent_GameEnd);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);

		InitGameScene();

        AnalyticService.TrackCrazyPlaying(G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear);
        // One "KEY_2" use is logged per session, keyed by the numeric stage id.
        AnalyticService.TrackUse("KEY_2", 1, G.stageId.ToString());

        // For example, id 3 and stageToClear 5 give "CRA_3_5"; each booster flagged in Game is
        // logged once against that id.
        string containerId = string.Format("CRA_{0}_{1}", G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear);
        if (Game.useBooster1) {
            AnalyticService.TrackUse("BOOSTER_1", 1, containerId);
        }
        if (Game.useBooster2) {
            AnalyticService.TrackUse("BOOSTER_2", 1, containerId);
        }
        if (Game.useBooster3) {
            AnalyticService.TrackUse("BOOSTER_3", 1, containerId);
        }

        SingletonMB2<InGameTutorialControl>.instance.ResetId();
    }

	protected override void InitControls() {
		base.InitControls();

		// The score and mission managers are rebuilt on every InitControls, after the base setup
		// that supplies mgrTrack and roadPath.
		mgrScore = new ScoreManager(this);
		mgrScore.Init();

		mgrMission = new MissionManager(this);
		mgrMission.Init();

		// The player's car model is created from its own asset bundle, then placed on the track's
		// start sign with no rotation.
		var curCarObj = ResourceUtil.CreateGameObject(null, 
		                                              PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.actor),
                                                      AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        curCarObj.transform.position = mgrTrack.startSignTransform.position;
        curCarObj.transform.rotation = Quaternion.identity;
        curCarObj.name = "Car";

		// ctlCar is what StartGame, the result code and teardown all use, so it must be assigned
		// here before any of them run.
		var actorCar = curCarObj.GetComponent<CarActor>();
		actorCar.Init(this, mgrTrack.startSignTransform, G.ME);
		ctlCar = actorCar;

		// The UI opens under the "_GamePlayUI" object and is seeded with the car's current and
		// maximum energy, and its skill button is bound to the car's active ability.
		var panelCrazyUi = PopupControl.OpenPopup(TYPE_POPUP.gameUiCrazy, GameObject.Find ("_GamePlayUI"), gameObject) as PanelGameUiBase;
		panelCrazyUi.Init(this);
		(panelCrazyUi as PanelGameUiCrazy).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax);
		panelCrazyUi.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);
		ctlBaseUI = panelCrazyUi;

		actorCar.CreateRoadPathManager(roadPath);

		// Both branches do the same work; with preloading on, it waits until ResourcePreLoader
		// finishes. The loading popup calls InitControls_End when it closes, and it is told to
		// close itself after a delay.
		if (UserStorage.Setting.preload)
		{
            ResourcePreLoader.Get().Load(GetPreloadingTarget(), () =>
            {
                ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingCrazy, GameObject.Find("_GamePlayUI"), gameObject);
                ctlStageLoading.OnClosePanel = InitControls_End;
                (ctlStageLoading as PanelGameLoadingCrazy).CloseAfterForSeconds();
                SetStageLoadCompleted();
                PopupControl.CloseLoadingPopup();
            });
		}
        else
        {
            ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingCrazy, GameObject.Find("_GamePlayUI"), gameObject);
            ctlStageLoading.OnClosePanel = InitControls_End;
            (ctlStageLoading as PanelGameLoadingCrazy).CloseAfterForSeconds();
            SetStageLoadCompleted();
            PopupControl.CloseLoadingPopup();
		}
	}

	/// <summary>
	/// The car starts before the track. Returning false while the car is missing or still loading
	/// lets the caller try again later.
	/// </summary>
	protected override bool StartGame() {
		if (isStarted) return true;
		if (ctlCar == null || ctlCar.isLoaded == false) return false;

		ctlCar.StartRace(roadPath, mode);
		mgrTrack.StartRace();
		isStarted = true;

		return true;
	}

	#region ::::::::::: 이벤트 처리 :::::::::::

	/// <summary>
	/// The car is told the game ended in every case, but OnClear runs only when energy is above
	/// zero.
	/// </summary>
	private void OnEvent_GameEnd(EGameEvent _e)
	{
		ctlCar.OnGameOver(true);

		if (ctlCar.ctlParam.energy.remains > 0) {
			OnClear();
		}
	}

	/// <summary>
	/// Runs the base clear first, then broadcasts the in-game clear, drops readiness and locks the
	/// car controls before building the result.
	/// </summary>
	protected override void OnClear() {
		base.OnClear ();

		G.DispatchEvent( EventCreator.InGameClear() );
			
		Game.isReady = false;
		isClear = true;
		ctlBaseUI.ToggleCarControls(false);
		
		ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Clear, false);

		// The final score combines the raw score, the lap bonus and the count of the track's great
		// signs; the result also takes lap time, coins and remaining hearts.
		var finalGameScore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
		Game.result.Init(finalGameScore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(true, G.stageId.ToString()));
		// logCount is the logger count, a comma, then the max combo; a count of 42 and a combo of
		// 17 give "42,17".
		Game.result.logCount = ctlCar.ctlLogger.GetCountEx()  + "," + Game.result.comboMax.ToString();

		// Crazy mode keeps no ghost recording: any recorded data is discarded.
		if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable) {
			ctlCar.ghostRec.ClearData();
		}

        // Time is sent as whole milliseconds; 12.3456 s gives 12345.
        AnalyticService.TrackCrazyClear(G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear, true, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000));

		// The response to this request is polled by StartClearGFX before the clear panel opens.
		RequestCrazyClear.RequestInfo();

        StartCoroutine(StartClearGFX());
    }

    /// <summary>
    /// Stops the camera following, shows the clear banner with the perfect-clear flag, fades the
    /// music, plays the fanfare, then waits 0.3 s for the end-door animation and 1.5 s more.
    /// </summary>
    private IEnumerator StartClearGFX()
	{
        ctlCamera.SetFollowTarget(null, TYPE_CAMERA_TARGET.actor);
        PanelGameClearShow _clearPanel = PopupControl.OpenPopup(TYPE_POPUP.gameClearShow, gameObject) as PanelGameClearShow;
        _clearPanel.Init(perfectClearChecker.IsPerfectClear());
        
        SingletonMB<SoundManager>.instance.FadeOutBgm();
        G.ED.DispatchEvent(EventCreator.FireSignResultFanfare());
        yield return new WaitForSeconds(0.3f);
        mgrTrack.endDoor.PlayAnimation_Slot();
        yield return new WaitForSeconds(1.5f);

        // An active recording is stopped and tagged with status, crazy id pair, stage, score,
        // combo and time.
        if(EveryplayControl.IsRecordStarted())
        {
            Dictionary<string, object> eventArguments = new Dictionary<string, object>();
            eventArguments.Add("status", "CLEAR");
            eventArguments.Add("crazy", string.Format("{0}-{1}", G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear));
            eventArguments.Add("stage", G.LOBBY_CRA.stage.id);
            eventArguments.Add("score", Game.result.score);
            eventArguments.Add("combo", Game.result.comboMax);
            eventArguments.Add("time", Game.result.time);
            EveryplayControl.StopRecording(eventArguments);
        }
        // Checks once per frame end and has no time limit; the panel opens only after the clear
        // response is non-null.
        while (true) {
            yield return new WaitForEndOfFrame();
            if (RequestCrazyClear.response != null) {
                PanelGameClearCrazy _panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearCrazy) as PanelGameClearCrazy;
				_panel.Init(RequestCrazyClear.response);
                break;
            }
        }
	}

	/// <summary>
	/// Marks the crazy lobby as failed on this stage id, then builds the result like OnClear but
	/// with a false success flag, no clear animation and no in-game clear event.
	/// </summary>
	protected override void OnDead() {
		base.OnDead();

		DCrazyLobby.IsCrazyFailed = true;
		DCrazyLobby.FailedCrazyID = G.LOBBY_CRA.stage.id;

		Game.isReady = false;
		isClear = false;

		ctlBaseUI.ToggleCarControls(false);
		
		var finalGameScore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
		Game.result.Init(finalGameScore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(false, G.stageId.ToString()));
		Game.result.logCount = ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax.ToString();

		if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable) {
			ctlCar.ghostRec.ClearData();
		}

        AnalyticService.TrackCrazyClear(G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear, false, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000));

        if (EveryplayControl.IsRecordStarted())
        {
            Dictionary<string, object> eventArguments = new Dictionary<string, object>();
            eventArguments.Add("status", "FAIL");
            eventArguments.Add("crazy", string.Format("{0}-{1}", G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear));
            eventArguments.Add("stage", G.LOBBY_CRA.stage.id);
            eventArguments.Add("score", Game.result.score);
            eventArguments.Add("combo", Game.result.comboMax);
            eventArguments.Add("time", Game.result.time);
            EveryplayControl.StopRecording(eventArguments);
        }

        // The fail panel opens only when this request succeeds.
        CrazyFailInfoRequest.Request(OnSuccess_CrazyFailInfoRequest);
	}

	/// <summary>
	/// Hides the mini loading popup before opening the fail panel with the server's data.
	/// </summary>
	private void OnSuccess_CrazyFailInfoRequest(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
		PanelGameFailCrazy panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailCrazy) as PanelGameFailCrazy;
		panel.Init(_json);
	}

	/// <summary>
	/// When the clear or fail panel finishes opening, tweens are cleared first, then the UI, track
	/// and car are destroyed.
	/// </summary>
	private void OnEndOpeningWholePopup(EUIEvent _e) {
		switch(_e.popupType) {
		case TYPE_POPUP.gameClearCrazy:
		case TYPE_POPUP.gameFailCrazy:
			CTSTween.Clear();
            ctlBaseUI.DestroyWithoutTween();
			mgrTrack.DestroyTrack();
			ctlCar.Destroy();
			break;
		}
	}

	/// <summary>
	/// Both retry and exit are recorded as a death, with the fail result, the fail request and the
	/// fail panel.
	/// </summary>
	protected override void OnClick_RetryInPausePanel(EUIEvent _e) {
		OnDead();
	}

	protected override void OnClick_ExitInGame(EUIEvent _e) {
		OnDead();
	}

	#endregion
}

/// <summary>
/// Race mode against ghost users; the player's rank is one more than the number of ghosts that
/// finished first.
/// </summary>
public class GameModeRace : GameModeBase
{
	/// <summary>
	/// Added as a component in InitControls; StartGame also waits for it to finish loading.
	/// </summary>
	private GhostManager mgrGhost;

	private void Awake()
	{
		sceneType = TYPE_SCENE.GameRace;
		InitOnAwake(TYPE_GAME_MODE.race);
	}

	// 게임씬 초기화
	protected override void  InitScene() {
		base.InitScene();

		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_OVER, OnEvent_GameOver);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.BATTERY_REVIVE, OnEvent_BatteryRevive);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_END, OnEvent_GameEnd);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
		// Unlike crazy mode, there is no revive listener, and closing the loading popup is also
		// watched so that track and ghosts can be shown.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);
	    
        InitGameScene();

        string containerId = string.Empty;
        // Only five-player races log a "KEY_3" use; the container id is "RAC5_league_stage" here
        // and "RAC2_type_stage" otherwise.
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.vs5)
        {
            AnalyticService.TrackRace5Playing(G.LOBBY_RAC.stage.leagueId, G.LOBBY_RAC.stage.id);
            AnalyticService.TrackUse("KEY_3", 1, G.stageId.ToString());
            containerId = string.Format("RAC5_{0}_{1}", G.LOBBY_RAC.stage.leagueId, G.LOBBY_RAC.stage.id);
        }
        else
        {
            AnalyticService.TrackRace2Playing(G.LOBBY_RAC.stage.type, G.LOBBY_RAC.stage.id);
            containerId = string.Format("RAC2_{0}_{1}", G.LOBBY_RAC.stage.type, G.LOBBY_RAC.stage.id);
        }
        if (Game.useBooster1)
        {
            AnalyticService.TrackUse("BOOSTER_1", 1, containerId);
        }
        if (Game.useBooster2)
        {
            AnalyticService.TrackUse("BOOSTER_2", 1, containerId);
        }
        if (Game.useBooster3)
        {
            AnalyticService.TrackUse("BOOSTER_3", 1, containerId);
        }

        SingletonMB2<InGameTutorialControl>.instance.ResetId();
	}

	/// <summary>
	/// Lists the asset bundles to load: the player's car and pet if present, then each ghost's car
	/// and pet, added only if that name is not listed yet, so two ghosts on the same car give one
	/// entry. Returns an empty list when G.ME is null.
	/// </summary>
	protected override List<string> GetUnitBundles()
	{
		List<string> tempUnitBundles = new List<string>();

		if (G.ME == null)
			return tempUnitBundles;

		if (G.ME.car != null)
			tempUnitBundles.Add(AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
		if (G.ME.pet != null)
			tempUnitBundles.Add(AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid));

		int ghostCount = G.LOBBY_RAC.stage.ghostUsers.Count;
		for (int i = 0; i < ghostCount; i++)
		{
			DUser user = G.LOBBY_RAC.stage.ghostUsers[i];

			string tempString = string.Empty;

			tempString = AssetBundleSettings.instance.GetCarBundleName(user.carMid);
			if (tempUnitBundles.IndexOf(tempString) == -1)
				tempUnitBundles.Add(tempString);

			tempString = AssetBundleSettings.instance.GetPetBundleName(user.petMid);
			if (tempUnitBundles.IndexOf(tempString) == -1)
				tempUnitBundles.Add(tempString);
		}

		return tempUnitBundles;
	}

	protected override void InitControls() {
		base.InitControls();

		mgrScore = new ScoreManager(this);
		mgrScore.Init();

		mgrMission = new MissionManager(this);
		mgrMission.Init();

		var curCarObj = ResourceUtil.CreateGameObject(null, 
		                                              PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.actor),
                                                      AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        curCarObj.transform.position = mgrTrack.startSignTransform.position;
        curCarObj.transform.rotation = Quaternion.identity;
        curCarObj.name = "Car";

		var actorCar = curCarObj.GetComponent<CarActor>();
		actorCar.Init(this, mgrTrack.startSignTransform, G.ME);
		ctlCar = actorCar;

		// ghost 붙이기
		mgrGhost = gameObject.AddComponent<GhostManager>();
		// The ghosts are set up before the UI because the UI's Init takes mgrGhost.userCars.
		mgrGhost.Init (this, roadPath);

		var panelBase = PopupControl.OpenPopup(TYPE_POPUP.gameUiRace, GameObject.Find ("_GamePlayUI"), gameObject) as PanelGameUiRace;
		panelBase.Init(this, mgrGhost.userCars);
		ctlBaseUI = panelBase;
		(ctlBaseUI as PanelGameUiRace).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax);
		ctlBaseUI.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);

		actorCar.CreateRoadPathManager(roadPath);
		// The player car and the ghosts each get their own road path manager on the same path.
		mgrGhost.CreateRoadPathManager(roadPath);

		// The loading popup type depends on five-player or two-player. Unlike crazy mode, the
		// popup gets no timed close, and the global loading popup is closed in
		// OnEndOpeningWholePopup instead.
		if (UserStorage.Setting.preload)
		{
            ResourcePreLoader.Get().Load(GetPreloadingTarget(), () =>
            {
                ctlStageLoading = PopupControl.OpenPopup(G.LOBBY_RAC.stage.type == TYPE_PVP.vs5 ? TYPE_POPUP.gameLoadingRace5 : TYPE_POPUP.gameLoadingRace2, GameObject.Find("_GamePlayUI"), gameObject);
                ctlStageLoading.OnClosePanel = InitControls_End;
                SetStageLoadCompleted();
            });
		}
        else
        {
            ctlStageLoading = PopupControl.OpenPopup(G.LOBBY_RAC.stage.type == TYPE_PVP.vs5 ? TYPE_POPUP.gameLoadingRace5 : TYPE_POPUP.gameLoadingRace2, GameObject.Find("_GamePlayUI"), gameObject);
            ctlStageLoading.OnClosePanel = InitControls_End;
            SetStageLoadCompleted();
		}
	}

	/// <summary>
	/// Both the car and the ghosts must be loaded; ghosts start first, then the car and the track.
	/// </summary>
	protected override bool StartGame() {
		if (isStarted) return true;
		if (ctlCar == null || ctlCar.isLoaded == false) return false;
		if (mgrGhost.isLoaded == false) return false;

		mgrGhost.StartRace(roadPath, mode);
		ctlCar.StartRace(roadPath, mode);
		mgrTrack.StartRace();

		isStarted = true;

		return true;
	}

	/// <summary>
	/// Returns the base list unchanged.
	/// </summary>
	protected override List<GameObject> GetPreloadingTarget()
	{
		List<GameObject> tempList = base.GetPreloadingTarget();

		return tempList;
	}

	#region ::::::::::: 이벤트 처리 :::::::::::

	private void OnEvent_GameEnd(EGameEvent _e)
	{
		ctlCar.OnGameOver(true);

		if (ctlCar.ctlParam.energy.remains > 0) {
			OnClear(true);
		}
	}

	/// <summary>
	/// Shared by clear and death; the base OnClear runs only on a clear, and everything after it
	/// runs in both cases.
	/// </summary>
	private void OnClear(bool _isClear) {
		if (_isClear) {
			OnClear ();
		}
		
		Game.isReady = false;
		isClear = _isClear;
		ctlBaseUI.ToggleCarControls(false);

		var finalGameScore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
		Game.result.Init(finalGameScore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(isClear, G.stageId.ToString()));
		Game.result.logCount = ctlCar.ctlLogger.GetCountEx()  + "," + Game.result.comboMax.ToString();
		// On a clear, with 2 ghosts already finished, rank is 3; on death, rank is ghostMax + 1,
		// so a ghostMax of 4 gives 5.
		Game.result.rank = _isClear ? mgrGhost.finished + 1 : (G.LOBBY_RAC.stage.ghostMax + 1);
		Game.result.isDead = !_isClear;

		if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable) {
			// Ghost data is kept as UTF-8 bytes only on a clear; the recorder is emptied either
			// way.
			if (_isClear)
                Game.result.ghost = Encoding.UTF8.GetBytes(ctlCar.ghostRec.GetGhostData());

			ctlCar.ghostRec.ClearData();
		}

        // Ranks 1 to 3 play the clear animation in both race types, while the two-player result
        // panel counts only rank 1 as a win.
        ctlCar.bodyAnim.ForcePlay(Game.result.rank <= 3 ? TYPE_CAR_BODY_EXTRA_ANIM.Clear : TYPE_CAR_BODY_EXTRA_ANIM.Cry, false);

        if (G.LOBBY_RAC.stage.type == TYPE_PVP.vs5)
            AnalyticService.TrackRace5Clear(G.LOBBY_RAC.stage.leagueId, G.LOBBY_RAC.stage.id, _isClear, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000), Game.result.rank);
        else
            AnalyticService.TrackRace2Clear(G.LOBBY_RAC.stage.type, G.LOBBY_RAC.stage.id, _isClear, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000), Game.result.rank, G.LOBBY_RAC.stage.turn);

        if (EveryplayControl.IsRecordStarted())
        {
            Dictionary<string, object> eventArguments = new Dictionary<string, object>();
            eventArguments.Add("status", _isClear ? "CLEAR" : "FAIL");
            eventArguments.Add("stage", G.LOBBY_RAC.stage.id);
            eventArguments.Add("score", Game.result.score);
            eventArguments.Add("combo", Game.result.comboMax);
            eventArguments.Add("time", Game.result.time);
            EveryplayControl.StopRecording(eventArguments);
        }

		// Unlike crazy mode, the in-game clear event is sent on death as well.
		G.DispatchEvent( EventCreator.InGameClear() );

		// The request depends on race type; any error hides the mini loader and returns to the
		// race lobby.
		if (G.LOBBY_RAC.stage.type == TYPE_PVP.vs5) {
			Race5ClearInfoRequest.Request(OnSuccess_RequestClearInfoRace5, OnError_RequestClearInfo);
        }
		else {
			Race2ClearInfoRequest.Request(OnSuccess_RequestClearInfoRace2, OnError_RequestClearInfo);
		}
	}

	private void OnError_RequestClearInfo(TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);
		SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
	}
	
	/// <summary>
	/// Rank, not isClear, picks the panel: ranks up to 3 get the clear panel. isClear is passed on
	/// to the panel.
	/// </summary>
	private void OnSuccess_RequestClearInfoRace5(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
        PanelGameResultRace5 panel;
        if (Game.result.rank <= 3)
            panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearRace5) as PanelGameResultRace5;
        else
            panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailRace5) as PanelGameResultRace5;
	    panel.Init(_json, isClear);
	}
	
	/// <summary>
	/// In two-player races, only rank 1 gets the clear panel.
	/// </summary>
	private void OnSuccess_RequestClearInfoRace2(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
        PanelGameResultRace2 panel;
        if (Game.result.rank == 1)
            panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearRace2) as PanelGameResultRace2;
        else
            panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailRace2) as PanelGameResultRace2;
	    panel.Init(_json, isClear);
	}

	/// <summary>
	/// After the base death handling, the shared result path runs with a failed outcome.
	/// </summary>
	protected override void OnDead() {
		base.OnDead();

		OnClear(false);
	}

	/// <summary>
	/// When the race loading popup finishes opening, the global loading popup is closed; when a
	/// result panel does, ghosts are torn down as well as UI, track and car.
	/// </summary>
	private void OnEndOpeningWholePopup(EUIEvent _e) {
		switch(_e.popupType) {
		case TYPE_POPUP.gameLoadingRace5:
        case TYPE_POPUP.gameLoadingRace2:
			PopupControl.CloseLoadingPopup();
			break;
		case TYPE_POPUP.gameClearRace5:
		case TYPE_POPUP.gameFailRace5:
        case TYPE_POPUP.gameClearRace2:
		case TYPE_POPUP.gameFailRace2:
			CTSTween.Clear();
			ctlBaseUI.DestroyWithoutTween();
			mgrTrack.DestroyTrack();
			mgrGhost.DestroyAllGhost();
			ctlCar.Destroy();
			break;
		}
	}

	/// <summary>
	/// Track and ghosts are revealed as soon as the loading popup starts closing.
	/// </summary>
	private void OnStartClosingWholePopup(EUIEvent _e) {
		switch(_e.popupType) {
		case TYPE_POPUP.gameLoadingRace5:
        case TYPE_POPUP.gameLoadingRace2:
			mgrTrack.ShowTrack();
			mgrGhost.ShowAllGhost();
			break;
		}
	}

	/// <summary>
	/// Retry and exit count as a death, giving last place and the fail flow.
	/// </summary>
	protected override void OnClick_RetryInPausePanel(EUIEvent _e) {
		OnDead();
	}
	
	protected override void OnClick_ExitInGame(EUIEvent _e) {
		OnDead();
	}
	#endregion
}

/// <summary>
/// Replays recorded ghost users with no player car, score or missions, and returns to the lobby
/// once every ghost has finished.
/// </summary>
public class GameModeRaceReplay : GameModeBase
{
	private GhostManager mgrGhost;

	private void Awake()
	{
		sceneType = TYPE_SCENE.GameRace;
		InitOnAwake(TYPE_GAME_MODE.raceReplay);
	}

	// 게임씬 초기화
	protected override void  InitScene() {
		base.InitScene();

		// Only game over and popup events are handled; no analytics or booster use is logged.
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_OVER, OnEvent_GameOver);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);
		
        InitGameScene();
	}

	/// <summary>
	/// Only ghost bundles are listed, with each name added at most once.
	/// </summary>
	protected override List<string> GetUnitBundles()
	{
		List<string> tempUnitBundles = new List<string>();
		
		int ghostCount = G.LOBBY_RAC.stage.ghostUsers.Count;
		for (int i = 0; i < ghostCount; i++)
		{
			DUser user = G.LOBBY_RAC.stage.ghostUsers[i];
			
			string tempString = string.Empty;
			
			tempString = AssetBundleSettings.instance.GetCarBundleName(user.carMid);
			if (tempUnitBundles.IndexOf(tempString) == -1)
				tempUnitBundles.Add(tempString);
			
			tempString = AssetBundleSettings.instance.GetPetBundleName(user.petMid);
			if (tempUnitBundles.IndexOf(tempString) == -1)
				tempUnitBundles.Add(tempString);
		}
		
		return tempUnitBundles;
	}

	/// <summary>
	/// Only ghosts are created; the UI is fed the ghost cars and the same loading flow follows.
	/// </summary>
	protected override void InitControls() {
		base.InitControls();

		// ghost 붙이기
		mgrGhost = gameObject.AddComponent<GhostManager>();
		mgrGhost.Init (this, roadPath);

		mgrGhost.CreateRoadPathManager(roadPath);

		var panelBase = PopupControl.OpenPopup(TYPE_POPUP.gameUiRaceReplay, GameObject.Find ("_GamePlayUI"), gameObject) as PanelGameUiRaceReplay;
		panelBase.Init(this, mgrGhost.userCars);
		ctlBaseUI = panelBase;

		if (UserStorage.Setting.preload)
		{
            ResourcePreLoader.Get().Load(GetPreloadingTarget(), () =>
            {
                ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingRaceReplay, GameObject.Find("_GamePlayUI"), gameObject) as PanelGameLoadingRaceReplay;
                ctlStageLoading.OnClosePanel = InitControls_End;
                SetStageLoadCompleted();
            });
		}
        else
        {
            ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingRaceReplay, GameObject.Find("_GamePlayUI"), gameObject) as PanelGameLoadingRaceReplay;
            ctlStageLoading.OnClosePanel = InitControls_End;
            SetStageLoadCompleted();
		}
	}

	/// <summary>
	/// The UI's LazyInit with the ghost cars runs only on the first successful start, because later
	/// calls return early.
	/// </summary>
	protected override bool StartGame() {
		if (isStarted) return true;
		if (mgrGhost.isLoaded == false) return false;

		mgrGhost.StartRace(roadPath, mode);
		mgrTrack.StartRace();
		
		isStarted = true;

		(ctlBaseUI as PanelGameUiRaceReplay).LazyInit(mgrGhost.userCars);

		return true;
	}

	/// <summary>
	/// Skips the frame while paused, before the stage is loaded, before ready, or until StartGame
	/// succeeds; otherwise advances lap time, the game and the UI.
	/// </summary>
	protected override void Update() {
		if (Game.isPaused == true) return;
		if(isStageLoaded == false || Game.isReady == false || StartGame() == false) return;
		
		mgrLap.IncrTime(Game.deltaTime);
		UpdateGame();
		ctlBaseUI.UpdateStatus();

		// The replay ends once the finished count matches the ghost count; with no ghost cars,
		// that happens on the first started frame.
		if (mgrGhost.userCars.Count == mgrGhost.finished) {
			EndReplay();
		}
	}

	/// <summary>
	/// Pausing stops further Update work; the lobby flag is set, and the light and particle type
	/// are reset before the scene change.
	/// </summary>
	private void EndReplay() {
		Game.isPaused = true;
		G.openRaceReplay = true;

        SingletonMB<LightControl>.instance.SetDefaultLight();
        G.ctsParticleType = CTSParticleSystem.Type.Original;
        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
	}

	/// <summary>
	/// Hides the item and empty-energy alerts for every game-over type, but only exit leaves the
	/// scene, going to the lobby with the replay ready screen.
	/// </summary>
	protected override void OnEvent_GameOver(EGameEvent _e) {
        ctlBaseUI.HideItemAlert();
		ctlBaseUI.ToggleEnergyEmptyAlert(false);
		
		switch(_e.gameoverType) {
		case TYPE_GAMEOVER.exit:
            G.ctsParticleType = CTSParticleSystem.Type.Original;
            SceneChanger.ChangeIntoLobbyAndOpenReady(TYPE_GAME_MODE.raceReplay);
			break;
		}
	}

	/// <summary>
	/// Only the replay loading popup is handled; it closes the global loading popup.
	/// </summary>
	private void OnEndOpeningWholePopup(EUIEvent _e) {
		switch(_e.popupType) {
		case TYPE_POPUP.gameLoadingRaceReplay:
			PopupControl.CloseLoadingPopup();
			break;
		}
	}
	
	/// <summary>
	/// Track and ghosts are shown as the replay loading popup starts closing.
	/// </summary>
	private void OnStartClosingWholePopup(EUIEvent _e) {
		switch(_e.popupType) {
		case TYPE_POPUP.gameLoadingRaceReplay:
			mgrTrack.ShowTrack();
			mgrGhost.ShowAllGhost();
			break;
		}
	}

	/// <summary>
	/// Leaving mid-replay ends it the same way as when every ghost finishes.
	/// </summary>
	protected override void OnClick_ExitInGame(EUIEvent _e) {
		EndReplay();
	}

	/// <summary>
	/// Uses the same checks as Update's guard; calling StartGame here starts nothing again once
	/// started.
	/// </summary>
	protected override bool CanUpdatingStatus() {
		return !Game.isPaused && isStageLoaded && Game.isReady && StartGame();
	}
}
