/*
 * Drives the lobby screen. On load it repairs the saved chapter and stage position and registers
 * lobby UI event handlers and checkers. It then reads the global flags left by the previous scene,
 * picks one ordered list of initialization steps and runs it. Steps run one at a time through
 * PlayNextInitSchedule; each step, or the callback of whatever it waits on, must call
 * PlayNextInitSchedule once to move on, and after the last step CompleteLobbyInitAll is
 * dispatched. The steps create the stage and crazy map managers, the home, race and common
 * managers and the scene changer, then open popups and play entry acts. Afterwards touches and
 * lobby events are routed to the manager of the current sub-scene, and chapter changes fetch
 * chapter info from the server before a map is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using MiniJSON;

/**
 * @brief ロビー画面
 */
public class LobbyScene : SceneBase
{
	// constant
	public static readonly Vector3 CHARACTER_SCALE = Vector3.one * 2;

	// properties
	public LobbyHomeMgr HomeMgr { get; private set; }
	/// <summary>
	/// These managers are assigned only when their init steps run: StageMgr in InitStep_StageMap,
	/// CrazyMgr in CreateCrazyMap, and HomeMgr, RaceMgr and CommonMgr in InitStep_SceneManagers.
	/// </summary>
	public LobbyStageMgr StageMgr { get; private set; }
	public LobbyCrazyMgr CrazyMgr { get; private set; }
	public LobbyRaceMgr RaceMgr { get; private set; }
	/// <summary>
	/// CommonMgr is taken from a component already on the Common child, while the other managers
	/// are added as new components.
	/// </summary>
	public LobbyCommonMgr CommonMgr { get; private set; }

	// private
	private LobbySceneChanger sceneChanger;
	/// <summary>
	/// Found by name in Awake and passed as parent to the notice and attend openers and to the
	/// stage map manager.
	/// </summary>
	private GameObject uiRoot;
	/// <summary>
	/// Fetched in Awake from components on this object; each Open call gets a callback that
	/// advances the schedule.
	/// </summary>
	private LobbyNoticeOpener noticeOpener;
	private LobbyAttendOpener attendOpener;
	private LobbyLeagueRestartOpener leagueRestartOpener;
	private LobbyLeagueRewardOpener leagueRewardOpener;

	/// <summary>
	/// Steps for the current lobby entry; one Init*Scheduler method replaces the whole list, and
	/// nothing is appended after it is built.
	/// </summary>
	private List<Action> initScheduler;
	/// <summary>
	/// Index of the running step. A value of -1 means no step has started or the schedule has
	/// finished; PlayNextInitSchedule pre-increments, so -1 makes the first step index 0.
	/// </summary>
	private int curScheduleIndex;
	/// <summary>
	/// Starts as a no-op that calls neither callback, so a step calling it in that state would
	/// never advance the schedule; Awake replaces it with RequestChapterInfo. Every chapter info
	/// request in this class goes through this field.
	/// </summary>
	private Action<int, int, Action<DMap, DMap>, Action> chapterInfoRequestAction = delegate(int _advChapterID, int _crazyChapterID, Action<DMap, DMap> _onSuccess, Action _onFail) { return; };
	/// <summary>
	/// Set only by OnChangeLobbyScene; OnPress and OnClick use it to choose which manager gets
	/// input, and while it is None no manager receives any.
	/// </summary>
	private LobbySceneType curSceneType = LobbySceneType.None;


	/**
	 * @brief 初期化
	 */
	protected override void InitScene(){
		base.InitScene();

		// はじめからプリキャッシュ開始
		// チュートリアル後に表示させるには時間がかかるため
		SingletonMB<FyberManager>.instance.StartPrecaching();

		// 最後にプレイしたチャプターがなぜか設定されていないので
		if(UserStorage.Game.lastEnteredChapterId == -1){
			// With no saved chapter (-1), a stage is chosen first and the chapter is derived from
			// it at the end of this block. A freshly registered user starts at stage 1; otherwise
			// the last unlocked stage is used, capped at the last stage of chapter CHAPTER_LIMIT.
			if(G.isFirstAccessRegist){
				// 最後にプレイしたチャプターの情報がなければ
				//   最初のステージを設定する
				UserStorage.Game.lastPlacedStageId = 1;
			}else{
				// オールゼロ対策
				UserStorage.Game.lastPlacedStageId = G.ME.lastUnlockStageID;
				// Clamp example: if the last unlocked stage were 130 and the limit chapter ended
				// at 120, the saved stage would become 120.
				int finalPlayableStageID = CubieUtil.GetFinalStageID(DAdventureLobby.CHAPTER_LIMIT);
				if(finalPlayableStageID < UserStorage.Game.lastPlacedStageId){
					UserStorage.Game.lastPlacedStageId = finalPlayableStageID;
				}
			}

			// そのステージが属するチャプターを設定する
			UserStorage.Game.lastEnteredChapterId = CubieUtil.GetChapterID(UserStorage.Game.lastPlacedStageId);
		}

		// チャプターいるかこれで判断してるからeventchapterの初期化値は０
		if(G.chapterId == 0){
			// A chapter ID of 0 means none is loaded yet; the saved chapter seeds it, and
			// CreateStageMap later compares against this value.
			G.chapterId = UserStorage.Game.lastEnteredChapterId;
		}

		// Adventure stage data is initialized only when none is set, so a stage kept from an
		// earlier visit is left alone.
		if(G.LOBBY_ADV.stage == null){
			G.LOBBY_ADV.InitStage(UserStorage.Game.lastPlacedStageId);
		}

		// ロビーのシーンで発生するイベントの受付開始
		AddListeners();
		leagueRestartOpener.Init();

		// 家にいる時にからだをリセットする
		GetComponent<LobbySceneChangeCharacterAct>().Init();
		// ステージクリア後のリーグリスタート
		GetComponent<LobbyLeagueRestartOpener>().Init();
		// New(!)アイコンをつけるかチェックする
		GetComponent<NewAchievementChecker>().Init();
		// フレンドページに行っている間にコレクションが揃ったら
		GetComponent<NewCompletedCollectionChecker>().Init();
		// ラッキースピンのNewマークある?
		GetComponent<NewLuckySpinChecker>().Init();
		// フリーアイテムグッズのチェッカー
		GetComponent<NewFreeEventShopItemChecker>().Init();
		// ユーザページから戻ってきたらレース挑戦状の到着チェック
		GetComponent<RaceChallengeChecker>().Init();
		// ミクリンズ表示が+以外の数字になっていたら
		GetComponent<AdCubistalAmountChecker>().Init();

		// InitScheduler builds the list and sets curScheduleIndex to -1, and every branch in it
		// builds some schedule. Only then does PlayNextInitSchedule start step 0; in the other
		// order it would run against the previous list or a null one.
		InitScheduler();
		PlayNextInitSchedule();
	}

