/*
 * Picks a stage's layout text, loads the asset bundles its records need, and then instantiates the
 * track. The text comes from the embedded copy or the cached file when the cached file's MD5
 * matches the map hash; otherwise it is downloaded and cached. Init runs the full path (Init,
 * Build, ProcBuild). LoadMapData stops after the bundles load and passes the parsed records to a
 * callback, which can hand them to the public ProcBuild. ProcBuild creates static objects at once
 * and moving ones a frame later, then creates deferred signs, bosses, the road path and shadows,
 * and finally calls onBuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Fabric.Crashlytics;

public class BuilderNormalTrack : MonoBehaviour {
	private const int createCountPerUpdate = 40;

	[NonSerialized]
	public Vector3 startPos;
	[NonSerialized]
	public Action<string> onBuild;

	DMap map;
	/// <summary>
	/// Sign and NPC sign records whose first creation attempt failed; ProcBuild retries them after
	/// every other object exists.
	/// </summary>
	List<string> delayedDataList = new List<string>();
	/// <summary>
	/// Boss records are only collected while objects are created; ProcBuild creates them after the
	/// moving objects.
	/// </summary>
	List<string> bossDataList = new List<string>();
	/// <summary>
	/// Items created during the build; InitShadows runs on each once shadows exist, then the list
	/// is cleared.
	/// </summary>
	List<ItemBase> items = new List<ItemBase>();
	/// <summary>
	/// No-op default, so the field holds a callable delegate until LoadMapData replaces it.
	/// </summary>
	Action<string[], string> onEndLoadingMapData = (_mapDataList, _data) => { };

	/// <summary>
	/// The embedded text takes precedence over the cached file's text, but either is used only when
	/// a cached file exists and its MD5 equals _map.hash; otherwise the stage is downloaded.
	/// int.Parse throws if the id is not numeric.
	/// </summary>
	public void Init(DMap _map) {
		map = _map;
		string data = string.Empty;

		if (Constants.EMBEDED_MAP_IDS.IndexOf(int.Parse(_map.id)) > -1) {
			data = StreamingAssetUtil.ReadText("stage/" + _map.id);
		}

		bool isExistStage = false;
		string stagePath = Constants.STAGE_PATH + "/" + _map.id;
		if (File.Exists(stagePath)) {
			using (FileStream fs = File.OpenRead(stagePath)) {
				if (ConvertUtil.MD5(fs) == _map.hash) isExistStage = true;
			}
			if (isExistStage && string.IsNullOrEmpty(data)) data = File.ReadAllText(stagePath);
		}

		if (isExistStage) Build(data);
		else ProcGetStage(_map.file);
	}

	/// <summary>
	/// Chooses its source the same way as Init, but stops after loading the bundles and gives the
	/// parsed records and raw text to _onEnd instead of building.
	/// </summary>
	public void LoadMapData(DMap _map, Action<string[], string> _onEnd) {
		map = _map;
		onEndLoadingMapData = _onEnd;
		string data = string.Empty;

		if (Constants.EMBEDED_MAP_IDS.IndexOf(int.Parse(_map.id)) > -1) {
			data = StreamingAssetUtil.ReadText("stage/" + _map.id);
		}

		bool isExistStage = false;
		string stagePath = Constants.STAGE_PATH + "/" + _map.id;
		if (File.Exists(stagePath)) {
			using (FileStream fs = File.OpenRead(stagePath)) {
				if (ConvertUtil.MD5(fs) == _map.hash) isExistStage = true;
			}
			if (isExistStage && string.IsNullOrEmpty(data)) data = File.ReadAllText(stagePath);
		}

		if (isExistStage) LoadAssetBundle(data);
		else RequestStageData(_map.file, OnSuccessRequestStageData);
	}

	void RequestStageData(string _mapFile, Action<Dictionary<string, object>> _onSuccess) {
		RequestUtil.TextJson(G.GetGameTrack(_mapFile), _onSuccess, ProcGetStage_Error, true);
	}

	void OnSuccessRequestStageData(Dictionary<string, object> _json) {
		// Only the blocks field is cached, and this text is what later MD5 checks compare against
		// the map hash.
		string data = _json["blocks"].ToString();
		string stagePath = Constants.STAGE_PATH + "/" + map.id;
		// A failed write is logged and shown to the player, but loading continues with the
		// downloaded data.
		try {
			File.WriteAllText(stagePath, data);
		} catch (Exception _e) {
			Crashlytics.RecordCustomException(_e.GetType().Name, _e.Message, _e.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5);
		}
		LoadAssetBundle(data);
	}

	/// <summary>
	/// Collects distinct, non-empty bundle names for field 4 of record 0, field 1 of record 1, and
	/// every later record except colliders and moving holders. For example, three objects sharing
	/// one bundle add it once.
	/// </summary>
	void LoadAssetBundle(string _data) {
		string[] mapDataList = BuilderUtil.ParseMapData(_data);
		List<string> ResList = new List<string>();
		
		string bgStr = AssetBundleSettings.instance.GetBundleName(PrefabUtil.GetGameBg(mapDataList[0].Split(new char[]{'|'})[4]));
		if (!string.IsNullOrEmpty(bgStr) && ResList.IndexOf(bgStr) == -1)			ResList.Add(bgStr);
		string shadowStr = AssetBundleSettings.instance.GetBundleName(PrefabUtil.GetGameBg(mapDataList[1].Split(new char[]{'|'})[1]));
		if (!string.IsNullOrEmpty(shadowStr) && ResList.IndexOf(shadowStr) == -1)	ResList.Add(shadowStr);

		for (int i = 2; i < mapDataList.Length; i++) {
			if (BuilderUtil.IsCollider(mapDataList[i])) {
			} else if (BuilderUtil.IsMovingHolder(mapDataList[i])) {
			} else {
				string _name = BuilderUtil.DecodePrefabNameFromData(mapDataList[i]);
				string ResStr = AssetBundleSettings.instance.GetBundleName(_name);
				if (!string.IsNullOrEmpty(ResStr) && ResList.IndexOf(ResStr) == -1)	ResList.Add(ResStr);
			}
		}

		// _success is ignored, so the callback runs even when bundle loading fails.
		SingletonMB<AssetBundleManager>.instance.LoadBundles(ResList, (_success) => {
			onEndLoadingMapData(mapDataList, _data);
		});
	}

	void ProcGetStage(string _mapFile) {
		RequestUtil.TextJson(G.GetGameTrack(_mapFile), ProcGetStage_Complete, ProcGetStage_Error, true);
	}

	/// <summary>
	/// Any download failure closes the loading popup and returns to the title scene; nothing is
	/// built.
	/// </summary>
	void ProcGetStage_Error(TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);
		SceneChanger.ChangeToTitle();
	}

	void ProcGetStage_Complete(Dictionary<string, object> _json) {
		string data = _json["blocks"].ToString();
		string stagePath = Constants.STAGE_PATH + "/" + map.id;
		try {
			File.WriteAllText(stagePath, data);
		} catch (Exception _e) {
			Crashlytics.RecordCustomException(_e.GetType().Name, _e.Message, _e.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5);
		}
		Build(data);
	}

	/// <summary>
	/// Collects the same bundle list as LoadAssetBundle, but continues straight into ProcBuild.
	/// </summary>
	public void Build(string _data) {
		string[] mapDataList = BuilderUtil.ParseMapData(_data);
		List<string> ResList = new List<string>();
		
		string bgStr = AssetBundleSettings.instance.GetBundleName(PrefabUtil.GetGameBg(mapDataList[0].Split(new char[]{'|'})[4]));
		if (!string.IsNullOrEmpty(bgStr) && ResList.IndexOf(bgStr) == -1)			ResList.Add(bgStr);
		string shadowStr = AssetBundleSettings.instance.GetBundleName(PrefabUtil.GetGameBg(mapDataList[1].Split(new char[]{'|'})[1]));
		if (!string.IsNullOrEmpty(shadowStr) && ResList.IndexOf(shadowStr) == -1)	ResList.Add(shadowStr);

		for (int i = 2; i < mapDataList.Length; i++) {
			if (BuilderUtil.IsCollider(mapDataList[i])) {
			} else if (BuilderUtil.IsMovingHolder(mapDataList[i])) {
			} else {
				string _name = BuilderUtil.DecodePrefabNameFromData(mapDataList[i]);
				string ResStr = AssetBundleSettings.instance.GetBundleName(_name);
				if (!string.IsNullOrEmpty(ResStr) && ResList.IndexOf(ResStr) == -1)	ResList.Add(ResStr);
			}
		}

		SingletonMB<AssetBundleManager>.instance.LoadBundles(ResList, (_success) => {
			ProcBuild(mapDataList, _data);
		});
	}

	/// <summary>
	/// Checks the type tests in this order, and the first match decides how the record is created.
	/// Records that match no test are skipped.
	/// </summary>
	void CreateBaseMapObjects(List<string> _mapDataList, List<string> _shadowDatas, Transform _track, Dictionary<string, Transform> _parents) {
		for (int i = 0; i < _mapDataList.Count; i++)  {
			if (BuilderUtil.IsRoad(_mapDataList[i])) {
				BuilderUtil.CreateRoad(_mapDataList[i], _track, _parents, true);
			} else if (BuilderUtil.IsSlope(_mapDataList[i])) {
				BuilderUtil.CreateSlope(_mapDataList[i], _track, _parents, true);
			} else if (BuilderUtil.IsMap(_mapDataList[i])) {
				BuilderUtil.CreateMap(_mapDataList[i], _track, _parents);
			} else if (BuilderUtil.IsMoving(_mapDataList[i])) {
				BuilderUtil.CreateMoving(_mapDataList[i], _track, _parents);
			} else if (BuilderUtil.IsDeco(_mapDataList[i])) {
				SingletonMB2<DecoControl>.instance.Add(BuilderUtil.CreateDeco(_mapDataList[i], _track, _parents));
			} else if (BuilderUtil.IsCoin(_mapDataList[i])) {
				items.Add(BuilderUtil.CreateCoin(_mapDataList[i], _track, _parents));
			} else if (BuilderUtil.IsScore(_mapDataList[i])) {
				items.Add(BuilderUtil.CreateScore(_mapDataList[i], _track, _parents));
			} else if (BuilderUtil.IsBattery(_mapDataList[i])) {
				items.Add(BuilderUtil.CreateBattery(_mapDataList[i], _track, _parents));
			} else if (BuilderUtil.IsFieldItem(_mapDataList[i])) {
				items.Add(BuilderUtil.CreateFieldItem(_mapDataList[i], _track, _parents));
			} else if (BuilderUtil.IsGimmick(_mapDataList[i])) {
				BuilderUtil.CreateGimmick(_mapDataList[i], _track, _parents);
			} else if (BuilderUtil.IsObstacle(_mapDataList[i])) {
				BuilderUtil.CreateObstacle(_mapDataList[i], _track, _parents);
			} else if (BuilderUtil.IsBoss(_mapDataList[i])) {
				// Bosses are deferred so they are created only after all other objects exist.
				bossDataList.Add(_mapDataList[i]);
			} else if (BuilderUtil.IsNpcSign(_mapDataList[i])) {
				NpcSignBase npcSignBase = BuilderUtil.CreateNpcSign(_mapDataList[i], _track, _parents);
				// A null result means the sign could not be created yet, so it is queued for
				// CreateDelayedNpcSign.
				if (null == npcSignBase) delayedDataList.Add(_mapDataList[i]);
			} else if (BuilderUtil.IsSign(_mapDataList[i])) {
				Transform signTran;
				if (!BuilderUtil.CreateSign(_mapDataList[i], _track, _parents, out signTran)) {
					delayedDataList.Add(_mapDataList[i]);
				}
				// signTran can be set even when creation reports failure, and each later sign
				// overwrites startPos.
				if (signTran != null) startPos = signTran.position;
			}
		}
	}

	/// <summary>
	/// Record 0 creates the track root and record 1 the background. Colliders and moving holders
	/// are created first because the holders register in _parents, and the split below relies on
	/// _parents.
	/// </summary>
	public void ProcBuild(string[] _mapDataList, string _data) {
		Dictionary<string, Transform> _parents = new Dictionary<string, Transform>();

		Transform _track = BuilderUtil.CreateTrack(_mapDataList[0], true);
		BuilderUtil.CreateBg(_mapDataList[1], _track);

		for (int i = 2; i < _mapDataList.Length; i++) {
			if(BuilderUtil.IsCollider(_mapDataList[i])) {
				BuilderUtil.CreateCollider(_mapDataList[i], _track);
			}
		}

		for (int i = 1; i < _mapDataList.Length; i++) {
			if (BuilderUtil.IsMovingHolder(_mapDataList[i])) {
				BuilderUtil.CreateMovingHolder(_mapDataList[i], _track, _parents, true);
			}
		}

		List<string> mapDataList = null;
		List<string> shadowDatalist = null;
		// Shadow records are separated out so they can be created last, once their parents exist.
		BuilderUtil.SplitShadowData(_mapDataList, out mapDataList, out shadowDatalist);

		List<string> mapDataList2 = null;
		List<string> mapDataList3 = null;
		// Uses _parents to divide the records. The first list is created immediately and the
		// second a frame later in the coroutine.
		BuilderUtil.SplitDataBetweenNoMovingAndMoving(mapDataList, _parents, out mapDataList2, out mapDataList3);

		CreateBaseMapObjects(mapDataList2, shadowDatalist, _track, _parents);

		// Everything in this callback runs only after both lists of objects have been created.
		StartCoroutine(ProcBuildNoStatic(mapDataList3, shadowDatalist, _track, _parents, () => {
			for (int i = 0; i < delayedDataList.Count; ++i) {
				if (BuilderUtil.IsNpcSign(delayedDataList[i])) {
					BuilderUtil.CreateDelayedNpcSign(delayedDataList[i], _track, _parents);
				} else if (BuilderUtil.IsSign(delayedDataList[i])) {
					BuilderUtil.CreateDelayedSign(delayedDataList[i], _track, _parents);
				}
			}
			
			for (int i = 0; i < bossDataList.Count; ++i) {
				BuilderUtil.CreateBoss(bossDataList[i], _track, _parents);
			}
			delayedDataList.Clear();
			bossDataList.Clear();

			// Throws if no _GamePlayCore object with a GameModeBase exists in the scene.
			GameModeBase _gameModeBase = GameObject.Find("_GamePlayCore").GetComponent<GameModeBase>();

			List<SignRoadPathTrigger> roadPathTriggers = null;
			string roadPath = BuilderUtil.GetRoadPath(_data);
			if (!string.IsNullOrEmpty(roadPath)) {
				roadPathTriggers = BuilderUtil.CreateRoadPath(roadPath, _track, _gameModeBase);
			}

			for (int i = 0; i < shadowDatalist.Count; i++) {
				StageObjectDynamicShadow shadowData = StageObjectDynamicShadow.Decode(shadowDatalist[i]);
				// Shadows whose parent uid is missing or was never registered in _parents are
				// skipped.
				if (shadowData.parentUid != null && _parents.ContainsKey(shadowData.parentUid)) {
					BuilderUtil.CreateShadow(shadowDatalist[i], _track, _parents);
				}
			}
			
			for (int i = 0; i < items.Count; ++i) {
				if (null != items[i]) items[i].InitShadows();
			}
			// Clearing the list keeps a later build from re-initialising these items.
			items.Clear();

			onBuild(roadPath);
		}));
	}

	IEnumerator ProcBuildNoStatic(List<string> _mapDataList, List<string> _shadowDatas, Transform _track, Dictionary<string, Transform> _parents, Action _onEnd) {
		// Waits one frame before creating the second list of objects.
		yield return null;
		CreateBaseMapObjects(_mapDataList, _shadowDatas, _track, _parents);
		_onEnd();
	}
}
