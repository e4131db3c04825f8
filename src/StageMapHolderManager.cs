/*
 * Styles the regular stage map's holders: base, stars, full stage number, last-unlocked effect and
 * mission marks. It also aims each holder's connector toward the next holder in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageMapHolderManager : MapHolderManagerBase<StageMapHolderManager> {
	protected override bool IsLastStage(ItemStageMapBlock _stageBlock) {
		return G.ME.lastUnlockStageID == _stageBlock.StageID;
	}

	protected override void SetHolderActive(GameObject _holder, ItemStageMapBlock _stageBlock, bool _enabled, bool _isLastStage) {
		SetStageActive(_holder, _enabled);
		SetStarActive(_holder, _stageBlock, _enabled);
		SetStageNumberActive(_holder, _stageBlock, _enabled);
		SetEffectActive(_holder, _stageBlock, _enabled, _isLastStage);
		SetMissionActive(_holder, _stageBlock.StageID);
	}

	protected override string GetHolderPrefabName() {
		return "P_SM_StageMapBaseModel";
	}

	protected override string GetStageNumber(ItemStageMapBlock _stageBlock) {
		return _stageBlock.StageID.ToString();
	}

	protected override void SetHolderStars(GameObject _holder, ItemStageMapBlock _stageBlock) {
		int _numStar = G.LOBBY_ADV.GetStageStar(_stageBlock.StageID);

		List<GameObject> _starList = new List<GameObject>();
		_starList.Add(_holder.transform.FindChild("StageMark/Star00").gameObject);
		_starList.Add(_holder.transform.FindChild("StageMark/Star01").gameObject);
		_starList.Add(_holder.transform.FindChild("StageMark/Star02").gameObject);
		_starList.Add(_holder.transform.FindChild("StageMark/Star03").gameObject);
		for (int i = 0; i < _starList.Count; i++) {
			_starList[i].SetActive(false);
		}
		// Four star objects stand for counts 0 to 3. Only the one for the stage's count is shown,
		// and a negative count hides them all.
		if (0 <= _numStar) {
			_starList[_numStar].SetActive(true);
		}
	}

	protected override void SetHolderEffect(bool _isLastStage, GameObject _lastStageEffect, GameObject _newStageOpenEffect) {
		// Only the last-unlocked holder keeps its effect objects and shows the last-stage effect.
		if (_isLastStage) {
			lastStageEffect = _lastStageEffect;
			newStageOpenEffect = _newStageOpenEffect;
			SetLastStageEffectActive(true);
		}
	}

	protected override void SetGuide(List<HolderInfo> _holderList) {
		// A connector is hidden on the last holder, or when the next holder's connector is
		// inactive; otherwise it is aimed at the next holder.
		for (int i = 0; i < _holderList.Count; i++) {
			Transform _connector = _holderList[i].holder.FindChild("Connector");

			bool _isLastHolder = (i == _holderList.Count - 1);
			if (_isLastHolder || !_holderList[i + 1].holder.FindChild("Connector").gameObject.activeSelf) {
				_connector.gameObject.SetActive(false);
			} else {
				Vector3 _lookAtDir = Vector3.zero;
				Transform _tempLookAtTarget = _holderList[i + 1].holder;
				_lookAtDir = _tempLookAtTarget.position - _holderList[i].holder.position;

				Quaternion _prevRot = _holderList[i].holder.rotation;
				Vector3 _lookAtTarget = _holderList[i].holder.position + _lookAtDir;

				// The holder faces the next holder only long enough to read the connector's
				// resulting world pose. The holder's rotation is then restored and the pose
				// written back, so only the connector ends up pointing along the path.
				_holderList[i].holder.LookAt(_lookAtTarget);

				Vector3 _tempPos = _connector.position;
				Quaternion _tempRot = _connector.rotation;
				_holderList[i].holder.rotation = _prevRot;

				_connector.position = _tempPos;
				_connector.rotation = _tempRot;
			}
		}
	}

	private void SetMissionActive(GameObject _holder, int _stageID) {
		GameObject _mission00 = _holder.transform.FindChild("StageMark/Mission00").gameObject;
		GameObject _mission01 = _holder.transform.FindChild("StageMark/Mission01").gameObject;
		// Mission00 shows while the stage's mission is uncleared and Mission01 once it is cleared,
		// so exactly one is visible.
		_mission00.SetActive(!G.LOBBY_ADV.IsMissionCleared(_stageID));
		_mission01.SetActive(G.LOBBY_ADV.IsMissionCleared(_stageID));
	}
}