	/// <summary>
	/// Global reset, default light, the mini-loading popup and the chapter request delegate are set
	/// up before the user ID check, so they are in place even when the scene leaves for the title
	/// at once.
	/// </summary>
	void Awake()
	{
		// 変数・リスト初期化
		G.Init();

		SingletonMB<LightControl>.instance.SetDefaultLight();

		// 基本となるシーンタイプ
		sceneType = TYPE_SCENE.Lobby;

		// mini loadingのポップアップなり先に作成しておく
		PopupControl.InitMiniLoadingPopup();

		chapterInfoRequestAction = RequestChapterInfo;

		// ユーザIDがない場合
		if(string.IsNullOrEmpty(UserStorage.User.userId)){
			// ストレージクリアしてタイトルシーンに戻る
			UserStorage.Clear();
			// After storage is cleared the method returns without looking up UI Root or the
			// openers and without calling CheckDB, so lobby initialization does not start.
			SceneChanger.ChangeToTitle();
			return;
		}

		// Looked up by exact object name; the same name is used again in CreateCrazyMap,
		// InitStep_SceneManagers and InitStep_PlayGameReadyAct.
		uiRoot = GameObject.Find("UI Root");
		// ページ開始時のポップアップ呼び出しに使用するクラス
		noticeOpener = GetComponent<LobbyNoticeOpener>();
		attendOpener = GetComponent<LobbyAttendOpener>();
		leagueRestartOpener = GetComponent<LobbyLeagueRestartOpener>();
		leagueRewardOpener = GetComponent<LobbyLeagueRewardOpener>();

		// 初期化開始
		CheckDB(null);
	}

	void OnDestroy()
	{
		// Unsubscribes so the global dispatcher stops calling the handlers of a destroyed lobby.
		RemoveListeners();
	}

	/**
	 * @brief チャプター情報更新
	 * @param _advChapterID アドベンチャーチャプター
	 * @param _crazyChapterID クレイジーチャプター
	 */
	void RequestChapterInfo(int _advChapterID, int _crazyChapterID, Action<DMap, DMap> _onSuccess, Action _onFail)
	{
		// A new request object is made per call; on success the callback receives the adventure
		// map and the crazy map.
		ChapterInfoRequest request = new ChapterInfoRequest();
		request.RequestInfo(_advChapterID, _crazyChapterID, _onSuccess, _onFail);
	}

	/**
	 * @brief イベント受付開始
	 * @details 必要な時にロビーのシーンで発生するイベントを受け付ける	※シーン毎に受付開始・終了を行う必要がある
	 */
	private void AddListeners()
	{
		// Each handler registered here has a matching RemoveEventListener in RemoveListeners with
		// the same delegate. A new handler needs a line in both places.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_STAGE_CHAPTER, OnClickStageChapter);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_CRAZY_CHAPTER, OnClickCrazyChapter);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.REQUEST_CREATING_CRAZY_MAP, OnRequestCreatingCrazyMap);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGED_CPE, OnChangedCPE);
	}

