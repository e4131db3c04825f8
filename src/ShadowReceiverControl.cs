/*
 * Switches projected shadows on and off depending on which receivers have a model standing near
 * them. AddReceiver and AddTarget register objects, and Init must run after those registrations,
 * because the set of stacked (overlapping) receivers is computed once from the receivers present
 * at that moment. While running, a coroutine repeats every CHECK_TIME seconds. It enables each
 * visible target's ShadowProjector and switches targets near stacked receivers over to the plain
 * Unity Projector. It then enables a visible receiver only if some visible target that is still on
 * lies within its bounds. Quality-change events stop or resume the loop, and while stopped every
 * receiver is disabled.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

//============================================================================================================================
public class ShadowReceiverControl : SingletonMB2<ShadowReceiverControl> {
	/// <summary>
	/// The interval between passes is 0.1 s, which gives up to about ten checks per second.
	/// </summary>
	readonly float CHECK_TIME = 0.1f;

	List<ReceiverInfo> receiverInfoList = new List<ReceiverInfo>();
	/// <summary>
	/// Receivers found to sit above or below another receiver. Filled by InitOverlapReceivers and
	/// emptied only by Clear.
	/// </summary>
	List<ReceiverInfo> overlapedReceiverInfoList = new List<ReceiverInfo>();
	List<TargetInfo> targetInfoList = new List<TargetInfo>();

	//--------------------------------------------------------------------------------------------------------------------------
	public void Init() {
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);

		// Stop runs first, so any earlier loop is halted and all receivers are disabled before the
		// overlap set is rebuilt.
		Stop();
		// The overlap list is not cleared here, but the Contains checks keep repeated Init calls
		// from adding duplicates.
		InitOverlapReceivers();

		// At the very-low quality setting the receivers stay disabled and no loop is started.
		if(MathUtil.IsSame(UserStorage.QUALITY_VERY_LOW, UserStorage.Setting.gameQuality)) { Stop(); }
		else { StartCoroutine("CheckReceiverOnAndOff"); }
	}
	//--------------------------------------------------------------------------------------------------------------------------
	public void Resume() {
		Stop();
		// StopCoroutine with the same string name is needed to halt this loop, and calling Stop
		// first keeps a single instance running.
		StartCoroutine("CheckReceiverOnAndOff");
	}
	//--------------------------------------------------------------------------------------------------------------------------
	public void Stop() {
		StopCoroutine("CheckReceiverOnAndOff");
		for(int i = 0; i < receiverInfoList.Count; i++) { receiverInfoList[i].SetActive(false); }
	}
	//--------------------------------------------------------------------------------------------------------------------------
	public void Clear() {
		// Clear empties the lists but does not stop the loop, which keeps running over the empty
		// lists.
		receiverInfoList.Clear();
		targetInfoList.Clear();

		overlapedReceiverInfoList.Clear();
	}
	//--------------------------------------------------------------------------------------------------------------------------
	public void AddReceiver(ExtendShadowReceiver _receiver) { receiverInfoList.Add(new ReceiverInfo(_receiver)); }
	//--------------------------------------------------------------------------------------------------------------------------
	public void AddTarget(Transform _target, bool _autoSizeOpacity) { targetInfoList.Add(new TargetInfo(_target, _autoSizeOpacity)); }
	//--------------------------------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------------------------------
	void InitOverlapReceivers() {
		ReceiverInfo _receiverInfo = null;
		for(int i = 0; i < receiverInfoList.Count; i++) {
			_receiverInfo = receiverInfoList[i];

			for(int j = 0; j < receiverInfoList.Count; j++) {
				if(_receiverInfo == receiverInfoList[j]) { continue; }

				// This is a pairwise check over all receivers. When receiver i's center is above j
				// and inside j's XZ footprint, both receivers are marked as stacked.
				if(_receiverInfo.IsOver(receiverInfoList[j])) {
					if(!overlapedReceiverInfoList.Contains(receiverInfoList[j])) { overlapedReceiverInfoList.Add(receiverInfoList[j]); }
					if(!overlapedReceiverInfoList.Contains(_receiverInfo)) { overlapedReceiverInfoList.Add(_receiverInfo); }
				}
			}
		}
	}
	//--------------------------------------------------------------------------------------------------------------------------
	IEnumerator CheckReceiverOnAndOff() {
		// The loop never exits on its own and ends only through StopCoroutine.
		while(true) {
			// 모델들 켜고
			for(int i = 0; i < targetInfoList.Count; i++) {
				if(targetInfoList[i].IsNull()) { continue; }
				// Every target is switched on again at the start of each pass, so a TurnOff from
				// the previous pass lasts only until this pass's overlap check.
				targetInfoList[i].TurnOn();
			}

			ReceiverInfo _overlapedReceiver = null;
			TargetInfo _targetInfo = null;
			// 겹쳐진 그림자부터 체크해서, 다른 모델들과 그림자가 겹치지 않도록한다
			for(int i = 0; i < overlapedReceiverInfoList.Count; i++) {
				_overlapedReceiver = overlapedReceiverInfoList[i];
				if(_overlapedReceiver.IsNull()) { continue; }

				for(int j = 0; j < targetInfoList.Count; j++) {
					_targetInfo = targetInfoList[j];
					if(_targetInfo.IsNull() || !_targetInfo.IsVisible()) { continue; }

					bool _enabled = _overlapedReceiver.IsInTargetBounds(_targetInfo.target);
					// A target near a stacked receiver is switched to the Unity Projector, so the
					// custom shadow is not drawn onto stacked surfaces.
					if(_enabled) { _targetInfo.TurnOff(); }
				}
			}

			ReceiverInfo _receiverInfo = null;
			// 그림자 체크.
			for(int i = 0; i < receiverInfoList.Count; i++) {
				_receiverInfo = receiverInfoList[i];
				if(_receiverInfo.IsNull()) { continue; }

				// Each receiver is disabled first and re-enabled only if a qualifying target is
				// found. Invisible receivers stay off.
				_receiverInfo.SetActive(false);
				if(!_receiverInfo.IsVisible()) { continue; }

				for(int j = 0; j < targetInfoList.Count; j++) {
					_targetInfo = targetInfoList[j];
					// Targets turned off in the stacked pass are skipped here, so they never
					// enable a receiver during this pass.
					if(_targetInfo.IsNull() || !_targetInfo.IsOn() || !_targetInfo.IsVisible()) { continue; }

					bool _enabled = _receiverInfo.IsInTargetBounds(_targetInfo.target);
					if(_enabled) { _receiverInfo.SetActive(true); }
				}
			}

			yield return new UnityEngine.WaitForSeconds(CHECK_TIME);
		}
	}
	//--------------------------------------------------------------------------------------------------------------------------
	void OnChangeGameQuality(EUIEvent _e) {
		// Any quality other than very low restarts the loop through Resume.
		if(UserStorage.QUALITY_VERY_LOW == _e.quality) { Stop(); }
		else { Resume(); }
	}
	//--------------------------------------------------------------------------------------------------------------------------
	//[추가(180105)] receiver info class
	//--------------------------------------------------------------------------------------------------------------------------
	//============================================================================================================================
	class ReceiverInfo {
		Renderer renderer;
		ExtendShadowReceiver receiver;

		/// <summary>
		/// Limits for IsInTargetBounds: a vertical gap of at most 1.5 and a horizontal distance
		/// under 1.
		/// </summary>
		readonly float Y_LIMIT = 1.5f;
		readonly float XZ_LIMIT = 1f;

		//------------------------------------------------------------------------------------------------------------------------
		public ReceiverInfo(ExtendShadowReceiver _receiver) {
			renderer = _receiver.GetComponent<Renderer>();
			// With no Renderer, IsNull becomes true, so the main loop skips this receiver.
			if(null == renderer) { Debug.LogError("null == renderer"); }

			receiver = _receiver;
			SetActive(false);
		}
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsVisible() { return null != renderer && renderer.isVisible; }
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsSame(ExtendShadowReceiver _receiver) { return receiver == _receiver; }
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsNull() { return null == receiver || null == renderer; }
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsInTargetBounds(Transform _target) {
			Vector3 _targetPos = _target.position;
			// The parent's position is used when one exists, otherwise the receiver's own
			// position.
			Vector3 _pos = null != receiver.transform.parent ? receiver.transform.parent.position : receiver.transform.position;

			//1. Y축 체크
			float _height = Mathf.Abs(_targetPos.y - _pos.y);
			if(Y_LIMIT < _height) { return false; }//Y_LIMIT 이상의 높이 차이가 발생됬으면 false.

			_targetPos.y = 0;
			_pos.y = 0;

			//2. XZ 체크(거리)
			float _distance = Vector3.Distance(_targetPos, _pos);
			// Example: a target at (0.5, 1, 0.5) and a receiver at the origin give a height of 1
			// (≤ 1.5). The flattened distance is about 0.707, which is under 1, so the result is
			// true. A height gap of 2 would return false first.
			return _distance < XZ_LIMIT;
		}
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsOver(ReceiverInfo _target) {
			// This receiver must be more than 0.2 above the other. For example, centers at y 1.0
			// and 0.9 give 0.8 ≤ 0.9, so the result is false.
			if(renderer.bounds.center.y - 0.2f <= _target.renderer.bounds.center.y) { return false; }

			Vector3 _min = _target.renderer.bounds.min;
			Vector3 _max = _target.renderer.bounds.max;
			return (_min.x <= renderer.bounds.center.x && renderer.bounds.center.x <= _max.x
					&& _min.z <= renderer.bounds.center.z && renderer.bounds.center.z <= _max.z);
		}
		//------------------------------------------------------------------------------------------------------------------------
		public void SetActive(bool _enabled) { if(null != receiver) { receiver.enabled = _enabled; } }
		//------------------------------------------------------------------------------------------------------------------------
		public float GetPosY() { return receiver.transform.parent.position.y; }
	}
	//--------------------------------------------------------------------------------------------------------------------------
	//============================================================================================================================
	class TargetInfo {
		public Transform target;
		ShadowProjector projector;
		Projector unityProjector;

		/// <summary>
		/// Records whether TurnOn last enabled the ShadowProjector. The second pass of the loop
		/// reads it through IsOn.
		/// </summary>
		bool on;

		//------------------------------------------------------------------------------------------------------------------------
		public TargetInfo(Transform _target, bool _autoSizeOpacity) {
			projector = _target.GetComponent<ShadowProjector>();
			if(null == projector) { Debug.LogError("null == projector"); }

			target = _target;
			// The Unity Projector is searched for among the children, including inactive ones, and
			// starts disabled.
			unityProjector = projector.transform.GetComponentInChildren<Projector>(true);
			if(null != unityProjector) { unityProjector.enabled = false; }
		}
		//------------------------------------------------------------------------------------------------------------------------
		public void TurnOn() {
			// The Unity Projector is always disabled first. The ShadowProjector is enabled only
			// when its model is visible.
			if(null != unityProjector) { unityProjector.enabled = false; }
			if(!IsVisible()) { return; }

			on = true;
			projector.SetEnable();
		}
		//------------------------------------------------------------------------------------------------------------------------
		public void TurnOff() {
			on = false;

			// TurnOff disables the ShadowProjector and enables the Unity Projector in its place,
			// but only for a visible model.
			projector.SetDisable();
			if(IsVisible() && null != unityProjector) { unityProjector.enabled = true; }
		}
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsVisible() { return null != projector && projector.IsModelVisible(); }
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsNull() { return null == target || null == projector; }
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsSame(Transform _target) { return target == _target; }
		//------------------------------------------------------------------------------------------------------------------------
		public bool IsOn() { return on; }
	}
}
