/*
 * Turns the map's RotationCenter so that a chosen sign faces the direction sign 3 had at setup.
 * Create makes one shared instance under the crazy map and runs Init. Init collects the first
 * child of each RotationCenter child as a sign, records sign 3's flattened direction from the
 * center and snaps to sign 1. Rotate converts a sign's direction into a signed angle from that
 * reference and passes it to RotateUtil with a fixed strength.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CrazyMapRotator : MonoBehaviour {
	private const float ROTATION_STRENGTH = 15;

	private static CrazyMapRotator instance = null;

	Transform rotationCenter = null;
	List<Transform> signList = null;
	Vector3 baseDir = Vector3.zero;

	public static CrazyMapRotator Create(Transform _crazyMap) {
		if (null == instance) {
			instance = new GameObject() {
				transform = {
					parent = _crazyMap,
					localPosition = Vector3.zero
				},
				name = "CrazyMapRotator"
			}.AddComponent<CrazyMapRotator>();
			instance.Init(_crazyMap);
		}

		return instance;
	}

	public void Rotate(int _crazyIndex, bool _immediately) {
		Rotate(_crazyIndex, _immediately, () => {});
	}

	public void Rotate(int _crazyIndex, bool _immediately, Action _onEnd) {
		float _deltaAngle = GetDeltaAngleForLookingAtBlock(_crazyIndex);
		RotateUtil.Rotate(rotationCenter, _deltaAngle, ROTATION_STRENGTH, _onEnd, _immediately);
	}

	/// <summary>
	/// Clearing the static lets a later Create build a fresh rotator.
	/// </summary>
	void OnDestroy() {
		instance = null;
	}

	void Init(Transform _crazyMap) {
		rotationCenter = _crazyMap.FindChild("RotationCenter");
		InitSignList(_crazyMap);
		// CrazyIndex == index + 1
		// 3번째 사인에서 봤을 때 회전이 0도이므로
		// 기준으로 3번째 사인에서 다른 사인을 볼 때 회전 각도를 구함
		baseDir = GetSignDir(3);
		Rotate(1, true);
	}

	void InitSignList(Transform _crazyMap) {
		signList = new List<Transform>();
		for (int i=0; i<rotationCenter.childCount; i++) {
			signList.Add(rotationCenter.GetChild(i).GetChild(0));
		}
	}

	float GetDeltaAngleForLookingAtBlock(int _crazyIndex) {
		// 항상 x-z 평면에만 바라보므로 y값은 무시함
		Vector3 _dir = GetSignDir(_crazyIndex);

		float _angle = Vector3.Angle(baseDir, _dir);
		Vector3 _axis = Vector3.Cross(_dir, baseDir);

		// Example: a base of (0,0,1) and a sign direction of (1,0,0) give 90 degrees and a cross
		// product of (0,-1,0), so the result is -90.
		bool _sign = _axis.y < 0.0f;

		if (_sign) {
			_angle *= -1.0f;
		}

		return _angle;
	}

	Vector3 GetSignDir(int _crazyIndex) {
		Vector3 _signPos = signList[ConvertToIndex(_crazyIndex)].position;
		_signPos.y = 0.0f;

		Vector3 _centerPos = rotationCenter.position;
		_centerPos.y = 0.0f;

		Vector3 _dir = (_signPos - _centerPos).normalized;

		return _dir;
	}

	// CrazyIndex is index + 1
	int ConvertToIndex(int _crazyIndex) {
		return _crazyIndex - 1;
	}

	void OnRotationEnd() {}
}