	/**
	 * @brief イベント受付終了
	 * @details シーンを終了する際は必要無いイベントは受付を終了すること
	 */
	void RemoveListeners()
	{
		// The dispatcher can already be gone when the scene is torn down, so removal is skipped
		// when it is null.
		if(G.ED != null){
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_STAGE_CHAPTER, OnClickStageChapter);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_CRAZY_CHAPTER, OnClickCrazyChapter);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.REQUEST_CREATING_CRAZY_MAP, OnRequestCreatingCrazyMap);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGED_CPE, OnChangedCPE);
		}
	}

	/**
	 * @brief アドベンチャーをリストアップしたマップを生成
	 * @param _chapterID 表示させたいチャプターのID
	 * @param _stageID 表示状態にしたいステージのID
	 * @details 指定チャプター情報をサーバにリクエストし、レスポンス完了後に指定チャプターのステージ一覧を作成する
	 */
	private void CreateStageMap(int _chapterID, int _stageID, Action _onEnd)
	{
		// チャプターが違う場合
		if(G.chapterId != _chapterID){
			// チャプター情報をリクエストする
			chapterInfoRequestAction(_chapterID, G.LOBBY_CRA.id, (_stageMap, _crazyMap) => {
				// Reached only after the server answered for a chapter other than the loaded one;
				// the loaded crazy chapter ID is sent unchanged. The requested stage is checked
				// against the new chapter's range and the map is rebuilt. Only then is the Stage
				// sub-scene shown and _onEnd called, and a failed request goes to the title
				// instead.
				int stageID = ConvertToValidStageID(_stageID, _chapterID);
				StageMgr.CreateStageMap(stageID, _stageMap, () => {
					sceneChanger.ChangeScene(LobbySceneType.Stage);
					_onEnd();
				});
			}, OnFail_ChapterInfoRequest);
		} else {
			// Same chapter: no request and no rebuild, just the sub-scene switch and _onEnd, both
			// synchronous.
			sceneChanger.ChangeScene(LobbySceneType.Stage);
			_onEnd();
		}
	}

	/// <summary>
	/// Returns _stageID when it lies within the chapter's first and final stage inclusive,
	/// otherwise the chapter's first stage. Example: for a chapter spanning 11 to 20, 15 stays 15,
	/// while 10 or 21 become 11.
	/// </summary>
	private int ConvertToValidStageID(int _stageID, int _chapterID)
	{
		int firstStageID = CubieUtil.GetFirstStageID(_chapterID);
		int finalStageID = CubieUtil.GetFinalStageID(_chapterID);
		int stageID = _stageID;
		if(_stageID < firstStageID || finalStageID < _stageID) {
			stageID = firstStageID;
		}
		return stageID;
	}

	/**
	 * @brief ドラッグされた
	 * @param _delta 移動量
	 */
	private void OnDrag(Vector2 _delta)
	{
		// @note 各シーンに分岐してもいいが、とりあえず一括処理しておく
		sceneChanger.OnDrag(_delta);
	}

	/**
	 * @brief クリック開始(orクリック終了)
	 * @param _isDown 押されたのならtrue
	 */
	private void OnPress(bool _isDown)
	{
		// なぜか直接cameraController.OnPressを指定するとpressイベント処理を受け取らないので
		// delegateを挟んでイベント発火
		sceneChanger.OnPress(_isDown);

		// Input goes to the scene changer first, then with the current touch position to the
		// current sub-scene's manager. Common and None forward nothing further.
		Vector2 touchPos = UICamera.currentTouch.pos;	// ロビーマネージャ側に飛ばす素材
		switch(curSceneType) {
		case LobbySceneType.Home:
			HomeMgr.OnPress(touchPos, _isDown);
			break;
		case LobbySceneType.Stage:
			StageMgr.OnPress(touchPos, _isDown);
			break;
		case LobbySceneType.Crazy:
			CrazyMgr.OnPress(touchPos, _isDown);
			break;
		case LobbySceneType.Race:
			RaceMgr.OnPress(touchPos, _isDown);
			break;
		case LobbySceneType.Common:
			break;
		}
	}

	/**
	 * @brief クリックされた
	 */
	private void OnClick()
	{
		// Unlike OnPress, clicks do not go to the scene changer, only to the current sub-scene's
		// manager.
		Vector2 touchPos = UICamera.currentTouch.pos;	// ロビーマネージャ側に飛ばす素材
		switch(curSceneType) {
		case LobbySceneType.Home:
			HomeMgr.OnClick(touchPos);
			break;
		case LobbySceneType.Stage:
			StageMgr.OnClick(touchPos);
			break;
		case LobbySceneType.Crazy:
			CrazyMgr.OnClick(touchPos);
			break;
		case LobbySceneType.Race:
			RaceMgr.OnClick(touchPos);
			break;
		case LobbySceneType.Common:
			break;
		}
	}

	/**
	 * @brief ロビー画面遷移要求
	 * @param _e 画面遷移時イベント
	 */
	private void OnChangeLobbyScene(EUIEvent _e)
	{
		// curSceneType follows every request, including Common, but Common leaves the battery type
		// unchanged. Example: going to Crazy sets the crazy battery, and a later switch to Common
		// keeps it.
		this.curSceneType = _e.lobbySceneType;

		switch(_e.lobbySceneType) {
		case LobbySceneType.Home:
			G.batteryType = TYPE_BATTERY.normal;
			break;
		case LobbySceneType.Stage:
			G.batteryType = TYPE_BATTERY.normal;
			break;
		case LobbySceneType.Crazy:
			G.batteryType = TYPE_BATTERY.crazy;
			break;
		case LobbySceneType.Race:
			G.batteryType = TYPE_BATTERY.race;
			break;
		case LobbySceneType.Common:
			// 状況により各シーンに飛ぶのでそちらで変更するためにここでは何もしない
			break;
		}
	}
	
	/**
	 * @brief ステージに関するチャプターが選択された
	 * @param _e 
	 */
	private void OnClickStageChapter(EUIEvent _e)
	{
		// Uses the last played stage, not the last placed one; CreateStageMap replaces it with the
		// chapter's first stage when it lies outside the clicked chapter. The completion event
		// fires only after the map exists, or at once when the chapter is already loaded.
		CreateStageMap(_e.chapterID, UserStorage.Game.lastPlayedStageId, () => {
			G.DispatchEvent(EventCreator.CompleteStageMapCreation());
		});
	}

	/**
	 * @brief クレイジーに関するチャプターが選択された
	 * @param _e
	 */
	private void OnClickCrazyChapter(EUIEvent _e)
	{
		// クレイジーマップがない場合
		if(G.LOBBY_CRA.id != _e.chapterID){
			// Crazy chapter not loaded: it is fetched, and OnSuccess_CrazyInfoRequest builds the
			// map and dispatches the CreateCrazyMap event itself. A failed request returns to the
			// title.
			ChapterInfoRequest request = new ChapterInfoRequest();
			request.RequestCrazyInfo(_e.chapterID, OnSuccess_CrazyInfoRequest, OnFail_CrazyInfoRequest);
		}
		// クレイジーマップがある場合はそのまま生成開始
		else{
			G.DispatchEvent(EventCreator.CreateCrazyMap());
		}
	}

	/**
	 * @brief クレイジールートを作成する要求をしてきた
	 * @param _e
	 */
	private void OnRequestCreatingCrazyMap(EUIEvent _e)
	{
		// クレイジー情報をサーバーへ要求
		ChapterInfoRequest request = new ChapterInfoRequest();
		// Always asks the server, even for the loaded chapter, unlike OnClickCrazyChapter.
		request.RequestCrazyInfo(_e.chapterID, OnSuccess_CrazyInfoRequest, OnFail_CrazyInfoRequest);
	}

	/**
	 * @brief CPE(Car Pet Equip)に変更が発生
	 * @param _e イベント
	 */
	private void OnChangedCPE(EUIEvent _e)
	{
		// The block screen covers the UI until either API callback closes it. Only the changed
		// item's ID is sent, as nc for a car or np for a pet; any other type sends an empty form.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		DRequestParam param = new DRequestParam();
		if(_e.cpeType == CreateParam.TYPE_CPE.CAR) {
			param.Add("nc", G.ME.car.pid);	// 自分の所持アイテム「車」
		}
		else if(_e.cpeType == CreateParam.TYPE_CPE.PET) {
			param.Add("np", G.ME.pet.pid);	// 自分の所持アイテム「ペット」
		}
		// Both callbacks only close the block screen; the response is not read here.
		RequestUtil.Api("USER_CPE", param.ToForm(), ProcChangedCPE_Complete, ProcChangedCPE_Error);
	}

	/**
	 * @brief
	 * @param _type
	 */
	private void ProcChangedCPE_Error(TYPE_ERROR_MSG _type)
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}

	/**
	 * @brief
	 * @param _json
	 */
	private void ProcChangedCPE_Complete(Dictionary<string, System.Object> _json)
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}

	/**
	 * @brief クレイジー情報リクエスト成功
	 * @param _nextStageCrazyMap クレイジーマップ
	 */
	private void OnSuccess_CrazyInfoRequest(DMap _nextStageCrazyMap)
	{
		// クレイジーマップをERに要求する
		CrazyMgr.CreateCrazyMap(_nextStageCrazyMap, G.LOBBY_CRA.stage.id, () => {
			// ERでクレイジーマップが作られた後、UIRootで作成する必要が出た場合このイベントにそれを作らせる
			G.DispatchEvent(EventCreator.CreateCrazyMap());
			// The Crazy sub-scene is entered only after the map is built and the creation event is
			// dispatched.
			sceneChanger.ChangeScene(LobbySceneType.Crazy);
		});
	}

	/**
	 * @brief クレイジー情報リクエスト失敗
	 */
	private void OnFail_CrazyInfoRequest()
	{
		// Any failed crazy info request leaves the lobby for the title scene.
		SceneChanger.ChangeToTitle();
	}

	private IEnumerator CheckGarbage()
	{
		while(true){
			System.GC.Collect();
			yield return new WaitForSeconds(1.0f);
		}
	}

	// -----------------------------------------------------------------
	// シーン初期化
	// -----------------------------------------------------------------
	/// スケジュールに設定したアクションを順に実行する
	private void PlayNextInitSchedule()
	{
		// Each call advances exactly one step, so a step that calls this twice skips the next
		// step, and one that never calls it halts the sequence. Once the index passes the last
		// step it is reset to -1 and CompleteLobbyInitAll is sent. Example: the first-entry
		// schedule has 17 steps; the call after index 16 makes it 17, equal to Count, so the
		// schedule ends.
		curScheduleIndex++;
		if(initScheduler.Count <= curScheduleIndex) {
			curScheduleIndex = -1;
			G.DispatchEvent(EventCreator.CompleteLobbyInitAll());
			return;
		}
		// The step runs from a coroutine rather than directly, so the block screen can be shown
		// and, after step 0, the frame can end before the step runs.
		StartCoroutine(PlayNextInitSchedule_());
	}
	private IEnumerator PlayNextInitSchedule_()
	{
		// The block screen is open during the frame gap between steps, so input is blocked until
		// the next step starts.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

		// 初回以外はブロックスクリーン閉じる前にウエイト
		if(0 < curScheduleIndex) {
			// Step 0 runs in the same frame; every later step first waits for the end of the
			// current frame.
			yield return new WaitForEndOfFrame();
		}

		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

		// The index has already been advanced by PlayNextInitSchedule when this runs.
		initScheduler[curScheduleIndex]();
	}

	private void InitScheduler()
	{
		// The flags are checked in a fixed order and the first match picks the schedule. The order
		// is new chapter, new stage, stage ready popup, crazy failure, crazy continue, any ready
		// popup, crazy completion, race replay, first entry from title, then normal. Every path
		// clears all schedule flags right after building and before any step runs, so step lambdas
		// cannot read these flags.
		if(G.isNewAdvChapterOpen) {
			// アドベンチャーの新チャプターが開放
			if(G.isAdvNextStage) {
				// 倒して開いた
				InitNewAdvChapterOpenScheduler(true);
			} else {
				// リトライ中に開いた
				InitNewAdvChapterOpenScheduler(false);
			}
			ClearScheduleFlags();
			return;
		}

		if(G.isNewAdvStageOpen) {
			// 新ステージが開放
			if(G.isAdvRetry || G.isAdvNextStage) {
				InitNewAdvStageOpenAndReadyScheduler();
			}else{
				InitNewAdvStageOpenScheduler();
			}
			ClearScheduleFlags();
			return;
		}

		if(G.openStageReadyPopup) {
			// ステージのレディ(バトルスタート前の画面)
			if(G.isAdvRetry) {
				InitAdv_RetryScheduler();
			} else if(G.isAdvNextStage) {
				InitAdv_NextStageScheduler();
			}else{
				// A stage ready popup was requested without the retry or next-stage flag; the
				// error is logged and the normal schedule is used.
				Debug.LogError("true == G.openStageReadyPopup && (false == G.isAdvRetry || false == G.isAdvNextStage)");
				InitNormalScheduler();
			}
			ClearScheduleFlags();
			return;
		}

		// レディスタート前の画面を表示すべきかここで判断する
		TYPE_POPUP readyPopupType = GetReadyPopupType();

		// readyPopupType was taken while the ready popup flags were still set. A crazy failure
		// with the crazy ready popup pending passes true to InitCrazyFailScheduler, which hands it
		// to the fail act.
		if(DCrazyLobby.IsCrazyFailed){
			// クレイジー失敗(ステージレディ含む)
			if(readyPopupType == TYPE_POPUP.gameReadyCrazy) {
				InitCrazyFailScheduler(DCrazyLobby.FailedCrazyID, true);
			}else{
				InitCrazyFailScheduler(DCrazyLobby.FailedCrazyID, false);
			}
		}else if(DCrazyLobby.Continue){
			// クレイジールートコンティニュー
			InitCrazyContinueScheduler();
		}else if(TYPE_POPUP.none != readyPopupType){
			// ゲームレディ
			InitGameReadyScheduler(readyPopupType);
		}else if(DCrazyLobby.IsCrazyComplete) {
			// クレイジールート完走
			InitCrazyCompleteScheduler();
		}else if(G.openRaceReplay) {
			// リプレイ後ランキング
			InitRaceReplayEndScheduler();
		} else if(G.fromTitle) {
			// Only this path queues InitStep_OpenNotice.
			InitFirstEnterScheduler();
		}else{
			InitNormalScheduler();
		}
		ClearScheduleFlags();
	}

	/// ロビーシーンすべてにあるスケジュールフラグのクリアだけはここでやる
	private void ClearScheduleFlags()
	{
		// Resets every flag the branches in InitScheduler test, plus G.curPlayingAdvStage.
		// G.advClearReward is not reset here; the clear reward steps set it to null when their
		// panel is closed.
		G.curPlayingAdvStage = 0;
		G.isNewAdvChapterOpen = false;
		G.isNewAdvStageOpen = false;
		G.isAdvRetry = false;
		G.isAdvNextStage = false;
		DCrazyLobby.IsCrazyFailed = false;
		DCrazyLobby.FailedCrazyID = -1;
		DCrazyLobby.Continue = false;
		G.openStageReadyPopup = false;
		G.openCrazyReadyPopup = false;
		G.openReadyPopupRace2 = false;
		G.openReadyPopupRace5 = false;
		G.openRaceReplay = false;
		G.fromTitle = false;
	}

	/// ゲームを起動して最初のシーンの初期化スケジュールをセットする
	private void InitFirstEnterScheduler()
	{
		// The first steps request chapter info for the saved adventure and crazy chapters, load
		// bundles, build the maps, managers and scene changer, and close the loading screen. Daily
		// notices, popups and rewards follow, and the tutorial check comes last. It differs from
		// InitNormalScheduler in the crazy chapter it requests and in having the notice step.
		initScheduler = new List<Action>();
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(UserStorage.Game.lastEnteredChapterId, UserStorage.Game.lastPlacedCrazyChapterID, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			// Lambdas read their arguments when the step runs, not when the list is built, so
			// G.LOBBY_ADV.map is read after the chapter request step has finished.
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenNotice();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_AdvClearReward();
		});
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		// -1 makes the first PlayNextInitSchedule call run step 0.
		curScheduleIndex = -1;
	}

	/// 特に何もない時に選択された画面に対するスケジュールを作る
	private void InitNormalScheduler()
	{
		// Requests the crazy chapter currently held in G.LOBBY_CRA rather than the saved crazy
		// chapter ID.
		initScheduler = new List<Action>();
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(UserStorage.Game.lastEnteredChapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_AdvClearReward();
		});
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		curScheduleIndex = -1;
	}

	/// レディの画面だけを表示するシーン初期化スケジュールのセット
	private void InitGameReadyScheduler(TYPE_POPUP _readyPopupType)
	{
		initScheduler = new List<Action>();
		// Copied now because ClearScheduleFlags resets G.openCrazyReadyPopup right after this
		// builder returns; the crazy map step reads the copy.
		bool openCrazyReadyPopup = G.openCrazyReadyPopup;
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(G.chapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			// With true, the character is placed one crazy stage back unless it is on a chapter's
			// first stage; see InitStep_CrazyMap.
			InitStep_CrazyMap(openCrazyReadyPopup);
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		// The tutorial check runs before the ready act. When a tutorial starts,
		// CompleteLobbyInitAll is dispatched there and the ready act step is not reached.
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		initScheduler.Add(() => {
			// InitScheduler picks this schedule only when the type is not none.
			InitStep_PlayGameReadyAct(_readyPopupType);
		});
		curScheduleIndex = -1;
	}

	private void InitAdv_RetryScheduler()
	{
		initScheduler = new List<Action>();
		// A retry stays on the saved stage for both the ready target and the map position, and
		// requests G.chapterId as it is now.
		int nextStageID = UserStorage.Game.lastPlacedStageId;
		int chapterID = G.chapterId;
		int stageIdBeforeMove = UserStorage.Game.lastPlacedStageId;
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(chapterID, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(stageIdBeforeMove, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_AdvClearReward();
		});
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		initScheduler.Add(() => {
			InitStep_PlayAdvReadyAct(nextStageID);
		});
		curScheduleIndex = -1;
	}

	/// <summary>
	/// A pending adventure clear reward is any non-null G.advClearReward.
	/// </summary>
	private bool IsAdvClearReward()
	{
		return (null != G.advClearReward);
	}

	private void InitAdv_NextStageScheduler()
	{
		initScheduler = new List<Action>();
		// The next stage is one past the saved stage, and its chapter is the next chapter when the
		// saved stage ends a chapter. The map opens on the saved stage if it belongs to that
		// chapter, otherwise on that chapter's first stage. Example: if chapter 2 spans 11 to 20
		// and the saved stage is 10, the next stage is 11 in chapter 2 and the map starts at 11.
		int nextStageID = UserStorage.Game.lastPlacedStageId + 1;
		int chapterID = CubieUtil.GetChapterID(nextStageID);
		int stageIdBeforeMove = ConvertToValidStageID(UserStorage.Game.lastPlacedStageId, chapterID);
		// With a reward pending, the lobby opens on the current chapter and the saved stage
		// instead; the chapter change happens when the reward panel is closed.
		if(IsAdvClearReward()) {
			chapterID = G.chapterId;
			stageIdBeforeMove = UserStorage.Game.lastPlacedStageId;
		}
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(chapterID, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(stageIdBeforeMove, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		int nextChapterID = CubieUtil.GetChapterID(nextStageID);
		// When the next stage belongs to a later chapter than G.chapterId, the reward step that
		// rebuilds the stage map for that chapter is queued; otherwise the plain reward step is.
		if(G.chapterId < nextChapterID) {
			initScheduler.Add(() => {
				InitStep_AdvClearRewardBeforeNextChapter();
			});
		} else {
			initScheduler.Add(() => {
				InitStep_AdvClearReward();
			});
		}
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		initScheduler.Add(() => {
			InitStep_PlayAdvReadyAct(nextStageID);
		});
		curScheduleIndex = -1;
	}

	/// クレイジールート完走
	private void InitCrazyCompleteScheduler()
	{
		// Chapter info is requested for the completed crazy chapter, and the crazy map places the
		// character at the completed stage. No clear reward or tutorial step is queued.
		initScheduler = new List<Action>();
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(G.chapterId, DCrazyLobby.completeInfo.chapterID, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CompleteCrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_PlayCrazyCompleteAct();
		});
		curScheduleIndex = -1;
	}

	/// クレイジールート失敗
	private void InitCrazyFailScheduler(int _failedCrazyID, bool _gameReady)
	{
		initScheduler = new List<Action>();
		initScheduler.Add(() => {
			// 最後にプレイしていたアドベンチャーチャプターの情報を取得する
			// ※クレイジーマップのレスポンス内にアドベンチャーのステージ情報がなかったためアドベンチャーのステージアイコンを表示させることが出来なかった
			chapterInfoRequestAction(UserStorage.Game.lastEnteredChapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			// The character is hidden before the holder is set and before the fail act plays.
			InitStep_HideCharacterOnCrazyMap();
		});
		initScheduler.Add(() => {
			// Sets the holder for the failed crazy ID and advances right after, in the same step.
			MapHolderManagerBase<CrazyMapHolderManager>.instance.SetHolder(_failedCrazyID);
			PlayNextInitSchedule();

		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_PlayCrazyFailAct(_gameReady);
		});
		curScheduleIndex = -1;
	}

	/// クレイジールート続行
	private void InitCrazyContinueScheduler()
	{
		initScheduler = new List<Action>();
		initScheduler.Add(() => {
			chapterInfoRequestAction(UserStorage.Game.lastEnteredChapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			// The last step waits 0.5 seconds behind a block screen, then opens the crazy ready
			// popup and ends the schedule.
			PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
			StartCoroutine(ActionAfterDelay(0.5f, () => {
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
				CrazyMgr.OpenReadyPopup();
				PlayNextInitSchedule();
			}));
		});
		curScheduleIndex = -1;
	}

	/// リプレイ後ランキング
	private void InitRaceReplayEndScheduler()
	{
		initScheduler = new List<Action>();
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(G.chapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add (() => {
			InitStep_LoadBundles ();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		initScheduler.Add(()=>{
			PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
			StartCoroutine(ActionAfterDelay(0.5f, () => {
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
				// The last step opens the race ranking popup after the same 0.5 second blocked
				// wait.
				PopupControl.OpenPopup(TYPE_POPUP.gameRaceRank, this.gameObject);
				PlayNextInitSchedule();
			}));
		});
		curScheduleIndex = -1;
	}

	private IEnumerator ActionAfterDelay(float _delay, Action _do)
	{
		// WaitForSeconds counts scaled time, so the delay follows Time.timeScale.
		yield return new WaitForSeconds(_delay);
		_do();
	}

	/// ロビーに戻った際に新ステージが開放されていた際の演出
	private void InitNewAdvStageOpenScheduler()
	{
		initScheduler = new List<Action>();
		// Captured when the list is built. The new stage act targets the stage after the saved one
		// without opening the ready popup.
		int nextStageID = UserStorage.Game.lastPlacedStageId + 1;
		initScheduler.Add(() => {
			// チャプター情報をサーバから取得
			chapterInfoRequestAction(G.chapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add(() => {
			InitStep_LoadBundles();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_AdvClearReward();
		});
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		initScheduler.Add(() => {
			InitStep_PlayNewAdvStageOpenAct(false, nextStageID);
		});
		curScheduleIndex = -1;
	}

	/// ロビーに戻ったら新ステージが開放されていた、続けてレディ画面というシーンの初期化スケジュールをセットする
	private void InitNewAdvStageOpenAndReadyScheduler()
	{
		initScheduler = new List<Action>();
		// The target is the saved stage on retry and the next stage when advancing; with neither
		// flag the error is logged and 0 is passed on. InitScheduler calls this only when one of
		// the two flags is set.
		int nextStageID = 0;
		if(G.isAdvRetry) {
			nextStageID = UserStorage.Game.lastPlacedStageId;
		} else if(G.isAdvNextStage) {
			nextStageID = UserStorage.Game.lastPlacedStageId + 1;
		} else {
			Debug.LogError("false == G.isAdvRetry && false == G.isAdvNextStage");
		}
		initScheduler.Add(() => {
			chapterInfoRequestAction(G.chapterId, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add(() => {
			InitStep_LoadBundles();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			InitStep_CloseLoading();
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			InitStep_AdvClearReward();
		});
		initScheduler.Add(() => {
			InitStep_CheckTutorials();
		});
		initScheduler.Add(() => {
			InitStep_PlayNewAdvStageOpenAct(true, nextStageID);
		});
		curScheduleIndex = -1;
	}

	/// ロビーに戻ったら新チャプターが開放されていた際のスケジュールをセットする
	private void InitNewAdvChapterOpenScheduler(bool _gameReady)
	{
		initScheduler = new List<Action>();
		// The next chapter is G.chapterId + 1, and its map opens at that chapter's first stage.
		int nextChapterID = G.chapterId + 1;
		initScheduler.Add(() => {
			chapterInfoRequestAction(nextChapterID, G.LOBBY_CRA.id, OnSuccess_ChapterInfoRequest, OnFail_ChapterInfoRequest);
		});
		initScheduler.Add(() => {
			InitStep_LoadBundles();
		});
		initScheduler.Add(() => {
			InitStep_StageMap(CubieUtil.GetFirstStageID(nextChapterID), G.LOBBY_ADV.map);
		});
		initScheduler.Add(() => {
			InitStep_CrazyMap();
		});
		initScheduler.Add(() => {
			InitStep_SceneManagers();
		});
		initScheduler.Add(() => {
			InitStep_SceneChanger();
		});
		initScheduler.Add(() => {
			// The chapter clear act sits where the other schedules have InitStep_CloseLoading, so
			// this schedule does not dispatch CompleteLobbyInit.
			InitStep_PlayAdvChapterClearAct(_gameReady);
		});
		initScheduler.Add(() => {
			InitStep_ClearYesterdayNoticeIDs();
		});
		initScheduler.Add(() => {
			InitStep_OpenMonthlyRewardAU();
		});
		initScheduler.Add(() => {
			InitStep_OpenAttend();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotionReward();
		});
		initScheduler.Add(() => {
			InitStep_OpenPromotion();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueRestart();
		});
		initScheduler.Add(() => {
			InitStep_OpenLeagueReward();
		});
		initScheduler.Add(() => {
			// The final step uses the callback form of the stage tutorial check. When it calls
			// back, the stage game-ready panel opens if _gameReady is set, and the schedule ends.
			TG.Check_StageTutorial(G.ME.finalClearedStageId, () => {
				if(_gameReady) {
					StageMgr.OpenPanel_GameReady();
				}
				PlayNextInitSchedule();
			});
		});
		curScheduleIndex = -1;
	}

	// -----------------------------------------------------------------
	// シーン初期化へ組み込み
	// -----------------------------------------------------------------
	private void InitStep_LoadBundles()
	{
		// 遅延読込でデータが途中で切り替わるので、Baseにすでにデータがあるものだけを対象にする
		List<string> loadBundles = new List<string>();
		// Bundle names come only from race rankings already loaded. Ranks using the player's own
		// car are skipped, and each name is added once.
		if(G.LOBBY_RAC.ranks != null) {
			foreach(DUserPvp r in G.LOBBY_RAC.ranks) {
				if(r.carMid == G.ME.carMid) {
					// ベース車にも自機車にも必要ないので比較することすら出来ない対象
					continue;
				}
				string bundleName = AssetBundleSettings.instance.GetCarBundleName(r.carMid);
				if(loadBundles.IndexOf(bundleName) == -1) {
					loadBundles.Add(bundleName);
				}
			}
		}
		if (0 < loadBundles.Count) {
			// The schedule advances whether loading succeeded or not.
			SingletonMB<AssetBundleManager>.instance.LoadBundles (loadBundles, (bool _success) => {
				PlayNextInitSchedule();
			});
		} else {
			PlayNextInitSchedule();
		}
	}

	/// ステージマップを作る
	private void InitStep_StageMap(int _stageID, DMap _stageMap)
	{
		// The camera is found by a fixed hierarchy path; CreateCrazyMap and InitStep_SceneManagers
		// use the same path.
		Camera cam = transform.FindChild("SceneChanger/CamPivot/Cam").GetComponent<Camera>();	// 左上の座標計算に使用
		// Each call adds a new LobbyStageMgr component; the step advances only when Init calls
		// OnComplete_InitStageMap.
		StageMgr = transform.FindChild("Scenes/Pivot_Stage/Stage").gameObject.AddComponent<LobbyStageMgr>();
		StageMgr.Init(_stageID, uiRoot.transform, _stageMap, cam, OnComplete_InitStageMap);
	}

	/// クレイジーマップを作る
	private void InitStep_CrazyMap()
	{
		InitStep_CrazyMap(false);
	}

	/// クレイジーマップでCubieを隠す
	private void InitStep_HideCharacterOnCrazyMap()
	{
		CrazyMgr.HideCharacter();
		PlayNextInitSchedule();
	}

	/// クレイジーマップの中でのcubieの居場所を適切に計算して、生成する
	private void InitStep_CrazyMap(bool _openCrazyReadyPopup)
	{
		int stageIdForCubiePos = 0;
		// Without a current crazy stage, 0 is passed as the character position.
		if(G.LOBBY_CRA.stage != null) {
			stageIdForCubiePos = G.LOBBY_CRA.stage.id;
			if(_openCrazyReadyPopup && !IsFirstCrazyStageID(stageIdForCubiePos)) {
				stageIdForCubiePos--;	// キャラの背景転換イベント対策
			}
		}

		CreateCrazyMap(stageIdForCubiePos);
	}

	private bool IsFirstCrazyStageID(int _crazyStageID)
	{
		// True when the ID's last decimal digit is 1. Example: 21 gives true and 23 gives false,
		// so InitStep_CrazyMap moves 23 back to 22.
		return (_crazyStageID % 10 == 1);
	}

	/// チャプタークリアの際の演出をするためのクレイジーマップの置き方を指定して、生成する
	private void InitStep_CompleteCrazyMap()
	{
		CreateCrazyMap(DCrazyLobby.completeInfo.stageID);
	}

	/// クレイジーマップを、指定の場所にキャラクターを置いて生成する
	private void CreateCrazyMap(int _stageIdForCubiePos)
	{
		// Unlike the stage step, UI Root is looked up again here instead of using the uiRoot
		// field.
		Transform uiRootTrans = GameObject.Find("UI Root").transform;
		Camera cam = transform.FindChild("SceneChanger/CamPivot/Cam").GetComponent<Camera>();	// 左上の座標計算に使用
		CrazyMgr = transform.FindChild("Scenes/Pivot_Crazy/Crazy").gameObject.AddComponent<LobbyCrazyMgr>();
		CrazyMgr.Init(uiRootTrans, G.LOBBY_CRA.map, _stageIdForCubiePos, cam, OnComplete_InitCrazyMap);
	}

	/// シーン内マネージャーの初期化・作成
	private void InitStep_SceneManagers()
	{
		Transform uiRootTrans = GameObject.Find("UI Root").transform;
		Camera cam = transform.FindChild("SceneChanger/CamPivot/Cam").GetComponent<Camera>();
		
		// Home and race managers are initialized without callbacks, so this step advances directly
		// at its end.
		HomeMgr = transform.FindChild("Scenes/Pivot_Home/Home").gameObject.AddComponent<LobbyHomeMgr>();
		HomeMgr.Init(uiRootTrans, cam);
		
		RaceMgr = transform.FindChild("Scenes/Pivot_Race/Race").gameObject.AddComponent<LobbyRaceMgr>();
		RaceMgr.Init(uiRootTrans, cam);
		
		// ホーム、ステージ、レースからも共通で使うマネージャー
		CommonMgr = transform.FindChild("Common").GetComponent<LobbyCommonMgr>();
		CommonMgr.Init(uiRootTrans);
		
		PlayNextInitSchedule();
	}
	
	/// シーン変更クラスの初期化・作成
	private void InitStep_SceneChanger()
	{
		// Built after the managers and given this scene and G.lobbyBeginType. Steps that rotate or
		// change sub-scenes must come after this step.
		sceneChanger = transform.FindChild("SceneChanger").gameObject.AddComponent<LobbySceneChanger>();
		sceneChanger.Init(this, G.lobbyBeginType);

		PlayNextInitSchedule();
	}

	/// その日最初のアクセス時のみ、昨日のお知らせを消す
	private void InitStep_ClearYesterdayNoticeIDs()
	{
		// その日最初のアクセスであれば
		// 昨日お知らせしたときに使用したお知らせIDはもう不要なので消す
		if(G.VISIT.isFirstAccessDaily){
			// Visit data and blocked notice IDs are cleared only on the first access of the day.
			G.VISIT.Clear();
			G.NOTICE.ClearBlockIds();
		}

		PlayNextInitSchedule();
	}

	/// お知らせを生成する
	private void InitStep_OpenNotice()
	{
		// When UDWManager.isReviewVersion is set, the notice step is skipped.
		if(UDWManager.isReviewVersion) {
			PlayNextInitSchedule();
		} else {
			noticeOpener.Open(uiRoot, () => { PlayNextInitSchedule(); });
		}
	}

	/// 月初めのauからのお知らせ(現在は何もせず次へ進む)
	private void InitStep_OpenMonthlyRewardAU()
	{
		PlayNextInitSchedule();
	}

	/// 配布プロモーションの報酬を受け取る画面を出す
	private void InitStep_OpenPromotionReward()
	{
		bool hasPromotion = false;
		if(!G.promotionRewards.IsNullOrEmpty()) {
			// Only the first pending promotion reward is considered, and only if PromotionControl
			// has info for its app ID. Otherwise the step advances at once.
			var e = G.promotionRewards[0];
			PromotionInfo info = PromotionControl.Get(e.appId);
			if(info != null) {
				hasPromotion = true;
				PanelPromotionReward panel = PopupControl.OpenPopup(TYPE_POPUP.promotionReward) as PanelPromotionReward;
				panel.Init(info, e);
				panel.OnClosePanel = () => { PlayNextInitSchedule(); };
			}
		}
		if(!hasPromotion) {
			PlayNextInitSchedule();
		}
	}

	/// 配布プロモーションを促すための画面を出す
	private void InitStep_OpenPromotion()
	{
		bool isOpenPopup = false;
		if(PromotionControl.hasData) {
			List<PromotionInfo> results = PromotionControl.GetAll(PromotionReward.Install, true);
			if(!results.IsNullOrEmpty()) {
				PromotionInfo info = results[0];
				// extra holds comma-separated stage IDs; each entry must parse as an int, or
				// int.Parse throws.
				List<int> extra = (from e in info.extra.Split(new[] { ',' }).ToList()
								   select int.Parse(e)).ToList();
				// The popup opens only if the final cleared stage is in that list and the
				// promotion is neither marked nor installed. Only the first result is considered.
				if(extra.IndexOf(G.ME.finalClearedStageId) > -1 && !PromotionControl.IsMarked(info.appId) && !PromotionControl.IsInstalled(info)) {
					isOpenPopup = true;
					PanelPromotion panel = PopupControl.OpenPopup(TYPE_POPUP.promotion) as PanelPromotion;
					panel.Init(info);
					panel.OnClosePanel = () => { PlayNextInitSchedule(); };
				}
			}
		}
		if(!isOpenPopup) {
			PlayNextInitSchedule();
		}
	}

	/// アテンド画面を生成する
	private void InitStep_OpenAttend()
	{
		attendOpener.Open(uiRoot, () => { PlayNextInitSchedule(); });
	}

	/// (チャンピオンに)リーグリスタートした際に、今週のレース順位確定によってはそれを表示する
	private void InitStep_OpenLeagueRestart()
	{
		leagueRestartOpener.Open(() => { PlayNextInitSchedule(); });
	}

	/// リーグ報酬獲得画面を生成する
	private void InitStep_OpenLeagueReward()
	{
		leagueRewardOpener.Open(() => { PlayNextInitSchedule(); });
	}

	/// チュートリアル確認
	private void InitStep_CheckTutorials()
	{
		// A tutorial started by the check ends the schedule early: CompleteLobbyInitAll is
		// dispatched and no later step runs.
		if(!TG.Check_StageTutorial(G.ME.finalClearedStageId)) {
			PlayNextInitSchedule();
		} else {
			G.DispatchEvent(EventCreator.CompleteLobbyInitAll());
		}
	}

	private void InitStep_CloseLoading()
	{
		// OnInitEnd and CompleteLobbyInit mark the point where the lobby is shown;
		// CompleteLobbyInitAll comes only when the whole schedule has finished.
		PopupControl.CloseLoadingPopup();
		OnInitEnd();
		G.DispatchEvent(EventCreator.CompleteLobbyInit());
		PlayNextInitSchedule();
	}

	private void InitStep_PlayCrazyCompleteAct()
	{
		// Each entry act first rotates to and switches the sub-scene, then advances when the
		// manager reports the act is done.
		sceneChanger.RotateToScene(LobbySceneType.Crazy, true);
		sceneChanger.ChangeScene(LobbySceneType.Crazy);
		CrazyMgr.PlayCompleteAct(() => { PlayNextInitSchedule(); });
	}

	private void InitStep_PlayCrazyFailAct(bool _gameReady)
	{
		sceneChanger.RotateToScene(LobbySceneType.Crazy, true);
		sceneChanger.ChangeScene(LobbySceneType.Crazy);
		CrazyMgr.PlayFailAct(_gameReady, () => { PlayNextInitSchedule(); });
	}

	private void InitStep_PlayNewAdvStageOpenAct(bool _openReadyPopup, int _targetStageID)
	{
		StageMgr.PlayNewStageOpenAct(_targetStageID, _openReadyPopup, () => { PlayNextInitSchedule(); });
	}

	private void InitStep_PlayAdvChapterClearAct(bool _gameReady)
	{
		StageMgr.PlayAdvChapterClearAct(_gameReady, () => { PlayNextInitSchedule(); });
	}

	private void InitStep_AdvClearReward()
	{
		if(!IsAdvClearReward()) {
			PlayNextInitSchedule();
			return;
		}
		// The reward act plays first and the panel opens in its callback. Closing the panel clears
		// G.advClearReward, destroys the panel and drops the next reward box over 0.3, then
		// advances.
		StageMgr.PlayAct_AdvClearReward(() => {
			PanelAdvClearReward panel = PopupControl.OpenPopup(TYPE_POPUP.advClearReward, this.gameObject) as PanelAdvClearReward;
			panel.Init(G.advClearReward);
			panel._onClickClose = () => {
				G.advClearReward = null;
				panel.DestroyWithTween();
				StageMgr.PlayAct_FallNextRewardBox(0.3f, () => {
					// When the final cleared stage is 12, a PanelReviewInduction popup is shown
					// and advancing waits for its callback.
					if(G.ME.finalClearedStageId == 12) {
						PanelReviewInduction panel2 = PopupControl.OpenPopup(TYPE_POPUP.ReviewInduction, this.gameObject) as PanelReviewInduction;
						panel2.Init(() => { PlayNextInitSchedule(); });
					}else{
						PlayNextInitSchedule();
					}
				});
			};
		});
	}

	private void InitStep_AdvClearRewardBeforeNextChapter()
	{
		// チャプターまたぎでターンテーブルが動く必要があるタイミングはこちらを使う
		if(!IsAdvClearReward()) {
			PlayNextInitSchedule();
			return;
		}
		StageMgr.PlayAct_AdvClearReward(() => {
			PanelAdvClearReward panel = PopupControl.OpenPopup(TYPE_POPUP.advClearReward, this.gameObject) as PanelAdvClearReward;
			panel.Init(G.advClearReward);
			panel._onClickClose = () => {
				G.advClearReward = null;
				// On close, the next stage's chapter and map position are computed from the saved
				// stage as in InitAdv_NextStageScheduler. CreateStageMap then requests and builds
				// that chapter's map, and only after the map is shown are the panel destroyed and
				// the schedule advanced.
				int nextStageID = UserStorage.Game.lastPlacedStageId + 1;
				int chapterID = CubieUtil.GetChapterID(nextStageID);
				int stageIdBeforeMove = ConvertToValidStageID(UserStorage.Game.lastPlacedStageId, chapterID);
				CreateStageMap(chapterID, stageIdBeforeMove, () => {
					panel.DestroyWithTween();
					PlayNextInitSchedule();
				});
			};
		});
	}

	private void InitStep_PlayAdvReadyAct(int _targetStageID)
	{
		sceneChanger.RotateToScene(LobbySceneType.Stage, true);
		sceneChanger.ChangeScene(LobbySceneType.Stage);
		StageMgr.PlayGameReadyAct(_targetStageID, () => { PlayNextInitSchedule(); });
	}

	/// ゲームレディアクションを再生
	private void InitStep_PlayGameReadyAct(TYPE_POPUP _readyPopupType)
	{
		GameObject uiRoot = GameObject.Find("UI Root");
		switch(_readyPopupType) {
		case TYPE_POPUP.none:
			PlayNextInitSchedule();
			break;
		case TYPE_POPUP.gameReadyCrazy:
			sceneChanger.RotateToScene(LobbySceneType.Crazy, true);
			sceneChanger.ChangeScene(LobbySceneType.Crazy);
			CrazyMgr.PlayGameReadyAct(() => { PlayNextInitSchedule(); });
			break;
		case TYPE_POPUP.gameReadyRace5:
		// Both race ready types rotate to the race sub-scene and open their popup after a 0.5
		// second blocked wait.
		case TYPE_POPUP.gameReadyRace2:
			sceneChanger.RotateToScene(LobbySceneType.Race, true);
			sceneChanger.ChangeScene(LobbySceneType.Race);
			PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
			StartCoroutine(ActionAfterDelay(0.5f, () => {
				PopupControl.OpenPopup(_readyPopupType, uiRoot);
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
				PlayNextInitSchedule();
			}));
			break;
		case TYPE_POPUP.batteryRace:
			// バッテリーが無いので電池売り場だけ開いてシーン遷移させない
			PanelKeyBase panelBR5 = PopupControl.OpenPopup(_readyPopupType) as PanelKeyBase;
			// This case does not call PlayNextInitSchedule, so the schedule stays at this step;
			// the panel's callback opens the 5-race selection.
			panelBR5.Init(() => { PanelGameReadyControl.OpenRace5Select(); });
			break;
		// Other types open their popup over UI Root after the same blocked 0.5 second wait.
		default:
			PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
			StartCoroutine(ActionAfterDelay(0.5f, () => {
				PopupControl.OpenPopup(_readyPopupType, uiRoot);
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
				PlayNextInitSchedule();
			}));
			break;
		}
	}

	/// レディ画面を出すべきかここで判断する
	private TYPE_POPUP GetReadyPopupType()
	{
		TYPE_POPUP readyPopupType = TYPE_POPUP.none;
		// Race2 takes precedence over race5, and race5 over crazy. Race5 turns into the battery
		// popup when a race battery cannot be used.
		if(G.openReadyPopupRace2) {
			readyPopupType = TYPE_POPUP.gameReadyRace2;
		} else if(G.openReadyPopupRace5) {
			if(G.BATTERY.CanUse(TYPE_BATTERY.race)) {
				readyPopupType = TYPE_POPUP.gameReadyRace5;
			} else {
				readyPopupType = TYPE_POPUP.batteryRace;
			}
		} else if(G.openCrazyReadyPopup) {
			readyPopupType = TYPE_POPUP.gameReadyCrazy;
		}
		return readyPopupType;
	}

	/// チャプター情報リクエスト成功
	private void OnSuccess_ChapterInfoRequest(DMap _stageMap, DMap _crazyMap)
	{
		// The map arguments are not read here; success only advances the schedule.
		PlayNextInitSchedule();
	}

	/// ステージマップを生成し終わったら呼ぶ
	void OnComplete_InitStageMap()
	{
		PlayNextInitSchedule();
	}

	/// クレイジーマップを生成し終わったら
	void OnComplete_InitCrazyMap()
	{
		PlayNextInitSchedule();
	}

	/// チャプター情報リクエスト失敗
	void OnFail_ChapterInfoRequest()
	{
		// A failed chapter info request leaves the lobby for the title scene, so no later step
		// runs.
		SceneChanger.ChangeToTitle();
	}

	void LoadBundlesAll (bool _success)
	{
		PlayNextInitSchedule();
	}
}
