/*
 * Builds the crazy-mode stage map on the shared holder base. Each holder shows its on or off base,
 * a one-digit stage number and, for the last stage, an effect. Once crazy mode is complete, every
 * holder counts as enabled and no last-stage effect is set up.
 */
using UnityEngine;

public class CrazyMapHolderManager : MapHolderManagerBase<CrazyMapHolderManager> {
	/// <summary>
	/// Enables every holder up to and including the one for _lastStageID and marks that one as
	/// last. If no holder has that ID, the index is -1, so every holder is disabled.
	/// </summary>
	public override void SetHolder(int _lastStageID) {
		int _lastIndex = GetHolderIndex(_lastStageID);
		for (int i = 0; i < holderInfoList.Count; i++) {
			bool _enabled = i <= _lastIndex;
			bool _isLastStage = _lastIndex == i;
			SetHolderActive(holderInfoList[i].holder.gameObject, holderInfoList[i].mapBlockInfo, _enabled, _isLastStage);
		}
	}

	protected override bool IsLastStage(ItemStageMapBlock _stageBlock) {
		return G.LOBBY_CRA.stage.id == _stageBlock.StageID;
	}

	protected override void SetHolderActive(GameObject _holder, ItemStageMapBlock _stageBlock, bool _enabled, bool _isLastStage) {
		SetStageActive(_holder, _enabled);
		SetStageNumberActive(_holder, _stageBlock, _enabled);
		SetEffectActive(_holder, _stageBlock, _enabled, _isLastStage);
	}

	protected override string GetHolderPrefabName() {
		return "P_SM_CrazyMapBaseModel";
	}

	/// <summary>
	/// Shows only the last digit, e.g. stage 23 shows "3".
	/// </summary>
	protected override string GetStageNumber(ItemStageMapBlock _stageBlock) {
		return (_stageBlock.StageID % 10).ToString();
	}

	protected override bool IsEnabled(ItemStageMapBlock _stageBlock) {
		bool _isCrazyComplete = DCrazyLobby.IsCrazyComplete;
		if (_isCrazyComplete) {
			return true;
		}
		return base.IsEnabled(_stageBlock);
	}

	protected override void SetHolderEffect(bool _isLastStage, GameObject _lastStageEffect, GameObject _newStageOpenEffect) {
		bool _isCrazyComplete = DCrazyLobby.IsCrazyComplete;
		if (_isCrazyComplete) return;

		if (_isLastStage) {
			lastStageEffect = _lastStageEffect;
			newStageOpenEffect = _newStageOpenEffect;
			SetLastStageEffectActive(true);
		}
	}
}
