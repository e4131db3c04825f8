/*
 * Shared logic for a stage map that puts one holder model on every stage block and styles it by
 * the block's state. Each subclass T gets a static singleton. Init creates it under the map, asks
 * the subclass through IsEnabled and IsLastStage how each holder looks, and applies that with
 * SetHolderActive. It records each pair in holderInfoList and finally calls SetGuide once all
 * holders exist. The protected helpers toggle named children of a holder, and the last-stage
 * effect objects are remembered so the static setters can switch them later.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MapHolderManagerBase<T> : MonoBehaviour where T : MapHolderManagerBase<T> {
	protected GameObject lastStageEffect;
	protected GameObject newStageOpenEffect;

	/// <summary>
	/// Each Init replaces this, so the static helpers act on the most recently built map.
	/// </summary>
	public static T instance = null;

	protected List<HolderInfo> holderInfoList;

	/// <summary>
	/// _stageBlockList must not be null; an empty list gives a manager with no holders.
	/// </summary>
	public static T Init(Transform _map, List<ItemStageMapBlock> _stageBlockList) {
		instance = new GameObject().AddComponent<T>();
		instance.name = typeof(T).ToString();

		instance.transform.parent = _map;
		instance.transform.localPosition = Vector3.zero;

		instance.holderInfoList = new List<HolderInfo>();
		for (int i = 0; i < _stageBlockList.Count; i++) {
			Transform _holder = instance.CreateHolder(_stageBlockList[i]);

			bool _enabled = instance.IsEnabled(_stageBlockList[i]);
			bool _isLastStage = instance.IsLastStage(_stageBlockList[i]);
			// Styling runs before the holder is added to holderInfoList, so SetHolderActive cannot
			// find the current holder there.
			instance.SetHolderActive(_holder.gameObject, _stageBlockList[i], _enabled, _isLastStage);

			instance.holderInfoList.Add(new HolderInfo(_holder, _stageBlockList[i]));
		}

		instance.SetGuide(instance.holderInfoList);

		return instance;
	}

	public static List<Transform> GetHolderList() {
		List<Transform> _result = new List<Transform>();
		for (int i = 0; i < instance.holderInfoList.Count; i++) {
			_result.Add(instance.holderInfoList[i].holder);
		}
		return _result;
	}

	/// <summary>
	/// Does nothing until a subclass has stored an effect in SetHolderEffect.
	/// </summary>
	public static void SetLastStageEffectActive(bool _enabled) {
		if (null != instance.lastStageEffect) {
			instance.lastStageEffect.SetActive(_enabled);
		}
	}

	public static void SetNewStageOpenEffectActive(bool _enabled) {
		if (null != instance.newStageOpenEffect) {
			instance.newStageOpenEffect.SetActive(_enabled);
		}
	}

	public virtual void SetHolder(int _lastStageID) {
		
	}

	protected virtual void SetHolderActive(GameObject _holder, ItemStageMapBlock _stageBlock, bool _enabled, bool _isLastStage) {
		
	}

	protected virtual bool IsEnabled(ItemStageMapBlock _stageBlock) {
		// By default, enabling follows the block's Usable flag.
		return _stageBlock.Usable;
	}

	protected virtual void SetHolderStars(GameObject _holder, ItemStageMapBlock _stageBlock) {
		
	}

	protected virtual void SetHolderEffect(bool _isLastStage, GameObject _lastStageEffect, GameObject _newStageOpenEffect) {
		
	}

	protected virtual void SetGuide(List<HolderInfo> _holderList) {
		
	}

	protected int GetHolderIndex(int _stageID) {
		// Returns -1 when no holder has that stage ID.
		return holderInfoList.FindIndex(e => e.IsSame(_stageID));
	}

	protected void SetStageActive(GameObject _holder, bool _enabled) {
		GameObject _stageActiveObject = _holder.transform.FindChild("StageBase_On").gameObject;
		// Both bases are turned off first, so exactly one ends up visible.
		_stageActiveObject.SetActive(false);

		GameObject _stageInactiveObject = _holder.transform.FindChild("StageBase_Off").gameObject;
		_stageInactiveObject.SetActive(false);

		if (_enabled) {
			_stageActiveObject.SetActive(true);
		} else {
			_stageInactiveObject.SetActive(true);
		}
	}

	protected void SetStarActive(GameObject _holder, ItemStageMapBlock _stageBlock, bool _enabled) {
		GameObject _markObject = _holder.transform.FindChild("StageMark").gameObject;
		_markObject.SetActive(false);
		if (_enabled) {
			_markObject.SetActive(true);
			SetHolderStars(_holder, _stageBlock);
		}
	}

	protected void SetGuideActive(GameObject _holder, bool _enabled) {
		GameObject _connectorObject = _holder.transform.FindChild("Connector").gameObject;
		_connectorObject.SetActive(false);
		if (_enabled) {
			_connectorObject.SetActive(true);
		}
	}

	protected void SetStageNumberActive(GameObject _holder, ItemStageMapBlock _stageBlock, bool _enabled) {
		TextMesh _stageNumberTextMesh = null;
		if (_enabled) {
			// Writes the number into the text under whichever base SetStageActive made visible.
			_stageNumberTextMesh = _holder.transform.FindChild("StageBase_On/3dText_StageNum").GetComponent<TextMesh>();
		} else {
			_stageNumberTextMesh = _holder.transform.FindChild("StageBase_Off/3dText_StageNum_Off").GetComponent<TextMesh>();
		}

		_stageNumberTextMesh.text = GetStageNumber(_stageBlock);
	}

	protected void SetEffectActive(GameObject _holder, ItemStageMapBlock _stageBlock, bool _enabled, bool _isLastActive) {
		GameObject _lastStageEffect = _holder.transform.FindChild("StageBase_Last").gameObject;
		// Both effect children start hidden; only enabled holders let the subclass decide whether
		// to show one.
		_lastStageEffect.SetActive(false);

		GameObject _newStageOpenEffect = _holder.transform.FindChild("StageBase_NewOpen").gameObject;
		_newStageOpenEffect.SetActive(false);

		if (_enabled) {
			SetHolderEffect(_isLastActive, _lastStageEffect, _newStageOpenEffect);
		}
	}

	private Transform CreateHolder(ItemStageMapBlock _stageBlock) {
		GameObject _holder = ResourceUtil.CreateGameObject(transform, PrefabUtil.GetStagePrefabPath(GetHolderPrefabName()));
		// Placed at the block's world position under this manager's transform.
		_holder.transform.position = _stageBlock.transform.position;
		return _holder.transform;
	}

	protected abstract string GetHolderPrefabName();

	protected abstract string GetStageNumber(ItemStageMapBlock _stageBlock);

	protected abstract bool IsLastStage(ItemStageMapBlock _stageBlock);

	protected class HolderInfo {
		public Transform holder;
		public ItemStageMapBlock mapBlockInfo;

		public HolderInfo(Transform _holder, ItemStageMapBlock _mapBlockInfo) {
			holder = _holder;
			mapBlockInfo = _mapBlockInfo;
		}

		public bool IsSame(int _stageID) {
			return mapBlockInfo.StageID == _stageID;
		}
	}
}
