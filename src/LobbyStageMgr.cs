// The adventure area of the lobby: builds the chapter's stage map, places the player's cubie on the
// current stage, moves it between open stages and opens the stage ready popup (twin of LobbyCrazyMgr).
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Init must run first. It finds the UI children, adds the builder, reward and reaction components,
/// and starts the first map build.
/// </summary>
public class LobbyStageMgr : LobbySceneMgrBase
{
	/// <summary>
	/// Height and duration of each single hop between neighbouring path blocks.
	/// </summary>
	private readonly float JUMP_HEIGHT = 1f;
	private readonly float JUMP_DURATION = 0.4f;

	private GameObject stageRoot = null;
	private Camera cam = null;
	private Transform stageMap = null;
	private TweenPosition chapterNameTween = null;
	private BuilderChapterMap builder = null;
	private AdvClearRewardActor rewardActor = null;
	private ReactionObjOnStageMapMgr reactionObj = null;
	private GameObject character = null;
	private JumpActor jumpActor = null;
	/// <summary>
	/// Bundle of the latest requested cubie model. A load that finishes for another name is
	/// dropped.
	/// </summary>
	private string currentCarBundleName;
	/// stage blocks (with holders), by stage id
	private List<ItemStageMapBlock> stageBlockList = new List<ItemStageMapBlock>();
	/// every block the cubie hops over (stage blocks and branch tiles), in path order
	private List<ItemStageMapBlock> pathList = new List<ItemStageMapBlock>();
	private int curStageID = 0;
	/// <summary>
	/// True while the hop coroutine runs. OnClick ignores map clicks during that time.
	/// </summary>
	private bool isMoving = false;
	/// <summary>
	/// Callback of the pending map build. It is reset to a no-op after it runs, so it fires once.
	/// </summary>
	private Action onComplete = () => { };

	public void Init(int _stageID, Transform _uiRoot, DMap _map, Camera _cam, Action _onComplete)
	{
		// Expects the UI root to have a Stage child with TopRight/ChapterName and
		// Center/BtnStageWorld below it.
		stageRoot = _uiRoot.FindChild("Stage").gameObject;
		chapterNameTween = stageRoot.transform.FindChild("TopRight/ChapterName").GetComponent<TweenPosition>();
		EventDelegate.Set(stageRoot.transform.FindChild("Center/BtnStageWorld").GetComponent<UIButton>().onClick, OnClick_StageWorld);
		cam = _cam;

		builder = gameObject.AddComponent<BuilderChapterMap>();
		rewardActor = gameObject.AddComponent<AdvClearRewardActor>();
		reactionObj = gameObject.AddComponent<ReactionObjOnStageMapMgr>();

		GetCenter().LookAt(Vector3.zero);
		CreateStageMap(_stageID, _map, _onComplete);
	}

	public override void SetActive(bool _enabled)
	{
		stageRoot.SetActive(_enabled);
		ShowModel(!_enabled);
	}

	public Transform GetCenter()
	{
		return base.transform.parent.FindChild("Center");
	}

	/// Builds the map of the stage's chapter and puts the cubie on that stage.
	public void CreateStageMap(int _stageID, DMap _map, Action _onComplete)
	{
		// The previous map is removed before the new build starts. The stage id and callback are
		// kept for OnComplete_BuildStageMap.
		if (null != stageMap)
		{
			DestroyImmediate(stageMap.gameObject);
			stageMap = null;
		}
		curStageID = _stageID;
		onComplete = _onComplete;
		builder.Init(_map, OnComplete_BuildStageMap, false);
	}

	/// <summary>
	/// Only an ObjectButton under the pointer gets the press state; other hits are ignored.
	/// </summary>
	public void OnPress(Vector2 _screenPos, bool _isDown)
	{
		RaycastHit _hit;
		if (!Raycast(_screenPos, out _hit))
			return;
		ObjectButton _btn = _hit.transform.GetComponent<ObjectButton>();
		if (null != _btn)
		{
			_btn.OnPress(_isDown);
		}
	}

