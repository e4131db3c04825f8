/*
 * Runs one in-game race scene from load to game over, as a base for the individual game modes.
 * Loading is a callback chain: InitOnAwake resets Game flags and calls InitScene, which registers
 * event handlers and builds the two start counters. InitGameScene then builds the stage, loads car
 * and pet bundles and creates the controllers in InitControls. InitGame releases StartCountDown,
 * which dispatches GAME_READY; the counter that plays then dispatches GAME_START or GAME_RESUME,
 * and those events open the gates that Update and the status coroutine check each tick. Pause,
 * revive and game-over paths drive the same shared Game.isPaused, Game.isReady and
 * Game.becamePaused flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclasses fill in the hooks StartGame, UpdateGame, InitGame, OnDead, OnClear and the UI click
/// handlers; ctlBaseUI is not assigned anywhere in this class.
/// </summary>
public class GameModeBase : SceneBase {
    #region Fields
    // 카메라 컨트롤러
    protected GameCamera ctlCamera;
    // 게임 내 FX 컨트롤러
    protected GameFX ctlFx;

    // 게임 모드
    protected TYPE_GAME_MODE gameMode;
    // 스테이지 로드 연출
    protected BasePanel ctlStageLoading;
    // 게임 모드 별 UI
    protected PanelGameUiBase ctlBaseUI;

    //차량 컨트롤러
    [System.NonSerialized]
    public CarActor ctlCar;
    // 트랙 경로
    [System.NonSerialized]
    public string roadPath;
    // 트랙 매니저
    [System.NonSerialized]
    public TrackManager mgrTrack;
    //랩 타임 매니저
    [System.NonSerialized]
    public LapManager mgrLap;
    //점수 매니저
    [System.NonSerialized]
    public ScoreManager mgrScore;
    //미션 매니저
    [System.NonSerialized]
    public MissionManager mgrMission;
    // 스테이지 로드 완료됨
    [System.NonSerialized]
    public bool isStageLoaded = false;
    //게임 시작됨
    [System.NonSerialized]
    public bool isStarted = false;

    // 클리어 여부
    protected bool isClear = false;
    // 게임 상태
    protected GAME_STATE state;

    // 완벽 클리어 체크
    protected PerfectClearChecker perfectClearChecker;
    #endregion

    #region Properties
    public GameFX fx {
        get { return ctlFx; }
    }
    /// <summary>
    /// Reads through ctlCar, so it is usable only after a car controller has been assigned.
    /// </summary>
    public ParamControl ctlCarParam
    {
        get { return ctlCar.ctlParam; }
    }
    public TYPE_GAME_MODE mode {
        get { return gameMode; }
    }
    /// <summary>
    /// Both conditions are needed: the stage flag is set by SetStageLoadCompleted, and Game.isReady
    /// is set by OnEvent_GameStart.
    /// </summary>
    public bool ready {
        get {
            return this.isStageLoaded && Game.isReady;
        }
    }
    /// <summary>
    /// In raceReplay mode this reports ready without looking at ctlCar; in any other mode a null
    /// car counts as not ready.
    /// </summary>
    public bool isActorReady {
        get {
            if (gameMode == TYPE_GAME_MODE.raceReplay) {
                return true;
            } else {
                return ctlCar != null && ctlCar.isReady;
            }
        }
    }
    /// <summary>
    /// In non-replay modes a missing car counts as dead, so checks that skip dead actors also skip
    /// the case where no car exists.
    /// </summary>
    public bool isActorDead {
        get {
            if (gameMode == TYPE_GAME_MODE.raceReplay) {
                return false;
            } else {
                return ctlCar == null || ctlCar.isDead;
            }
        }
    }
    public BtnJump btnJump {
        get { return ctlBaseUI.btnJump; }
    }
    public BtnSkill btnSkill {
        get { return ctlBaseUI.btnSkill; }
    }
    #endregion

    #region Initialize
    /// <summary>
    /// Game.isReady and Game.isPaused are reset before InitScene, so Update stays gated until a new
    /// GAME_START event sets isReady again.
    /// </summary>
    protected void InitOnAwake(TYPE_GAME_MODE _mode) {
        G.Init();

        // ShaderVariantCollection.WarmUp compiles the listed shader variants now, so they do not
        // stall the first frame that draws with them.
        var warmup = ResourceUtil.Load<ShaderVariantCollection>("Shaders/NewShaderVariants");
        warmup.WarmUp();

        PopupControl.InitMiniLoadingPopup();

        // 게임 모드 지정
        this.gameMode = _mode;
        Game.isReady = false;
        Game.isPaused = false;

        InitScene();
    }

    /// <summary>
    /// The scene's bundles are unloaded first and then loaded again; InitScene runs in the load
    /// callback whatever _success reports.
    /// </summary>
    override protected void CheckAssetBundle(System.Action _callback = null) {
        List<string> bundleList = AssetBundleSettings.instance.GetBundles(sceneType);
        SingletonMB<AssetBundleManager>.instance.UnloadBundles(bundleList, true); // InGame은 강제로 Unload 해줌(메모리부족으로 인한 크러쉬를 방지)
        SingletonMB<AssetBundleManager>.instance.LoadBundles(bundleList, (_success) => {
            InitScene();
        });
    }

    /// <summary>
    /// The base scene setup runs first. After that come the handler registrations, so start, pause,
    /// resume, tutorial and quality events reach this object from here on.
    /// </summary>
    override protected void InitScene() {
        base.InitScene();

        // 이벤트 핸들러 등록
        G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_READY, OnEvent_GameReady);
        G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_START, OnEvent_GameStart);
        G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_PAUSE, OnEvent_GamePause);
        G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_RESUME, OnEvent_GameResume);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_RETRY_IN_PAUSE_PANEL, OnClick_RetryInPausePanel);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_EXIT_INGAME, OnClick_ExitInGame);
        G.ED.AddEventListener<ETutorialEvent>(CubieEventType.TUTORIAL_ACTION, OnEvent_TutorialAction);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);

        GameAudioListener.Create();

        // 시작 카운터 초기화
        InitStartCounter();

        SingletonMB2<RandomBoxItemRepository>.instance.Init();

        // 광고 캐쉬
        SingletonMB<FyberManager>.instance.StartPrecaching();

        SingletonMB2<InGameTutorialControl>.instance.Init(this);
        SingletonMB2<IdentityQuery>.instance.Init();

        // 완벽 클리어 제어 초기화
        perfectClearChecker = gameObject.AddComponent<PerfectClearChecker>();
    }

    /// <summary>
    /// Only the tick type of detection is handled. The game is paused through the UI, an error
    /// popup is shown and the type is reported as an integer under "type".
    /// </summary>
    protected override void OnSpeedHackDetected(TYPE_SPEED_HACK _type) {
        if (TYPE_SPEED_HACK.tick != _type) {
            return;
        }

        ctlBaseUI.OnClickPause();
        PopupControl.OpenErrorPopup()
            .SetType(TYPE_ERROR_MSG.abusing)
            .SetOkCallback(null)
            .Init(0);
        DRequestParam param = new DRequestParam();
        param.Add("type", (int)_type);
        RequestUtil.Api("ABUSING_LOG", param.ToForm(), OnSpeedHackDetected_Complete, OnSpeedHackDetected_Error);
    }
    /// <summary>
    /// The error callback and the completion callback both restart detection, so monitoring goes on
    /// whether or not the report succeeded.
    /// </summary>
    protected override void OnSpeedHackDetected_Error(TYPE_ERROR_MSG _type) {
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
    }

    protected override void OnSpeedHackDetected_Complete(Dictionary<string, object> _json) {
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
    }

    /// <summary>
    /// Copies the mode and, when present, the player's car into the static Game state before
    /// building, so later code that reads Game.gameMode sees this scene's mode.
    /// </summary>
    protected void InitGameScene() {
       
        Game.gameMode = gameMode;
        if (G.ME != null && G.ME.car != null)
            Game.car = G.ME.car;

        // 스테이지 빌드시작
        BuildStage();
    }
    protected void BuildStage() {
        // A new BuilderNormalTrack component is added on every call; OnBuild_Complete is wired
        // before ProcBuild starts.
        BuilderNormalTrack stageBuilder = this.gameObject.AddComponent<BuilderNormalTrack>();
        // 빌드 완료됨
        stageBuilder.onBuild = OnBuild_Complete;
        // 빌드 시작
        stageBuilder.ProcBuild(G.mapDataList, G.mapData);
    }
    /// <summary>
    /// Second step of the load chain, entered with the built road path; it moves on to unit
    /// loading.
    /// </summary>
    protected void OnBuild_Complete(string _roadPath) {
        // 로드 루트명 저장(병목구간 판단용)
        roadPath = _roadPath;

        // 유닛 로드
        LoadUnits();
    }

    protected void LoadUnits() {
        // 자동차, 펫 로드
        List<string> unitBundles = GetUnitBundles();
        // With no unit bundles the controllers start at once, without waiting on the bundle
        // manager.
        if (unitBundles.Count > 0)
        {
            // The callback ignores _success and always goes on to create the controllers.
            SingletonMB<AssetBundleManager>.instance.LoadBundles(unitBundles,
                                                                 (_success) => {
                // 자동차, 펫 로드 완료된 이후에 생성해야 합니다.
                StartCoroutine(LazyInitControls());
            });
        }
        else
        {
            StartCoroutine(LazyInitControls());
        }
    }

    private IEnumerator LazyInitControls()
    {
        // Waits for the end of the current frame, so InitControls runs after the frame in which
        // the build or bundle load finished.
        yield return new WaitForEndOfFrame();
        InitControls();
    }

    /// <summary>
    /// Sets the stage-loaded flag that ready, Update and CanUpdatingStatus require, then announces
    /// that the stage load is complete.
    /// </summary>
    protected void SetStageLoadCompleted() {
        this.isStageLoaded = true;
        G.DispatchEvent<EGameEvent>(EventCreator.CompleteInGameStageLoad());
    }

    /// <summary>
    /// Returns one bundle name per owned unit. With both a car and a pet the list has two names;
    /// with no player data, or with neither unit, it is empty and LoadUnits skips loading.
    /// </summary>
    protected virtual List<string> GetUnitBundles()
    {
        List<string> bundles = new List<string>();

        if (null == G.ME) {
            return bundles;
        }

        if (null != G.ME.car) {
            bundles.Add(AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        }
        if (null != G.ME.pet) {
            bundles.Add(AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid));
        }

        return bundles;
    }

    /// <summary>
    /// The order matters here. The track manager must exist before the lap manager, which reads
    /// lapCount from it, and before the camera, which follows startSignTransform.
    /// </summary>
    protected virtual void InitControls() {

        // Needs scene objects named _GamePlayFX and _Track; GameObject.Find returns null when no
        // such object is active.
        ctlFx = GameObject.Find("_GamePlayFX").GetComponent<GameFX>();
        ctlFx.Init();
        this.mgrTrack = new TrackManager(this);
        this.mgrTrack.Init(GameObject.Find("_Track"));

        this.mgrLap = new LapManager(this);
        this.mgrLap.Init(this.mgrTrack.lapCount);

        // 카메라
        this.ctlCamera = GetComponentInChildren<Camera>().GetComponent<GameCamera>();
        this.ctlCamera.SetFollowTarget(mgrTrack.startSignTransform, TYPE_CAMERA_TARGET.actor);

        // 동적 연출용 이펙트 제어 초기화
        SingletonMB2<CTSTween>.instance.Init();

        // 타격 이펙트 레포지토리 초기화
        SingletonMB2<ObstacleSfxRepository>.instance.Init();

        SingletonMB2<DecoControl>.instance.Init();

        // Both coroutines start here but only poll until their flags (startUpdatingStatus,
        // startCountDown) are set later.
        StartCoroutine(UpdateStatus_Coroutine());
        StartCoroutine(StartCountDown());
    }

    /// <summary>
    /// Calls Init on every CTSAnimation and CTSParticleSystem under the StageSetting object and
    /// under the ObjectPool, then chooses between tutorial and game start.
    /// </summary>
    protected void InitControls_End() {
        ctlStageLoading = null;

        // 초기화 대상 목록 생성
        List<CTSAnimation> ctsAnimList = new List<CTSAnimation>();

        StageSetting stageSetting = FindObjectOfType<StageSetting>();
        Transform stageTransform = stageSetting.transform;

        ObjectPool pool = FindObjectOfType<ObjectPool>();
        Transform poolTransform = pool.transform;

        // CTSAnimation
        CTSAnimation[] stageCtsAnims = stageTransform.GetComponentsInChildren<CTSAnimation>(true);
        for (int i=0, max=stageCtsAnims.Length; i<max; i++) {
            ctsAnimList.Add(stageCtsAnims[i]);
        }
        CTSAnimation[] poolCtsAnims = poolTransform.GetComponentsInChildren<CTSAnimation>(true);
        for (int i=0, max=poolCtsAnims.Length; i<max; i++) {
            ctsAnimList.Add(poolCtsAnims[i]);
        }

        // 함수 호출
        for (int i=0; i<ctsAnimList.Count; i++) {
            ctsAnimList[i].Init();
        }



        // 파티클 시스템 목록 시저으이로 초기화
        List<CTSParticleSystem> particleSysList = new List<CTSParticleSystem>();

        // CTSParticleSystem
        CTSParticleSystem[] stageCtsPs = stageTransform.GetComponentsInChildren<CTSParticleSystem>(true);
        for (int i = 0, max = stageCtsPs.Length; i < max; i++)
        {
            particleSysList.Add(stageCtsPs[i]);
        }
        CTSParticleSystem[] poolCtsPs = poolTransform.GetComponentsInChildren<CTSParticleSystem>(true);
        for (int i = 0, max = poolCtsPs.Length; i < max; i++)
        {
            particleSysList.Add(poolCtsPs[i]);
        }

        // 함수 호출
        for (int i = 0; i < particleSysList.Count; i++)
        {
            particleSysList[i].Init();
        }

        // Switches on Game.gameMode, which InitGameScene copied from gameMode. Adventure,
        // adventureBoss, tutorial and crazy show the tutorial on first play; every other mode goes
        // straight to InitGame.
        switch (Game.gameMode) {
            case TYPE_GAME_MODE.adventure: {
                    if (Game.isFirstPlay) {
                        InitTutorial();
                    } else {
                        InitGame();
                    }
                }
                break;
            case TYPE_GAME_MODE.adventureBoss: {
                    if (Game.isFirstPlay) {
                        InitTutorial();
                    } else {
                        InitGame();
                    }
                }
                break;
            case TYPE_GAME_MODE.tutorial: {
                    if (Game.isFirstPlay) {
                        InitTutorial();
                    } else {
                        InitGame();
                    }
                }
                break;
            case TYPE_GAME_MODE.crazy: {
                    if (Game.isFirstPlay) {
                        InitTutorial();
                    } else {
                        InitGame();
                    }
                }
                break;
            default: {
                    InitGame();
                }
                break;
        }
    }

    private void InitTutorial() {
        // The prefab path takes the stage id padded to four digits; for example, stage 7 becomes
        // PanelTutorial_0007.
        BasePanel panelTutorial = PopupControl.CreatePopup(TYPE_POPUP.gameTutorial, string.Format("Scene/Panels/Tutorial/PanelTutorial_{0:0000}", G.stageId), false, GameObject.Find("_GamePlayUI"));

        // If no tutorial panel was created the game starts anyway; otherwise it starts when the
        // panel closes.
        if (panelTutorial != null)
            panelTutorial.OnClosePanel = InitTutorial_End;
        else
            InitGame();
    }

    private void InitTutorial_End() {
        InitGame();
    }

    /// <summary>
    /// Updates the track weather and then sets startCountDown, which releases the waiting
    /// StartCountDown coroutine.
    /// </summary>
    protected virtual void InitGame() {
        this.mgrTrack.UpdateWeather();

        // 시작 연출
        startCountDown = true;
    }

    protected bool startCountDown = false;
    /// <summary>
    /// Polls every 0.1 s until InitGame sets startCountDown, then waits another 0.3 s and starts
    /// the camera zoom and the gate animation.
    /// </summary>
    protected IEnumerator StartCountDown()
    {
     
        while (true)
        {
            if (startCountDown) {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.3f);

        ctlCamera.StartZoomIn(true);
        
        // 시작 게이트 연출
        mgrTrack.startDoor.PlayAnimation_Start();

        // Only adventure stage 1 waits for the gate animation delay before the countdown is
        // requested.
        if (Game.gameMode == TYPE_GAME_MODE.adventure && G.stageId == 1) {
            yield return new WaitForSeconds(mgrTrack.startDoor.delay);
        }

        // Passing true makes OnEvent_GameReady play the first start counter rather than the resume
        // counter.
        G.ED.DispatchEvent<EGameEvent>(EventCreator.GameReadyEvent(true));
    }

    /// <summary>
    /// Collects the stage's _Item, _Obstacle, _Sign and _Gimmick children by name. Any that are
    /// missing are skipped, so the list holds zero to four objects.
    /// </summary>
    protected virtual List<GameObject> GetPreloadingTarget() {
        List<GameObject> targetList = new List<GameObject>();

        string[] targetNames = { "_Item", "_Obstacle", "_Sign", "_Gimmick" };
        GameObject stageObj = FindObjectOfType<StageSetting>().gameObject;

        Transform tempTransform = null;
        for (int i=0; i<targetNames.Length; i++) {
            tempTransform = stageObj.transform.FindChild(targetNames[i]);
            if (null != tempTransform) {
                targetList.Add(tempTransform.gameObject);
            }
        }

        return targetList;
    }

    /// <summary>
    /// The base version returns false, so Update and status refreshes stop at this gate unless a
    /// subclass overrides it.
    /// </summary>
    protected virtual bool StartGame() {
        return false;
    }
    #endregion


    #region Update
    /// <summary>
    /// The gates run in order: pause, stage and readiness, the mode's StartGame, then car ready and
    /// alive. ctlCar is only touched after StartGame succeeds.
    /// </summary>
    protected virtual void Update()
    {
        if (Game.isPaused) {
            return;
        }
        if (!this.isStageLoaded || !Game.isReady) {
            return;
        }
        if (!StartGame()) {
            return;
        }
        if (!ctlCar.isReady) {
            return;
        }
        if (ctlCar.isDead) {
            return;
        }

        // Lap time advances by Game.deltaTime, and only on frames that pass every gate above.
        this.mgrLap.IncrTime(Game.deltaTime);

         UpdateGame();
        // 에너지 부족
        ctlBaseUI.ToggleEnergyEmptyAlert(ctlCar.ctlParam.energy.remains == 0);
    }
    protected virtual void UpdateGame() { }
    #endregion


    #region Status
    /// <summary>
    /// Uses the same conditions as the gates in Update, so the on-screen status refreshes only
    /// while the game is actually running.
    /// </summary>
    protected virtual bool CanUpdatingStatus() {
        return !Game.isPaused && this.isStageLoaded && Game.isReady && StartGame() && ctlCar.isReady && !ctlCar.isDead;
    }

    /// <summary>
    /// First phase: polls until OnEvent_GameStart sets startUpdatingStatus. Second phase: refreshes
    /// the UI status every 0.1 s while CanUpdatingStatus allows, and it never exits.
    /// </summary>
    private IEnumerator UpdateStatus_Coroutine() {
        while (true) {
            if (startUpdatingStatus) {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        while (true) {
            if (CanUpdatingStatus()) {
                ctlBaseUI.UpdateStatus();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion


    #region Game Event Handler

    #region Start Counter
    private CounterBase startCounterFirst;
    private CounterBase startCounterResume;

    /// <summary>
    /// Builds both counters from their prefabs at the world origin. The true variant is the first
    /// start and its close callback starts the game; the false variant is for resume and its close
    /// callback resumes it. Both stay hidden until needed.
    /// </summary>
    private void InitStartCounter() {
        startCounterFirst = ResourceUtil.CreateGameObject(PrefabUtil.GetStartCounter(true)).GetComponent<CounterBase>();
        startCounterFirst.transform.position = Vector3.zero;
        startCounterFirst.transform.rotation = Quaternion.identity;
        startCounterFirst.onClose = OnEnd_StartCounter;
        startCounterFirst.gameObject.SetActive(false);

        startCounterResume = ResourceUtil.CreateGameObject(PrefabUtil.GetStartCounter(false)).GetComponent<CounterBase>();
        startCounterResume.transform.position = Vector3.zero;
        startCounterResume.transform.rotation = Quaternion.identity;
        startCounterResume.onClose = OnEnd_ResumeCounter;
        startCounterResume.gameObject.SetActive(false);
    }

    /// <summary>
    /// The null checks let this run before InitStartCounter has created the counters.
    /// </summary>
    private void HideAllStartCounter() {
        if (null != startCounterFirst) {
            startCounterFirst.gameObject.SetActive(false);
        }
        if (null != startCounterResume) {
            startCounterResume.gameObject.SetActive(false);
        }
    }
    #endregion


    #region Game Status
    // 게임준비 이벤트
    protected void OnEvent_GameReady(EGameEvent _e)
    {
        // Blocks input during the countdown; OnEnd_StartCounter or OnEnd_ResumeCounter removes the
        // block when the counter finishes.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.game);

        HideAllStartCounter();
        // isFirst is true only from StartCountDown; the revive paths send false, which plays the
        // resume counter.
        if (_e.isFirst) {
            startCounterFirst.gameObject.SetActive(true);
            startCounterFirst.Play();
        } else {
            startCounterResume.gameObject.SetActive(true);
            startCounterResume.Play();
        }
    }

    // (첫)START 카운터 출력 완료됨
    private void OnEnd_StartCounter() {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.game);

        startCounterFirst.gameObject.SetActive(false);
        // Ends the first countdown by dispatching GAME_START, which OnEvent_GameStart handles.
        G.ED.DispatchEvent<EGameEvent>(EventCreator.GameStartEvent());
    }

    // RESUME 카운터 출력 완료됨
    private void OnEnd_ResumeCounter() {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.game);

        startCounterResume.gameObject.SetActive(false);
        // GAME_RESUME reaches OnEvent_GameResume, which clears Game.isPaused.
        G.ED.DispatchEvent<EGameEvent>(EventCreator.GameResumeEvent());
    }

    /// <summary>
    /// Opens the Update gates: Game.isReady, Game.isPaused and the status coroutine flag are all
    /// set here.
    /// </summary>
    protected void OnEvent_GameStart(EGameEvent _e)
    {
        // 게임 시작 전
        Game.isReady = true;

        // 정지 상태 해제요청 확인
        Game.isPaused = false;

        // 상태 갱신 시작
        startUpdatingStatus = true;

        // 녹화 시작에 실패하는 경우가 회피
        if (gameMode != TYPE_GAME_MODE.raceReplay) {
            EveryplayControl.StartRecording();
        }

        // If the app went to the background at any earlier point (becamePaused), the pause panel
        // opens as soon as the game starts.
        if (Game.becamePaused && !this.ctlBaseUI.isOpenedPausePanel) {
            this.ctlBaseUI.OnClickPause();
        }
    }

    /// <summary>
    /// Recording is paused here; the handler changes no game flag.
    /// </summary>
    protected void OnEvent_GamePause(EGameEvent _e)
    {
        EveryplayControl.PauseRecording();
    }

    /// <summary>
    /// Clearing Game.isPaused here is what lets Update run again after a resume countdown.
    /// </summary>
    protected void OnEvent_GameResume(EGameEvent _e)
    {
        EveryplayControl.ResumeRecording();
        Game.isPaused = false;
    }

    // 튜토리얼에서 강제 스킬 발동
    protected void OnEvent_TutorialAction(ETutorialEvent _e) {
        // clickAction sends a press and then a release within one call; clickFever sends only the
        // press.
        switch (_e.actionType) {
            case TYPE_GAME_TUTORIAL_ACTION.resetJump:
                this.btnJump.Reset();
                break;
            case TYPE_GAME_TUTORIAL_ACTION.clickAction:
                btnJump.FireAction(true);
                btnJump.FireAction(false);
                break;
            case TYPE_GAME_TUTORIAL_ACTION.clickFever:
                btnSkill.FireAction(true);
                break;
            case TYPE_GAME_TUTORIAL_ACTION.chargeFever:
                ctlCar.mgrAbility.SetFullCharge();
                // The UI is refreshed right after the full charge so the change shows without
                // waiting for the next status tick.
                ctlBaseUI.UpdateStatus();
                break;
        }
    }

    private void OnChangeGameQuality(EUIEvent _e)
    {
        G.gameQuality = _e.quality;
    }
    #endregion


    #region BATTERY 리바이브
    // 배터리 리바이브 이벤트
    protected void OnEvent_BatteryRevive(EGameEvent _e) {
        // The revive itself runs as a coroutine because it waits before reviving the car.
        ProcBatteryRevive(_e.pos);
    }

    // 단순 게임 리바이브 이벤트
    protected void OnEvent_Revive(EGameEvent _e) {
        // 아이템 획득 알림 숨김
        ctlBaseUI.HideItemAlert();

        // 에너지 부족 알림 숨김
        ctlBaseUI.ToggleEnergyEmptyAlert(false);

        // 점프 버튼 초기화
        ctlBaseUI.btnJump.Reset();

        // 게임 정지
        Game.isPaused = true;

        // 일시정지 UI 닫습니다.
        if (!ctlBaseUI.isOpenedPausePanel) {
            // With the pause panel closed, a resume countdown starts, and its end dispatches
            // GAME_RESUME, which clears isPaused; with the panel open, the panel is only closed.
            G.ED.DispatchEvent<EGameEvent>(EventCreator.GameReadyEvent(false));
        } else {
            ctlBaseUI.ClosePausePanel();
        }
    }
    #endregion

    #region GAME OVER

    // 게임 종료됨
    protected virtual void OnEvent_GameOver(EGameEvent _e) {
        // 아이템 획득 알림 숨김
        ctlBaseUI.HideItemAlert();

        // 에너지 부족 알림 숨김
        ctlBaseUI.ToggleEnergyEmptyAlert(false);

        // The four crash types all explode the car and wait 1.5 s before failing; exit and every
        // unlisted type fail at once.
        switch (_e.gameoverType) {
            case TYPE_GAMEOVER.wrongRoad: {
                    ctlCar.Explosion();
                    OnDeadYield(1.5f);
                }
                break;
            case TYPE_GAMEOVER.falling: {
                    ctlCar.Explosion();
                    OnDeadYield(1.5f);
                }
                break;
            case TYPE_GAMEOVER.hitWall: {
                    // Only a wall hit also shakes the camera, with rotation.
                    ctlCamera.Shake(0.5f, true);
                    ctlCar.Explosion();
                    OnDeadYield(1.5f);
                }
                break;
            case TYPE_GAMEOVER.instanceDeath: {
                    ctlCar.Explosion();
                    OnDeadYield(1.5f);
                }
                break;
            case TYPE_GAMEOVER.exit:
            default: {
                    OnDead();
                }
                break;
        }
    }

    /// <summary>
    /// Plays the crying body animation and then hands the delayed fail to a coroutine.
    /// </summary>
    private void OnDeadYield(float _waitTime) {
        ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Cry, false);
        StartCoroutine(OnDeadYield_Internal(_waitTime));
    }

    /// <summary>
    /// Clearing Game.isReady and setting Game.isPaused stops Update and status refreshes during the
    /// wait; the pause is lifted again just before OnDead runs.
    /// </summary>
    private IEnumerator OnDeadYield_Internal(float _waitTime) {
        Game.isReady = false;
        Game.isPaused = true;

        yield return new WaitForSeconds(_waitTime);
        Game.isPaused = false;
        OnDead();
    }

    /// <summary>
    /// The base version dispatches the in-game fail event; overrides decide whether to keep that.
    /// </summary>
    protected virtual void OnDead() {
        G.DispatchEvent<EGameEvent>(EventCreator.InGameFail());
    }

    /// <summary>
    /// Empty hook; nothing in this class calls it.
    /// </summary>
    protected virtual void OnClear() {
    }
    #endregion


    #region Application Pause Event Handler
    // 일시정지됨
    protected override void ProcApplicationPause() {
        // Setting timeScale to 0 freezes scaled time while the app is in the background, and
        // becamePaused records that this happened so later code can show the pause panel.
        UDWManager.Reset();
        Time.timeScale = 0;
        Game.isPaused = true;
        Game.becamePaused = true; // 일시정지된 이력이 있음

        // Countdowns are hidden only once the game is both started and ready.
        if (this.isStarted && Game.isReady) {
            HideAllStartCounter();
        }
    }

    // 슬립 체크
    protected override void ProcApplicationResume() {
        // pausedTime is inherited rather than declared here. Example: paused at 100 s and resumed
        // at 450 s gives 100 + 300 = 400, which is below 450, so the scene returns to the title
        // instead of checking service status.
        float now = Time.realtimeSinceStartup;
        Time.timeScale = 1;

        if (pausedTime < 0) { // 게임실행직후
            // none.
        } else if (pausedTime >= now) { // info 모듈 관련 실행직후
            // none.
        } else if (pausedTime + 5 * 60f < now) { // 기타 등등
            GotoTitleByResume();
            return;
        }

        ProcCheckServiceStatus();
    }


    /// <summary>
    /// Set by OnEvent_GameStart; it moves UpdateStatus_Coroutine from polling into its refresh
    /// loop.
    /// </summary>
    private bool startUpdatingStatus = false;


    /// <summary>
    /// Before the game is ready it only clears becamePaused. Otherwise it opens the pause panel,
    /// but only if the game has started, no tutorial is open and the actor is alive.
    /// </summary>
    protected override void ProcCheckServiceStatus_Complete() {
        if (!Game.isReady) {
            Game.becamePaused = false;
            return;
        }
        if (!this.isStarted) {
            return;
        }
        if (SingletonMB2<InGameTutorialControl>.instance.IsOpen()) {
            return;
        }
        if (this.isActorDead) {
            return;
        }

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.game);
        this.ctlBaseUI.OpenPausePanel();
    }
    #endregion
    #endregion


    #region User API

    #region REVIVE
    protected void ProcBatteryRevive(Vector3 _pos) {
        StartCoroutine(ProcBatteryRevive_Internal(_pos));
    }

    /// <summary>
    /// The status is refreshed first, before any alerts are hidden, because the car may arrive here
    /// with its energy already spent.
    /// </summary>
    private IEnumerator ProcBatteryRevive_Internal(Vector3 _pos) {
        // 에너지 다 쓴상태로 타워에 들어왔을수 있음. 
        ctlBaseUI.UpdateStatus();

        // 아이템 획득 알림 숨김
        ctlBaseUI.HideItemAlert();

        // 에너지 부족 알림 숨김
        ctlBaseUI.ToggleEnergyEmptyAlert(false);

        // 점프 버튼 초기화
        ctlBaseUI.btnJump.Reset();

        // 게임 정지
        Game.isPaused = true;

        // 배속 보정을 하지 않는다.
        yield return new WaitForSeconds(1.2f);
        // The car is revived only after the 1.2 s wait, while Game.isPaused still holds Update.
        ctlCar.Revive(TYPE_REVIVE.none);

        // GameResume에 의해서 재개가 됩니다.
        // 하지만 일시정지상태라면 player가 일시정지 클릭으로 재개합니다.
        G.ED.DispatchEvent<EGameEvent>(EventCreator.BatteryReviveShowEvent(ctlCar.pos));
        // After a background pause the pause panel opens, so the player resumes by hand. Otherwise
        // a resume countdown runs unless the panel is already open; with the panel open nothing is
        // dispatched.
        if (Game.becamePaused) {
            ctlBaseUI.OpenPausePanel();
        }
        else if (!this.ctlBaseUI.isOpenedPausePanel) {
            G.ED.DispatchEvent<EGameEvent>(EventCreator.GameReadyEvent(false));
        }
    }
    #endregion

    // 카메라 타겟 지정
    public void SetCameraFollowTarget(Transform _target) {
        // These camera helpers use ctlCamera, which InitControls assigns, so they cannot be used
        // before that point.
        ctlCamera.SetFollowTarget(_target, TYPE_CAMERA_TARGET.actor);
    }

    // 카메라 설정
    public void ResetSetting(GameCameraSetting _setting) {
        ctlCamera.ResetSetting(_setting);
    }

    // 카메라 흔들기
    public void ShakeCamera(float _duration, bool _withRotation) {
        ctlCamera.Shake(_duration, _withRotation);
    }

    // 콤보 메시지 전시
    public void SpawnComboMessage(int _combo) {
        // These UI forwarders pass straight to ctlBaseUI, which must have been set by the
        // subclass.
        ctlBaseUI.SpawnComboMessage(_combo);
    }

    // 스코어 메시지 전시(일반)
    public void SpawnNormalScoreMessage(int _score, Vector3 _pos) {
        ctlBaseUI.SpawnNormalScoreMessage(_score, _pos);
    }

    // 스코어 메시지 전시(큰폰트)
    public void SpawnBigScoreMessage(int _score, Vector3 _pos) {
        ctlBaseUI.SpawnBigScoreMessage(_score, _pos);
    }

    // 스코어 메시지 전시(콤보)
    public void SpawnComboScoreMessage(int _score, Vector3 _pos) {
        ctlBaseUI.SpawnComboScoreMessage(_score, _pos);
    }

    // 아이템 알림 띄우기
    public void ShowItemAlert(TYPE_ITEM _type, float _effDuration) {
        ctlBaseUI.ShowItemAlert(_type, _effDuration);
    }

    // 게임 화면정보 업데이트
    public void UpdateStatus() {
        ctlBaseUI.UpdateStatus();
    }
    #endregion


    #region UI 이벤트 핸들러
    /// <summary>
    /// Empty hooks registered for the retry and exit clicks; modes override them to act.
    /// </summary>
    protected virtual void OnClick_RetryInPausePanel(EUIEvent _e) {
    }

    protected virtual void OnClick_ExitInGame(EUIEvent _e) {
    }
    #endregion
}
