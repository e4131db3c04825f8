/*
 * Raises and lowers a fixed set of CrazyMapBlock components that carry parts of the map. Init
 * first empties every block's children. It then parents each holder and the reward object under
 * the map-block transform found at that object's position, and hands those transforms to the
 * CrazyMapBlock entries by matching index, holders first and reward last. MoveUpAll and
 * MoveDownAll start each block's move in turn from a coroutine and count the completion callbacks,
 * calling the caller's action once all have reported, while MoveDownAllDirectly drops every block
 * without any callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CrazyMapBlockMover : MonoBehaviour {
	[SerializeField]
	private List<CrazyMapBlock> crazyMapBlock;

	/// <summary>
	/// Per-block settings for the staggered rise: how long the block's move takes, and how long to
	/// wait after starting it before starting the next one.
	/// </summary>
	private class MoveInfo {
		public CrazyMapBlock block;
		public float duration;
		public float delay = 0;
		public MoveInfo(CrazyMapBlock _block, float _duration, float _delay) {
			block = _block;
			duration = _duration;
			delay = _delay;
		}
	}

	public void Init(List<Transform> _holderList, Transform _rewardObj, List<Transform> _mapBlockList, float _bottomY) {
		Clear();

		List<Transform> _targetBlockList = new List<Transform>();
		for (int i=0; i<_holderList.Count; i++) {
			_targetBlockList.Add(AttachHolderUnderMapBlock(_holderList[i], _mapBlockList));
		} 
		// The reward's block is appended after all holders, so the last CrazyMapBlock entry is
		// paired with the reward object.
		_targetBlockList.Add(AttachRewardObjUnderMapBlock(_rewardObj, _mapBlockList));
		InitTargetMapBlockList(_targetBlockList, _bottomY);
	}

	public void Clear() {
		for (int i=0; i<crazyMapBlock.Count; i++) {
			// Destroy is deferred to the end of the frame, so childCount stays constant while this
			// loop walks the children.
			for (int j=0; j<crazyMapBlock[i].transform.childCount; j++) {
				Destroy(crazyMapBlock[i].transform.GetChild(j).gameObject);
			}
		}
	}

	public void MoveUpAll(Action _onEnd) {
		StartCoroutine(MoveUpAll_Async(_onEnd));
	}

	public void MoveDownAll(Action _onEnd) {
		StartCoroutine(MoveDownAll_Async(_onEnd));
	}

	public void MoveDownAllDirectly() {
		for (int i=0; i<crazyMapBlock.Count; i++) {
			crazyMapBlock[i].MoveDownDirectly();
		}
	}

	private IEnumerator MoveUpAll_Async(Action _onEnd) {
		int _moveEndNum = 0;
		List<MoveInfo> _crazyMapBlockRandom = new List<MoveInfo>();
		// The order and delays are fixed and use indices 0 to 4, so the serialized list needs at
		// least five blocks. Start times: block 0 at 0s, blocks 2 and 1 at 0.1s, block 4 at 0.2s
		// and block 3 at 0.3s.
		_crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[0], 0.2f, 0.1f));
		_crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[2], 0.3f, 0.0f));
		_crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[1], 0.35f, 0.1f));
		_crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[4], 0.5f, 0.1f));
		_crazyMapBlockRandom.Add(new MoveInfo(crazyMapBlock[3], 0.35f, 0.1f));
		
		for (int i=0; i<_crazyMapBlockRandom.Count; i++) {
			_crazyMapBlockRandom[i].block.MoveUp(_crazyMapBlockRandom[i].duration, 
			                                     () => {
				_moveEndNum++;
				// Counts against the five queued moves, not the size of the serialized list.
				if (_moveEndNum == _crazyMapBlockRandom.Count) {
					_onEnd();
				}
			});

			yield return new WaitForSeconds(_crazyMapBlockRandom[i].delay);
		}
	}

	private IEnumerator MoveDownAll_Async(Action _onEnd) {
		int _moveEndNum = 0;
		for (int i=0; i<crazyMapBlock.Count; i++) {
			crazyMapBlock[i].MoveDown(() => {
				_moveEndNum++;
				if (_moveEndNum == crazyMapBlock.Count) {
					_onEnd();
				}
			});
			// A zero wait still yields, so each block starts on a later frame than the one before
			// it.
			yield return new WaitForSeconds(0);
		}
	}

	private Transform FindMapBlock(Vector3 _targetPos, List<Transform> _mapBlockList) {
		// The first block within one unit of the target wins, so the order of _mapBlockList
		// decides which block is chosen when several are close.
		int _findIndex = _mapBlockList.FindIndex((e) => { return Vector3.Distance(e.position, _targetPos) < 1.0f; });
		if (_findIndex == -1) {
			Debug.LogError("There is no map block about targetPos");
		}
		return _mapBlockList[_findIndex];
	}

	private Transform AttachHolderUnderMapBlock(Transform _holder, List<Transform> _mapBlockList) {
		Transform _targetMapBlock = FindMapBlock(_holder.position, _mapBlockList);
		_holder.transform.parent = _targetMapBlock;
		return _targetMapBlock;
	}

	private Transform AttachRewardObjUnderMapBlock(Transform _rewardObj, List<Transform> _mapBlockList) {
		Transform _targetMapBlock = FindMapBlock(_rewardObj.position, _mapBlockList);
		_rewardObj.transform.parent = _targetMapBlock;
		return _targetMapBlock;
	}

	private void InitTargetMapBlockList(List<Transform> _targetBlockList, float _bottomY) {
		// The holders plus one reward must match the block count, because each pair is made by
		// index.
		if (_targetBlockList.Count != crazyMapBlock.Count) {
			Debug.LogError("_targetBlockList.Count != crazyMapBlock.Count");
		}
		for (int i=0; i<_targetBlockList.Count; i++) {
			crazyMapBlock[i].Init(_targetBlockList[i], _bottomY);
		}
	}
}