	/// <summary>
	/// Nothing reacts while the cubie is hopping. An object button wins over a stage block, and a
	/// locked block is ignored. Clicking the current stage opens the popup at once. Any other stage
	/// blocks the screen for the hop and unblocks it before the popup opens.
	/// </summary>
	public void OnClick(Vector2 _screenPos)
	{
		RaycastHit _hit;
		if (!Raycast(_screenPos, out _hit) || isMoving)
			return;
		ObjectButton _btn = _hit.transform.GetComponent<ObjectButton>();
		if (null != _btn)
		{
			_btn.OnClick();
			return;
		}
		ItemStageMapBlock _block = FindStageBlock(_hit.transform);
		if (null == _block || !_block.Usable)
			return;

		G.DispatchEvent(EventCreator.ClickLobbyAdvStage());
		if (_block.StageID == curStageID)
		{
			OpenPanel_GameReady();
			return;
		}
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		MoveCharacter(_block.StageID, () => {
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
			OpenPanel_GameReady();
		});
	}

	/// Opens the ready popup of the current stage, or the battery shop first when no key is left.
	public void OpenPanel_GameReady()
	{
		// The lobby's stage data is set before the battery check, so either popup path works on
		// the current stage.
		G.LOBBY_ADV.InitStage(curStageID);
		if (G.BATTERY.CanUse(TYPE_BATTERY.normal))
		{
			PanelGameReadyControl.OpenAdv();
		}
		else
		{
			// Without a normal battery, the ready popup opens only from the battery popup's
			// callback.
			PanelBatteryNormal _popupBattery = PopupControl.OpenPopup(TYPE_POPUP.batteryNormal, gameObject) as PanelBatteryNormal;
			_popupBattery.Init(() => {
				PanelGameReadyControl.OpenAdv();
			});
		}
	}

