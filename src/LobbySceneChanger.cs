/*
 * Lets the player turn the lobby camera between four scenes placed around the origin, and keeps
 * the matching scene manager active. Init collects the scene centers and managers, derives one
 * flattened direction per scene, registers event listeners and snaps to the starting scene. Drags
 * and navigation clicks set a target yaw that the RotateCam coroutine springs toward. Releasing a
 * drag settles on the nearest or an adjacent scene. ChangeScene switches the active managers and
 * broadcasts the new scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbySceneChanger : MonoBehaviour {
	/// <summary>
	/// Starts as None, so the first ChangeScene from Init passes its same-scene check.
	/// </summary>
	private LobbySceneType curSceneType = LobbySceneType.None;
	/// <summary>
	/// Serves as the spring strength for RotateCam and, in OnPress, as the angle in degrees within
	/// which a released drag stays on its scene.
	/// </summary>
	private const float ROTATION_STRENGTH = 20f;

	private LobbyScene lobbyScene;
	private Transform camPivot;
	private Transform camTF;
	/// <summary>
	/// Goal yaw that RotateCam springs toward; OnDrag adds to it, so successive drag events build
	/// on each other.
	/// </summary>
	private float targetAngle;
	/// <summary>
	/// Accumulated pivot yaw in degrees; the code never wraps it back into 0-360.
	/// </summary>
	private float curAngle;
	/// <summary>
	/// Holds one flattened direction per rotatable scene, in sceneCenterList order. Its count of
	/// four bounds the wrap-around of next and previous, so the Common manager is never a rotation
	/// target.
	/// </summary>
	private List<Vector3> sceneDirList;
	private List<Transform> sceneCenterList;
	private int curSceneIndex;
	private List<LobbySceneMgrBase> lobbySceneMgrList;
	private float pressDownTime;

	public void Init(LobbyScene _lobbyScene, LobbySceneType lobbySceneType) {
		lobbyScene = _lobbyScene;
		
		InitSceneCenters(lobbyScene);
		InitLobbySceneMgrList();

		camPivot = transform.FindChild("CamPivot");
		camTF = camPivot.FindChild("Cam");
		curAngle = camPivot.localEulerAngles.y;
		targetAngle = curAngle;
		SetSceneDirList(sceneCenterList);
		InitListeners();

		RotateToScene(lobbySceneType, true);
		ChangeScene(lobbySceneType);
	}

	public void RotateToScene(LobbySceneType _sceneType, bool _immediately) {
		// Casting the scene type to an index assumes the enum values follow the order of the
		// center and manager lists.
		int _sceneIdx = (int)_sceneType;
		float _angle = GetAngleForLookingAtScene(_sceneIdx);
		Rotate(_angle, _immediately);
	}

	public void ChangeScene(LobbySceneType _sceneType) {
		if (curSceneType == _sceneType) return;

		SetActive(_sceneType);
		curSceneType = _sceneType;
		curSceneIndex = (int)curSceneType;

		G.ED.DispatchEvent(EventCreator.ChangeLobbyScene(curSceneType));
	}

	public void OnDrag(Vector2 _delta) {
		// Stopping by name works because RotateCam is always started by its name string.
		StopCoroutine("RotateCam");
		// Each event turns by a fifth of the horizontal delta, e.g. a 50-pixel drag adds 10
		// degrees to the current target.
		float _angle = _delta.x * 0.2f;

		RotationParam _param = new RotationParam();
		_param.angle = targetAngle + _angle;
		_param.immediately = false;
		_param.rotationStrengh = ROTATION_STRENGTH;

		StartCoroutine("RotateCam", _param);
	}

	public void OnPress(bool _isDown) {
		if (_isDown) {
			pressDownTime = Time.time;

			// On press, picks the scene whose direction is closest to where the pivot faces, and
			// shows every scene's full model while the user drags.
			int _closeSceneIndex = 0;
			float _closeAngle = Vector3.Angle(camPivot.forward, sceneDirList[_closeSceneIndex]);
			for (int sceneIndex = 0; sceneIndex < sceneDirList.Count; sceneIndex++) {
				float _curAngle = Vector3.Angle(camPivot.forward, sceneDirList[sceneIndex]);
				if (_curAngle < _closeAngle) {
					_closeSceneIndex = sceneIndex;
					_closeAngle = _curAngle;
				}
			}
			curSceneIndex = _closeSceneIndex;
			ShowAllSceneModel();
		} else {
			float _curAngle = Vector3.Angle(camPivot.forward, sceneDirList[curSceneIndex]);
			int _nextSceneIndex = 0;
			// If released within 20 degrees of that scene, the camera settles back on it.
			// Otherwise it moves one scene toward the side the camera lies on, wrapping around the
			// four scenes.
			if (Mathf.Abs(_curAngle) < ROTATION_STRENGTH) {
				_nextSceneIndex = curSceneIndex;
			} else if (IsCamRightOfScene(curSceneIndex)) {
				_nextSceneIndex = GetNextSceneIndex();
			} else {
				_nextSceneIndex = GetPrevSceneIndex();
			}

			LobbySceneType _nextSceneType = (LobbySceneType)_nextSceneIndex;
			// The rotation sound plays only for a short flick, under half a second, that actually
			// changes the scene.
			if (Time.time - pressDownTime < 0.5f && curSceneType != _nextSceneType) {
				G.DispatchEvent<EUIEvent>(EventCreator.PlaySfxUI(SoundType.LobbyRotation));
			}
			RotateToScene(_nextSceneType, false);
			ChangeScene(_nextSceneType);
			ShowSceneDummyModelExceptCurScene();
		}
	}

	void Update() {
		if (!Debug.isDebugBuild) return;

		if (Input.GetKeyDown(KeyCode.Alpha1)) {
			Time.timeScale = 0.3f;
		}

		if (Input.GetKeyDown(KeyCode.Alpha2)) {
			Time.timeScale = 1;
		}
	}

	private void InitSceneCenters(LobbyScene _lobbyScene) {
		sceneCenterList = new List<Transform>();
		sceneCenterList.Add(_lobbyScene.HomeMgr.GetCenter());
		sceneCenterList.Add(_lobbyScene.StageMgr.GetCenter());
		sceneCenterList.Add(_lobbyScene.CrazyMgr.GetCenter());
		sceneCenterList.Add(_lobbyScene.RaceMgr.GetCenter());
	}

	private void InitLobbySceneMgrList() {
		lobbySceneMgrList = new List<LobbySceneMgrBase>();
		lobbySceneMgrList.Add(lobbyScene.HomeMgr);
		lobbySceneMgrList.Add(lobbyScene.StageMgr);
		lobbySceneMgrList.Add(lobbyScene.CrazyMgr);
		lobbySceneMgrList.Add(lobbyScene.RaceMgr);
		lobbySceneMgrList.Add(lobbyScene.CommonMgr);
	}

	private void ShowAllSceneModel() {
		for (int i = 0; i < lobbySceneMgrList.Count; i++) {
			lobbySceneMgrList[i].ShowModel(false);
		}
	}

	private void ShowSceneDummyModelExceptCurScene() {
		for (int i = 0; i < lobbySceneMgrList.Count; i++) {
			lobbySceneMgrList[i].ShowModel(true);
		}
		// Every manager is first asked for its dummy model, then the current scene's manager
		// switches back to its full model.
		lobbySceneMgrList[(int)curSceneType].ShowModel(false);
	}

	private int GetPrevSceneIndex() {
		int _prevIndex = curSceneIndex - 1;
		if (_prevIndex < 0) {
			_prevIndex = sceneDirList.Count - 1;
		}
		return _prevIndex;
	}

	private int GetNextSceneIndex() {
		int _nextSceneIndex = curSceneIndex + 1;
		if (sceneDirList.Count <= _nextSceneIndex) {
			_nextSceneIndex = 0;
		}
		return _nextSceneIndex;
	}

	private void OnDestroy() {
		RemoveListeners();
	}

	private void InitListeners() {
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_LOBBY_NAVIGATION, OnClick_LobbyNav);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_PREV_LOBBY_SCENE, OnClick_PrevLobbyScene);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_NEXT_LOBBY_SCENE, OnClick_NextLobbyScene);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);
	}

	private void RemoveListeners() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_LOBBY_NAVIGATION, OnClick_LobbyNav);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_PREV_LOBBY_SCENE, OnClick_PrevLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_NEXT_LOBBY_SCENE, OnClick_NextLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);
		}
	}

	private void SetActive(LobbySceneType _sceneType) {
		for (int i = 0; i < lobbySceneMgrList.Count; i++) {
			lobbySceneMgrList[i].SetActive(false);
		}
		// Only the chosen manager stays active; the four rotatable scenes also keep the Common
		// manager active.
		lobbySceneMgrList[(int)_sceneType].SetActive(true);

		switch (_sceneType) {
			case LobbySceneType.Home:
			case LobbySceneType.Stage:
			case LobbySceneType.Crazy:
			case LobbySceneType.Race:
				lobbySceneMgrList[(int)LobbySceneType.Common].SetActive(true);
				break;
		}
	}

	private bool IsCamRightOfScene(int _sceneIdx) {
		Transform _target = sceneCenterList[_sceneIdx].transform;
		// The camera's position in the scene center's local space; a positive x means the camera
		// lies on the center's right.
		Vector3 _dir = _target.InverseTransformPoint(camTF.position);
		return 0f < _dir.x;
	}

	private class RotationParam {
		public float angle;
		public bool immediately;
		public float rotationStrengh;
		public System.Action onEnd = () => { };
	}

	private IEnumerator RotateCam(RotationParam _param) {
		targetAngle = _param.angle;

		// Each frame springs curAngle toward targetAngle and snaps when within 0.01 degrees, so
		// the exact equality check can end the loop. Immediate mode jumps in one step, then ends
		// on the next frame after invoking onEnd.
		while (true) {
			if (curAngle == targetAngle) {
				_param.onEnd();
				break;
			}

			float _nextAngle = 0f;
			if (_param.immediately) {
				_nextAngle = targetAngle;
			} else {
				_nextAngle = NGUIMath.SpringLerp(curAngle, targetAngle, _param.rotationStrengh, Time.deltaTime);
			}

			if (Mathf.Abs(targetAngle - _nextAngle) < 0.01f) {
				_nextAngle = targetAngle;
			}

			camPivot.eulerAngles = new Vector3(0f, _nextAngle, 0f);
			float _deltaAngle = _nextAngle - curAngle;
			curAngle += _deltaAngle;
			yield return null;
		}
	}

	private float GetAngleForLookingAtScene(int _sceneIdx) {
		// Vector3.Angle is unsigned, so the side test supplies the sign. For example, 30 degrees
		// off with the camera left of the scene gives curAngle - 30.
		float _angle = Vector3.Angle(camPivot.forward, sceneDirList[_sceneIdx]);
		if (!IsCamRightOfScene(_sceneIdx)) {
			_angle *= -1;
		}
		return curAngle + _angle;
	}

	private void RotateToSceneByNav(int _targetSceneIdx, bool _toRight) {
		G.DispatchEvent<EUIEvent>(EventCreator.PlaySfxUI(SoundType.LobbyRotation));

		// StartCoroutine runs RotateCam up to its first yield, so the immediate rotate sets the
		// pivot 15 degrees past the target before the angle is measured again. The spring rotate
		// then stops that coroutine and eases back across those 15 degrees.
		float _angle = GetAngleForLookingAtScene(_targetSceneIdx);
		float ROTATION_ANGLE_BY_NAV = 15f;
		if (_toRight) {
			_angle += ROTATION_ANGLE_BY_NAV;
		} else {
			_angle -= ROTATION_ANGLE_BY_NAV;
		}
		Rotate(_angle, true);

		_angle = GetAngleForLookingAtScene(_targetSceneIdx);
		Rotate(_angle, false);
		ChangeScene((LobbySceneType)_targetSceneIdx);
	}

	private void Rotate(float _targetAngle, bool _immediately) {
		StopCoroutine("RotateCam");
		RotationParam _param = new RotationParam();
		_param.angle = _targetAngle;
		_param.immediately = _immediately;
		_param.rotationStrengh = ROTATION_STRENGTH;
		StartCoroutine("RotateCam", _param);
	}

	private void SetSceneDirList(List<Transform> _sceneCenterList) {
		sceneDirList = new List<Vector3>();
		foreach (var _sceneCenter in  _sceneCenterList) {
			// Points from the center toward the world origin, flattened onto the horizontal plane.
			// The length is left as is, which Vector3.Angle ignores.
			Vector3 _sceneDir = -1.0f * _sceneCenter.position.normalized;
			_sceneDir.y = 0f;
			sceneDirList.Add(_sceneDir);
		}
	}

	private void OnClick_LobbyNav(EUIEvent _e) {
		LobbySceneType _sceneType = _e.lobbySceneType;
		if (curSceneType == _sceneType) return;

		int _sceneIdx = (int)_sceneType;
		// A higher scene index than the current one overshoots to the right.
		bool _toRight = 0 < (_sceneIdx - (int)curSceneType);
		RotateToSceneByNav(_sceneIdx, _toRight);
	}

	private void OnClick_PrevLobbyScene(EUIEvent _e) {
		int _targetSceneIndex = GetPrevSceneIndex();
		RotateToSceneByNav(_targetSceneIndex, false);
	}

	private void OnClick_NextLobbyScene(EUIEvent _e) {
		int _targetSceneIndex = GetNextSceneIndex();
		RotateToSceneByNav(_targetSceneIndex, true);
	}

	private void OnEndOpeningWholePopup(EUIEvent _e) {
		for (int i = 0; i < lobbySceneMgrList.Count; i++) {
			// While a full-screen popup is open, every scene manager is deactivated and its models
			// hidden; OnStartClosingWholePopup reactivates the current scene.
			lobbySceneMgrList[i].SetActive(false);
			lobbySceneMgrList[i].HideAllModel();
		}
	}

	private void OnStartClosingWholePopup(EUIEvent _e) {
		SetActive(curSceneType);
	}

	private void OnClick_CrazyWorldClose(EUIEvent _e) {
		ChangeScene(LobbySceneType.Crazy);
	}
}
