/*
 * Runs the crazy-map lobby view. Init registers the static instance, finds the UI under the Crazy
 * root, sets up the character and then builds the map. When the feature is locked or no map is
 * given, a placeholder cube prefab is spawned and the callback runs at once. Otherwise
 * CrazyMapBuilder builds the map and OnComplete_BuildCrazyMap wires the character, object buttons,
 * chapter name, block mover and unlock actor before firing the stored callback. Screen presses are
 * raycast to ObjectButton components, and listeners added in Awake drive the ready popup, the
 * chapter-name tween and the unlock sequence after the world panel closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LobbyCrazyMgr : LobbySceneMgrBase
{
	/// <summary>
	/// Set by Init; the static GetPathList and GetCharacter read it and need a built map.
	/// </summary>
	private static LobbyCrazyMgr instance = null;
	private GameObject crazyRoot = null;
	private Camera cam = null;
	private Transform crazyMap = null;
	private TweenPosition chapterNameTween = null;
	private CharacterOnCrazyMap character = null;
	private CrazyMapBlockMover crazyMapBlockMover = null;
	private CrazyUnlockChecker newUnlockChecker = null;
	private CrazyUnlockActor unlockActor = null;
	private System.Action onComplete = () => { };
	private List<ObjectButton> objectButtons = null;
	/// <summary>
	/// Stage used to place the character once the build reports back.
	/// </summary>
	private int stageIdForCubiePos = 0;
	private GameObject uilock = null;
	/// <summary>
	/// Reward chest path in maps that have a _Moving group; REWARD_OBJ_PATH_OLD is the path used in
	/// maps without one.
	/// </summary>
	private readonly string REWARD_OBJ_PATH = "CrazyMap/_Moving/Moving_5/P_a00_Btn_CrazyChest";
	private readonly string REWARD_OBJ_PATH_OLD = "CrazyMap/_Deco/P_a00_Btn_CrazyChest";
	private readonly string CRAZY_MAP_BOTTOM_OBJ_PATH = "CrazyMap/_Deco/P_a00_Magma_Top";


	public static List<ItemStageMapBlock> GetPathList()
	{
		List<ItemStageMapBlock> _pathList = new List<ItemStageMapBlock>(instance.crazyMap.FindChild ("_Sign").GetComponentsInChildren<ItemStageMapBlock>());
		// Sorts by pathOrder, lowest first.
		_pathList.Sort ((_a, _b) => {
			return _a.pathOrder - _b.pathOrder;
		});
		return _pathList;
	}

	public static GameObject GetCharacter() 
	{
		return instance.character.GetCharacter();
	}

	public void Init(Transform _uiRoot, DMap _map, int _stageIdForCubiePos, Camera _cam, System.Action _onComplete)
	{
		instance = this;
		crazyRoot = _uiRoot.FindChild("Crazy").gameObject;
		chapterNameTween = crazyRoot.transform.FindChild("TopRight/ChapterName").GetComponent<TweenPosition>();
		cam = _cam;
		newUnlockChecker = new CrazyUnlockChecker();

		character = gameObject.GetComponent<CharacterOnCrazyMap>();
		character.Init();

		InitCenter();
		CreateCrazyMap(_map, _stageIdForCubiePos, _onComplete);
	}

	public override void SetActive(bool _enabled)
	{
		crazyRoot.SetActive(_enabled);

		// ShowModel always gets the opposite of _enabled, so the model and the UI root are never
		// shown together by this call.
		ShowModel(!_enabled);
		// Buttons are left untouched while the feature is locked or before any were created; null
		// entries stand for buttons whose object was not found.
		if (!TG.NavUnlock(LOCK_NAV.Crazy) || null == objectButtons)
			return;
		
		for (int i=0; i<objectButtons.Count; i++) {
			if (null == objectButtons[i])
				continue;
			
			objectButtons[i].SetActive(_enabled);
		}
	}

	public Transform GetCenter()
	{
		return base.transform.parent.FindChild("Center");
	}

	public void CreateCrazyMap(DMap _map, int _stageIdForCubiePos, System.Action _onComplete)
	{
		stageIdForCubiePos = _stageIdForCubiePos;

		// 기존 Prefab 제거
		if(null != crazyMap) 
		{
			// DestroyImmediate removes the old map at once, so path lookups later in this call
			// cannot find it.
			DestroyImmediate(crazyMap.gameObject);
		}

		// InitLock runs first on every call, so the lock overlay is refreshed even when _map is
		// null.
		if (InitLock() || _map == null)
		{
			GameObject _obj = ResourceUtil.CreateGameObject(transform, PrefabUtil.GetStagePrefabPath("P_SM_CrazyCube"));
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localScale = Vector3.one;

			SetSceneModel(transform);
			crazyRoot.transform.FindChild("TopRight/ChapterName").gameObject.SetActive(false);
			_onComplete();

		}
		else
		{
			// Kept until OnComplete_BuildCrazyMap runs it, because the build reports back through
			// that callback.
			onComplete = _onComplete;
			CrazyMapBuilder.Build(transform, _map, OnComplete_BuildCrazyMap);
		}
	}

	public void HideCharacter()
	{
		character.Hide();
	}

	public void PlayGameReadyAct(Action _onEnd)
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		// The block popup opened here is closed in the coroutine once the character reaches the
		// current stage.
		StartCoroutine(PlayGameReadyAct_Coroutine(0.2f, _onEnd));
	}

	public void PlayCompleteAct(Action _onEnd)
	{
		// A fresh actor component is added for each play and destroyed when it reports the end.
		CrazyCompleteActor _actor = gameObject.AddComponent<CrazyCompleteActor>();
		_actor.Play(character, 0.3f, () => {
			Destroy(_actor);
			_onEnd();
		});
	}

	public void PlayFailAct(bool _gameReady, Action _onEnd)
	{
		CrazyFailActor _actor = gameObject.AddComponent<CrazyFailActor>();
		if (_gameReady) {
			// Only this branch reopens the ready popup, before the actor is removed and the caller
			// is notified.
			_actor.Play(character, crazyMapBlockMover, () => {
				OpenReadyPopup();
				Destroy(_actor);
				_onEnd();
			});
		}
		else {
			_actor.Play(character, crazyMapBlockMover, () => {
				Destroy(_actor);
				_onEnd();
			});
		}
	}

	public void OnPress(Vector2 _screenPos, bool _isDown)
	{
		Ray ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
		RaycastHit hitInfo;
		// Only the nearest collider hit is examined, so an ObjectButton behind it gets no press.
		if (Physics.Raycast(ray, out hitInfo))
		{
			ObjectButton _btn = hitInfo.transform.GetComponent<ObjectButton>();
			if(null != _btn)
			{
				_btn.OnPress(_isDown);
			}
		}
	}
	public void OnClick(Vector2 _screenPos)
	{
		Ray ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo))
		{
			ObjectButton _btn = hitInfo.transform.GetComponent<ObjectButton>();
			if(null != _btn)
			{
				_btn.OnClick();
			}
		}
	}

	public void OpenReadyPopup()
	{
		// With no crazy battery available, the battery popup is shown instead, and it opens the
		// ready panel through its callback.
		if (G.BATTERY.CanUse(TYPE_BATTERY.crazy))
		{
			PanelGameReadyControl.OpenCrazy();
		}
		else
		{
			PanelKeyBase _popupBattery = PopupControl.OpenPopup(TYPE_POPUP.batteryCrazy, gameObject) as PanelKeyBase;
			_popupBattery.Init(() => {
				PanelGameReadyControl.OpenCrazy();
			});
		}
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_CHARACTER_ON_CRAZY_MAP, OnClick_Character);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLOSE_PANEL_CRAZY_WORLD, OnClosePanelCrazyWorld);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.START_CRAZY_TUTORIAL, OnStartCrazyTutorial);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_CHARACTER_ON_CRAZY_MAP, OnClick_Character);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLOSE_PANEL_CRAZY_WORLD, OnClosePanelCrazyWorld);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.START_CRAZY_TUTORIAL, OnStartCrazyTutorial);
		}
	}

	void PlayUnlockAct()
	{
		// The unlock actor's end callback does nothing here.
		unlockActor.Play(() => {});
	}

	IEnumerator PlayGameReadyAct_Coroutine(float _delay, System.Action _onEnd)
	{
		// The character starts at the previous stage and walks to the current one after the delay.
		character.SetPosToPrevStage();
		yield return new WaitForSeconds (_delay);
		character.MoveToCurStage(() => {
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
			OpenReadyPopup();
			_onEnd();
		});
	}

	void InitCenter()
	{
		Transform _center = GetCenter();
		// Points the Center transform toward the world origin.
		_center.LookAt(Vector3.zero);
	}

	void InitObjectButtons(bool _enabled)
	{
		objectButtons = new List<ObjectButton>();
		objectButtons.Add(InitObjectBtn("CrazyMap/_Deco/P_a00_Btn_Crazymap", "Center/BtnCrazyWorld", new Vector2(0, 0), OnClick_CrazyWorld, _enabled));
		// The reward button is tagged and kept only when its object exists, while the map button
		// above is added even if InitObjectBtn returned null.
		ObjectButton _btn = InitObjectBtn(REWARD_OBJ_PATH, "Center/BtnCrazyReward", new Vector2(0, 0), OnClick_RewardObject, _enabled);
		if (null != _btn)
		{
			_btn.tag = "CrazyRewardBox";
			objectButtons.Add(_btn);
		}
	}

	ObjectButton InitObjectBtn(string _objectPath, string btn2DPath, System.Action _onClick, bool _enabled)
	{
		return InitObjectBtn(_objectPath, btn2DPath, Vector2.zero, _onClick, _enabled);
	}

	ObjectButton InitObjectBtn(string _objectPath, string btn2DPath, Vector2 _offset, System.Action _onClick, bool _enabled)
	{
		ObjectButton _objBtn = null;
		
		UIButton _btn = crazyRoot.transform.FindChild(btn2DPath).GetComponent<UIButton>();
		
		Transform _rewardObjTrans = transform.FindChild(_objectPath);
		
		// A missing 3D object or a disabled request hides the 2D button and returns null.
		if (null == _rewardObjTrans || false == _enabled)
		{
			_btn.gameObject.SetActive(false);
			return _objBtn;
		}
		
		_objBtn = _rewardObjTrans.gameObject.AddComponent<ObjectButton>();
		_objBtn.Init(_btn, _offset, cam, _onClick);
		
		return _objBtn;
	}

	bool InitLock() 
	{
		bool _isLock = !TG.NavUnlock(LOCK_NAV.Crazy);
		uilock = crazyRoot.transform.FindChild("Lock").gameObject;
		NGUITools.SetActive(uilock, _isLock);
		// On this path _isLock is true, so the buttons are built with enabled set to true.
		if(_isLock)
			InitObjectButtons(_isLock);
		
		return _isLock;
	}

	void InitChapterName()
	{
		UILabel _chapterName = crazyRoot.transform.FindChild("TopRight/ChapterName/Text").GetComponent<UILabel>();
		_chapterName.text = Singleton<TableCrazy>.instance.GetChapterInfo(G.LOBBY_CRA.id).name;
	}

	void InitCrazyMapBlockMover() {
		crazyMapBlockMover = GetComponent<CrazyMapBlockMover>();
		crazyMapBlockMover.Init(CrazyMapHolderManager.GetHolderList(), GetRewardObj(), GetMapBlockList(), GetCrazyMapBlockBottom());
	}

	void InitCrazyUnlockActor() {
		unlockActor = GetComponent<CrazyUnlockActor>();
		unlockActor.Init(character, crazyMapBlockMover);
	}

	List<Transform> GetMapBlockList() {
		List<Transform> _mapBlockList = new List<Transform>();

		// Maps with a _Moving group use only its children. Otherwise _Map children come before
		// _Road children, and this order decides which block CrazyMapBlockMover picks when several
		// lie near a position.
		Transform _mapMoving = crazyMap.FindChild("_Moving");
		if (null != _mapMoving) {
			for (int i=0; i<_mapMoving.childCount; i++) {
				_mapBlockList.Add(_mapMoving.GetChild(i));
			}
			return _mapBlockList;
		}

		Transform _map = crazyMap.FindChild("_Map");
		for (int i=0; i<_map.childCount; i++) {
			_mapBlockList.Add(_map.GetChild(i));
		}
		Transform _road = crazyMap.FindChild("_Road");
		if (null != _road) {
			for (int i=0; i<_road.childCount; i++) {
				_mapBlockList.Add(_road.GetChild(i));
			}	
		}

		return _mapBlockList;
	}

	float GetCrazyMapBlockBottom() {
		// One unit below the magma top; for example, a top at y = 0.5 gives a bottom of -0.5.
		return base.transform.FindChild(CRAZY_MAP_BOTTOM_OBJ_PATH)
			.position.y - 1.0f;
	}

	Transform GetRewardObj() {
		// The old path is tried first; maps with _Moving keep the chest under Moving_5.
		Transform _rewardObj = base.transform.FindChild(REWARD_OBJ_PATH_OLD);
		if (null == _rewardObj) {
			// _Moving 추가된 크레이지맵에 Prefab 변화
			_rewardObj = base.transform.FindChild(REWARD_OBJ_PATH);
		}
		return _rewardObj;
	}

	void ShowChapterName() {
		chapterNameTween.ResetToBeginning();
		chapterNameTween.PlayForward();
	}

	void OnComplete_BuildCrazyMap(Transform _crazyMap)
	{
		// Stored before the steps below, because GetMapBlockList reads crazyMap, and the block
		// mover must exist before the unlock actor is given it.
		crazyMap = _crazyMap;

		SetSceneModel(transform);

		character.Create(crazyMap, stageIdForCubiePos, cam);
		InitObjectButtons(true);
		InitChapterName();
		InitCrazyMapBlockMover();
		InitCrazyUnlockActor();

		onComplete();
		// Reset so that each stored callback runs only once.
		onComplete = () => {};
	}

	void OnClick_Character(EUIEvent _e)
	{
		OpenReadyPopup();
	}
	void OnClick_CrazyWorld()
	{
		PanelCrazyWorld _popupCrazyWorld = PopupControl.OpenPopup(TYPE_POPUP.crazyWorld, gameObject) as PanelCrazyWorld;
		_popupCrazyWorld.Init();
	}

	void OnClick_RewardObject()
	{
		PopupControl.OpenPopup(TYPE_POPUP.crazyRewardPreview, gameObject);
	}

	void OnChangeLobbyScene(EUIEvent _e)
	{
		switch (_e.lobbySceneType)
		{
		// Only the Crazy scene replays the chapter-name tween from its start.
		case LobbySceneType.Crazy:
			ShowChapterName();
			break;
		}
	}

	void OnClosePanelCrazyWorld(EUIEvent _e) {
		int _chapterID = _e.chapterID;
		// IsUnlock is true while the chapter is not yet recorded, so this sequence plays once per
		// chapter: record it, drop the blocks instantly, hide the character, then let the unlock
		// actor raise the blocks and drop the character back in.
		if (newUnlockChecker.IsUnlock(_chapterID)) {
			newUnlockChecker.AddAtUnlockList(_chapterID);
			crazyMapBlockMover.MoveDownAllDirectly();
			HideCharacter();
			PlayUnlockAct();
		}
	}

	void OnStartCrazyTutorial(EUIEvent _e)
	{
	}
}