	/// The cubie hops to the target stage, then the ready popup opens.
	public void PlayGameReadyAct(int _targetStageID, Action _onEnd)
	{
		// The screen stays blocked through the 0.2 s delay and the hops, until the popup opens.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		StartCoroutine(DoAfterDelay(0.2f, () => {
			MoveCharacter(_targetStageID, () => {
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
				OpenPanel_GameReady();
				_onEnd();
			});
		}));
	}

	/// The newly opened stage lights up and the cubie hops onto it.
	public void PlayNewStageOpenAct(int _targetStageID, bool _openReadyPopup, Action _onEnd)
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		// The last-stage effect is swapped for the open effect during the move and swapped back
		// after it.
		MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(false);
		MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(true);
		StartCoroutine(DoAfterDelay(0.5f, () => {
			MoveCharacter(_targetStageID, () => {
				MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(false);
				MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(true);
				PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
				if (_openReadyPopup)
				{
					OpenPanel_GameReady();
				}
				_onEnd();
			});
		}));
	}

	/// The new chapter's opening: the unlock in the world list, the cubie stone sent to the boss, the cubie falling in.
	public void PlayAdvChapterClearAct(bool _gameReady, Action _onEnd)
	{
		// The actor is added only for this act and destroyed before _onEnd runs.
		AdvNewChapterOpenActor _actor = gameObject.AddComponent<AdvNewChapterOpenActor>();
		// with _gameReady the lobby's tutorial step opens the ready popup of the stage the cubie lands on
		_actor.Play(reactionObj, () => {
			Destroy(_actor);
			_onEnd();
		});
	}

	/// The reward box on the stage just cleared opens.
	public void PlayAct_AdvClearReward(Action _onEnd)
	{
		rewardActor.Play(G.ME.finalClearedStageId, _onEnd);
	}

	public void PlayAct_FallNextRewardBox(float _delay, Action _onEnd)
	{
		rewardActor.FallNextRewardBox(_delay, _onEnd);
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCubieOnUI);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCubieOnUI);
		}
	}

	/// <summary>
	/// Casts from the lobby camera through the screen point and takes the first collider hit.
	/// </summary>
	bool Raycast(Vector2 _screenPos, out RaycastHit _hit)
	{
		Ray _ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
		return Physics.Raycast(_ray, out _hit);
	}

	// The stage block whose holder (or the block itself) was hit.
	ItemStageMapBlock FindStageBlock(Transform _hit)
	{
		// Holder i is taken to belong to stageBlockList[i], the list the holder manager was given
		// in OnComplete_BuildStageMap. Walking up the parents, the first holder or block with
		// stageNum above 0 wins, so branch tiles (stageNum 0) are passed over.
		List<Transform> _holders = MapHolderManagerBase<StageMapHolderManager>.GetHolderList();
		for (Transform _t = _hit; null != _t; _t = _t.parent)
		{
			int _index = _holders.IndexOf(_t);
			if (-1 < _index)
				return stageBlockList[_index];
			ItemStageMapBlock _block = _t.GetComponent<ItemStageMapBlock>();
			if (null != _block && 0 < _block.stageNum)
				return _block;
		}
		return null;
	}

	void OnComplete_BuildStageMap(Transform _map)
	{
		stageMap = _map;
		stageMap.name = "StageMap";
		stageMap.parent = transform;
		stageMap.localPosition = Vector3.zero;
		stageMap.localRotation = Quaternion.identity;
		stageMap.localScale = Vector3.one;

		// Sorted by pathOrder, then stageNum; blocks with pathOrder 3 and 5 go 3 first.
		// stageBlockList keeps only blocks with stageNum above 0, in stageNum order.
		pathList = new List<ItemStageMapBlock>(stageMap.GetComponentsInChildren<ItemStageMapBlock>());
		pathList.Sort((_a, _b) => (_a.pathOrder != _b.pathOrder) ? _a.pathOrder - _b.pathOrder : _a.stageNum - _b.stageNum);
		stageBlockList = pathList.FindAll(e => 0 < e.stageNum);
		stageBlockList.Sort((_a, _b) => _a.stageNum - _b.stageNum);
		for (int i = 0; i < stageBlockList.Count; i++)
		{
			// A block is usable only when its stage id is at most lastUnlockStageID.
			stageBlockList[i].Usable = stageBlockList[i].StageID <= G.ME.lastUnlockStageID;
		}

		MapHolderManagerBase<StageMapHolderManager>.Init(stageMap, stageBlockList);
		rewardActor.SetRewardBoxes(stageBlockList);
		foreach (BossOnStageMap _boss in stageMap.GetComponentsInChildren<BossOnStageMap>())
		{
			_boss.Init();
		}

		// SetCurStage calls G.LOBBY_ADV.InitStage before InitChapterName reads G.LOBBY_ADV.stage.
		SetCurStage(curStageID);
		InitChapterName();
		SetSceneModel(transform);
		// No model exists yet. CreateCharacter calls Init again with the model once its bundle has
		// loaded.
		reactionObj.Init(null, stageMap);
		CreateCharacter();
		onComplete();
		onComplete = () => { };
	}

	void CreateCharacter()
	{
		// The name is stored before the load starts, so the callback can tell whether it is still
		// the latest request.
		currentCarBundleName = AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid);
		SingletonMB<AssetBundleManager>.instance.LoadBundle(currentCarBundleName, (AssetBundle _bundle) => {
			// a load that ends after a newer selection is dropped
			if (null == _bundle || _bundle.name != currentCarBundleName)
				return;

			// The old model is destroyed only once its replacement is ready.
			Destroy(character);
			character = ResourceUtil.CreateGameObject(null, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel), currentCarBundleName);
			character.transform.parent = stageMap;
			character.transform.localRotation = Quaternion.identity;
			character.transform.localScale = LobbyScene.CHARACTER_SCALE;
			character.SetLayer(5);
			jumpActor = character.AddComponent<JumpActor>();
			// Clicking the model opens the ready popup of the current stage.
			character.AddComponent<ObjectButton>().Init((UIButton)null, cam, OpenPanel_GameReady);
			// Placed on curStageID as it is when the load ends, which may differ from when it was
			// requested.
			PlaceCharacter(curStageID);
			reactionObj.Init(character, stageMap);

			G.DispatchEvent(EventCreator.CreateLobbyCubie(LobbySceneType.Stage, character));
		});
	}

	// The stage the cubie stands on becomes the one the lobby remembers and plays next.
	void SetCurStage(int _stageID)
	{
		// Also stores the stage and its chapter in UserStorage.Game.
		curStageID = _stageID;
		UserStorage.Game.lastPlacedStageId = _stageID;
		UserStorage.Game.lastEnteredChapterId = CubieUtil.GetChapterID(_stageID);
		G.LOBBY_ADV.InitStage(_stageID);
	}

	/// <summary>
	/// Does nothing for a stage not on the path. The model faces the next path block; on the last
	/// block it keeps its rotation.
	/// </summary>
	void PlaceCharacter(int _stageID)
	{
		int _index = GetPathIndex(_stageID);
		if (-1 == _index)
			return;
		character.transform.position = pathList[_index].transform.position;
		if (_index + 1 < pathList.Count)
		{
			LookTo(pathList[_index + 1].transform.position);
		}
	}

	/// <summary>
	/// The target becomes the current stage before any hop. With no model, an unknown stage, or the
	/// same index, the model is placed directly and the move ends at once. Otherwise it hops
	/// through every path index in between, branch tiles included: from 2 to 5 it visits 3, 4, 5;
	/// from 5 to 2 it visits 4, 3, 2.
	/// </summary>
	void MoveCharacter(int _targetStageID, Action _onEnd)
	{
		int _from = GetPathIndex(curStageID);
		int _to = GetPathIndex(_targetStageID);
		SetCurStage(_targetStageID);
		if (null == character || -1 == _from || -1 == _to || _from == _to)
		{
			if (null != character)
				PlaceCharacter(_targetStageID);
			OnMoveEnd(_onEnd);
			return;
		}
		List<Transform> _paths = new List<Transform>();
		int _dir = (_to > _from) ? 1 : -1;
		// The bound _to + _dir makes _to itself the last hop.
		for (int i = _from + _dir; i != _to + _dir; i += _dir)
		{
			_paths.Add(pathList[i].transform);
		}
		StartCoroutine(Jump(_paths, _onEnd));
	}

	/// <summary>
	/// Each hop waits for JumpActor's end callback before the next one starts, and the model turns
	/// toward each block first.
	/// </summary>
	IEnumerator Jump(List<Transform> _paths, Action _onEnd)
	{
		isMoving = true;
		for (int i = 0; i < _paths.Count; i++)
		{
			bool _arrived = false;
			LookTo(_paths[i].position);
			jumpActor.Jump(_paths[i], JUMP_HEIGHT, JUMP_DURATION, () => { _arrived = true; });
			while (!_arrived)
				yield return null;
		}
		isMoving = false;
		OnMoveEnd(_onEnd);
	}

	/// <summary>
	/// Sent after every move, including instant ones, with the stage now current.
	/// </summary>
	void OnMoveEnd(Action _onEnd)
	{
		G.DispatchEvent(EventCreator.MoveEndCharacterOnStageMap(curStageID));
		_onEnd();
	}

	int GetPathIndex(int _stageID)
	{
		// Compares each block's stageNum with the given id; -1 when none matches.
		return pathList.FindIndex(e => e.stageNum == _stageID);
	}

	// Turns the cubie toward a position on the map (the model faces backwards, as on the crazy map).
	void LookTo(Vector3 _targetPos)
	{
		Vector3 _dir = _targetPos - character.transform.position;
		_dir.y = 0f;
		// A target straight above or below gives no flat direction, so the rotation is kept.
		if (Vector3.zero == _dir)
			return;
		character.transform.LookAt(character.transform.position + _dir);
		character.transform.Rotate(Vector3.up, 180f);
	}

	void InitChapterName()
	{
		UILabel _chapterName = stageRoot.transform.FindChild("TopRight/ChapterName/Text").GetComponent<UILabel>();
		_chapterName.text = G.LOBBY_ADV.stage.chapterName;
	}

	IEnumerator DoAfterDelay(float _delay, Action _do)
	{
		// WaitForSeconds counts scaled time.
		yield return new WaitForSeconds(_delay);
		_do();
	}

	void OnClick_StageWorld()
	{
		PanelStageWorld _popupStageWorld = PopupControl.OpenPopup(TYPE_POPUP.stageWorld, gameObject) as PanelStageWorld;
		_popupStageWorld.Init();
	}

	void OnChangeLobbyScene(EUIEvent _e)
	{
		// The chapter name slides in again each time the Stage lobby scene is chosen.
		if (LobbySceneType.Stage == _e.lobbySceneType)
		{
			chapterNameTween.ResetToBeginning();
			chapterNameTween.PlayForward();
		}
	}

	void OnChangeMyCubieOnUI(EUIEvent _e)
	{
		// The model is rebuilt only when one already exists.
		if (null != character)
		{
			CreateCharacter();
		}
	}
}
