/*
 * Runs one ordinary adventure stage from setup to result. Scene setup subscribes to game events,
 * reports key and booster use to analytics and prepares the tutorial. Control setup builds the
 * score and mission managers, spawns the player's car and the stage HUD, then opens a loading
 * popup whose closing calls InitControls_End. During play, elapsed time feeds the time mission; a
 * GAME_END event records final mission values and clears the stage if energy remains. Clear and
 * death both fill Game.result; clear then plays a fanfare and waits for the server reply, while
 * death opens the fail panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModeStage : GameModeBase {
	static System.Action<bool, bool, int, Dictionary<string, System.Object>> OnReadyFailResponse;

	public GameModeStage() : base() { }


	/// <summary>
	/// Sets the scene type, then hands the adventure mode to the base initializer.
	/// </summary>
	void Awake() {
		this.sceneType = TYPE_SCENE.GameAdventure;
		base.InitOnAwake(TYPE_GAME_MODE.adventure);
	}

	protected override void InitScene() {
		base.InitScene();
		// The game-over and revive handlers are inherited from the base class; only GAME_END and
		// the popup-opened event are handled here.
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_OVER, OnEvent_GameOver);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.BATTERY_REVIVE, OnEvent_BatteryRevive);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.REVIVE, OnEvent_Revive);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_END, OnEvent_GameEnd);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);

		InitGameScene();

		#region Analytic Services
		// Reported once per stage entry: one KEY_1 is always logged as used, and each active
		// booster is logged with the position "ADV_<stage id>", so stage 12 gives "ADV_12".
		AnalyticService.TrackAdventurePlaying(G.LOBBY_ADV.stage.id);	// start playing

		// 스테이지에 들어가면 무조건 아이템 감소 처리
		AnalyticService.TrackUse("KEY_1", 1, G.stageId.ToString());

		// 부스터 사용 처리
		string usedPosition = string.Format("ADV_{0}", G.LOBBY_ADV.stage.id);
		if (Game.useBooster1)
			AnalyticService.TrackUse("BOOSTER_1", 1, usedPosition);

		if (Game.useBooster2)
			AnalyticService.TrackUse("BOOSTER_2", 1, usedPosition);

		if (Game.useBooster3)
			AnalyticService.TrackUse("BOOSTER_3", 1, usedPosition);
		#endregion

		// 튜토리얼 용 스테이지라면 처리한다.
		SingletonMB2<InGameTutorialControl>.instance.ResetId();
		// The tutorial id is reset for every stage, but a focus controller is created only when
		// this is a tutorial stage.
		if(InGameTutorialFocusPosControl.IsTutorialStage()) {
			var ctl = TutorialFocusPosControlBase<InGameTutorialFocusPosControl>.Create();
			ctl.Init();
		}
	}

	protected override void InitControls() {
		base.InitControls();

		// The mission manager is initialised from the current stage's mission definition before
		// the car and HUD exist.
		mgrScore = new ScoreManager(this);
		mgrScore.Init();

		mgrMission = new MissionManager(this);
		mgrMission.Init(G.LOBBY_ADV.stage.mission);


		// The car prefab is chosen by the player's car id and loaded from that car's asset bundle,
		// then placed at the track's start sign with no rotation.
		GameObject newObject = ResourceUtil.CreateGameObject(null, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
		newObject.transform.position = mgrTrack.startSignTransform.position;
		newObject.transform.rotation = Quaternion.identity;
		newObject.name = "Car";
		this.ctlCar = newObject.GetComponent<CarActor>();
		this.ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);

		// The HUD popup is parented under "_GamePlayUI" and cast to PanelGameUiStage, so LazyInit
		// can receive the car's current and maximum energy.
		this.ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiStage, GameObject.Find("_GamePlayUI"), this.gameObject) as PanelGameUiBase;
		this.ctlBaseUI.Init(this);
		(ctlBaseUI as PanelGameUiStage).LazyInit(ctlCar.ctlParam.energy.remains, this.ctlCar.ctlParam.setting.energyMax);
		this.ctlBaseUI.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);

		ctlCar.CreateRoadPathManager(roadPath);

		// Preloading runs only when the user setting is on and a preloader exists; otherwise the
		// loading popup opens at once. On both paths, closing the loading popup calls
		// InitControls_End.
		if (UserStorage.Setting.preload && ResourcePreLoader.Get() != null) {
			ResourcePreLoader.Get().Load(GetPreloadingTarget(), () => {
				ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingStage, GameObject.Find("_GamePlayUI"), this.gameObject);
				ctlStageLoading.OnClosePanel = () => { InitControls_End(); };
				(ctlStageLoading as PanelGameLoadingStage).CloseAfterForSeconds();
				SetStageLoadCompleted();
				PopupControl.CloseLoadingPopup();
			});
		} else {
			ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingStage, GameObject.Find("_GamePlayUI"), this.gameObject);
			ctlStageLoading.OnClosePanel = () => { InitControls_End(); };
			SetStageLoadCompleted();
			(ctlStageLoading as PanelGameLoadingStage).CloseAfterForSeconds();
			PopupControl.CloseLoadingPopup();
		}
	}


	/// <summary>
	/// Returns false until the car has loaded, so the caller can try again. Once the race starts,
	/// later calls return true without restarting the car or the track.
	/// </summary>
	protected override bool StartGame() {
		if(isStarted)
			return true;
		if(ctlCar == null || !ctlCar.isLoaded)
			return false;

		ctlCar.StartRace(roadPath, this.mode);
		mgrTrack.StartRace();
		isStarted = true;
		return true;
	}


	protected override void UpdateGame() {
		// Called every frame with lap time rounded to whole seconds; for example, 12.6 s is
		// reported as 13.
		int iTime = Mathf.RoundToInt(mgrLap.time);
		mgrMission.TrackMissionScore(TYPE_ADVENTURE_MISSION.timeTotal, METHOD_MISSION_SCORE.reset, iTime);
	}



	void OnEvent_GameEnd(EGameEvent _e) {
		// At the end, time is floored instead: 12.6 s becomes 12. Every two energy counts as one
		// heart, capped at 3, so 4 energy gives 2 hearts and 7 gives 3.
		int iTime = Mathf.FloorToInt(mgrLap.time);
		mgrMission.TrackMissionScore(TYPE_ADVENTURE_MISSION.timeTotal, METHOD_MISSION_SCORE.reset, iTime);
		int iRemainHeartNum = Mathf.Min(3, Mathf.RoundToInt((float)(ctlCar.ctlParam.energy.remains / 2)));
		mgrMission.TrackMissionScore(TYPE_ADVENTURE_MISSION.heartRemain, METHOD_MISSION_SCORE.reset, iRemainHeartNum);

		// The stage counts as cleared only when energy remains after the car's game-over handling;
		// with zero energy this handler does nothing more.
		ctlCar.OnGameOver(true);

		// check clear
		if(ctlCar.ctlParam.energy.remains > 0)
			OnClear();
	}

	/// <summary>
	/// Stars are checked in ascending order, so the highest threshold reached wins. With thresholds
	/// 1000/2000/3000, a score of 2500 gives 2 stars; below 1000, the star value is whatever
	/// Game.result.Init left.
	/// </summary>
	protected override void OnClear() {
		base.OnClear();
		Game.isReady = false;
		isClear = true;
		ctlBaseUI.ToggleCarControls(false);

		ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Clear, false);

		FinalGameScore final			= ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
		Game.result.Init(final, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
		if (final.score >= G.LOBBY_ADV.stage.starMission[0])		Game.result.star		= 1;
		if (final.score >= G.LOBBY_ADV.stage.starMission[1])	Game.result.star		= 2;
		if (final.score >= G.LOBBY_ADV.stage.starMission[2])	Game.result.star		= 3;
		Game.result.mission = mgrMission.result;
		Game.result.AppendActionLog(ctlCar.ctlLogger.Save(true, G.stageId.ToString()));
		// Stored as "<logger count>,<max combo>".
		Game.result.logCount			= ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax.ToString();

		// 고스트 기록
		if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable) {
			ctlCar.ghostRec.ClearData();
		}

		#region Analytics
		// Time is sent in whole milliseconds, floored: 12.3456 s becomes 12345.
		AnalyticService.TrackAdventureClear(G.LOBBY_ADV.stage.id, true, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000), Game.result.star, Game.result.mission);
		#endregion
		G.DispatchEvent(EventCreator.InGameClear());

		// 요청하면서 스테이지 클리어 처리 (클리어 연출 후에 받은 결과는 응답 후에 보여준다.)
		RequestAdventureClear.Request();

		// Start clear gfx
		StartCoroutine(StartClearGFX());
	}

	/// <summary>
	/// The server request is sent in OnClear before this coroutine starts. After a 0.3 s pause, the
	/// end door animation plays; after 1.5 s more, recording stops. The loop then checks the
	/// response once per frame and opens the clear panel when it arrives.
	/// </summary>
	IEnumerator StartClearGFX() 
	{
		ctlCamera.SetFollowTarget(null, TYPE_CAMERA_TARGET.actor);
		
		PanelGameClearShow		_clearPanel		= PopupControl.OpenPopup(TYPE_POPUP.gameClearShow, this.gameObject) as PanelGameClearShow;
		_clearPanel.Init(perfectClearChecker.IsPerfectClear());
		
		SingletonMB<SoundManager>.instance.FadeOutBgm();

		G.ED.DispatchEvent(EventCreator.FireSignResultFanfare());

		yield return new WaitForSeconds(0.3f);
		mgrTrack.endDoor.PlayAnimation_Slot();
		yield return new WaitForSeconds(1.5f);

		// 에브리플레이 중지
		if (EveryplayControl.IsRecordStarted()) {
			Dictionary<string, System.Object> _json = new Dictionary<string, System.Object>();
			_json.Add("status", "CLEAR");
			_json.Add("chapter", G.LOBBY_ADV.stage.chapterNo);
			_json.Add("stage", G.LOBBY_ADV.stage.id);
			_json.Add("score", Game.result.score);
			_json.Add("combo", Game.result.comboMax);
			_json.Add("time", Game.result.time);
			EveryplayControl.StopRecording(_json);
		}

		while (true) {
			yield return new WaitForEndOfFrame();
			if (RequestAdventureClear.response != null) {
				// 백엔드에서 어드벤처 클리어 정보 받아오문 오픈
				PanelGameClearAdv _panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearStage) as PanelGameClearAdv;
				_panel.Init(RequestAdventureClear.response);
				break;
			}
		}
	}

	/// <summary>
	/// Fills the failure result first, then opens the fail panel from the server callback, using
	/// the retry flag the server returns.
	/// </summary>
	protected override void OnDead() {
		base.OnDead();
		ProcDead();

		// 백엔드로부터 UI에 전달하기 위한 정보를 요청(성공시 재도전 할 수 있는 상태)
		RequestAdventureFail.RequestInfo((_success, _retry, _coin, _json) => {
			var panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailStage) as PanelGameFailStage;
			panel.Init(_retry, _coin, _json);
		});
	}

	/// <summary>
	/// Leaving the stage is handled exactly like dying.
	/// </summary>
	void OnExit() {

		OnDead();
	}

	/// <summary>
	/// Builds the result the same way as OnClear, but the log is saved with false, analytics report
	/// failure and the recording is tagged "FAIL". No clear request or clear visuals follow.
	/// </summary>
	void ProcDead() {
		Game.isReady = false;
		isClear = false;
		ctlBaseUI.ToggleCarControls(false);

		FinalGameScore final = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
		Game.result.Init(final, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
		if (final.score >= G.LOBBY_ADV.stage.starMission[0]) Game.result.star = 1;
		if (final.score >= G.LOBBY_ADV.stage.starMission[1]) Game.result.star = 2;
		if (final.score >= G.LOBBY_ADV.stage.starMission[2]) Game.result.star = 3;
		Game.result.mission				= mgrMission.result;
		Game.result.AppendActionLog(ctlCar.ctlLogger.Save(false, G.stageId.ToString()));
		Game.result.logCount			= ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax.ToString(); ;

		// 고스트 기록 삭제
		if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable) {
			ctlCar.ghostRec.ClearData();
		}

		#region Analytics
		AnalyticService.TrackAdventureClear(G.LOBBY_ADV.stage.id, false, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000), Game.result.star, Game.result.mission);
		#endregion

		// 에브리플레이 중지
		if (EveryplayControl.IsRecordStarted()) {
			Dictionary<string, System.Object> _json = new Dictionary<string, System.Object>();
			_json.Add("status", "FAIL");
			_json.Add("chapter", G.LOBBY_ADV.stage.chapterNo);
			_json.Add("stage", G.LOBBY_ADV.stage.id);
			_json.Add("score", Game.result.score);
			_json.Add("combo", Game.result.comboMax);
			_json.Add("time", Game.result.time);
			EveryplayControl.StopRecording(_json);
		}
	}

	#region Event handling
	/// <summary>
	/// Once the clear or fail panel has finished opening, tweens are stopped and the HUD, track and
	/// car are destroyed; other popup types are ignored.
	/// </summary>
	void OnEndOpeningWholePopup(EUIEvent _e) {
		switch (_e.popupType) {
		case TYPE_POPUP.gameClearStage:
		case TYPE_POPUP.gameFailStage:
			CTSTween.Clear();
			ctlBaseUI.DestroyWithoutTween();

			mgrTrack.DestroyTrack();
			ctlCar.Destroy();
			break;
		}
	}

	/// <summary>
	/// Retrying from the pause panel and exiting both go through the death path, so a result is
	/// recorded and the fail panel opens.
	/// </summary>
	protected override void OnClick_RetryInPausePanel(EUIEvent _e) {
		OnDead();
	}
	protected override void OnClick_ExitInGame(EUIEvent _e) {
		OnDead();
	}
	#endregion
}
