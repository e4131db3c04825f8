// Hops its object onto a target along an arc (lobby map characters, the cubie stone).
using System;
using System.Collections;
using UnityEngine;

public class JumpActor : MonoBehaviour
{
	public void Jump(Transform _target, float _height, float _duration, Action _onEnd)
	{
		StopAllCoroutines();
		StartCoroutine(Jump_Coroutine(transform.position, _target.position, _height, _duration, _onEnd));
	}

	IEnumerator Jump_Coroutine(Vector3 _from, Vector3 _to, float _height, float _duration, Action _onEnd)
	{
		float _time = 0f;
		while (_time < _duration)
		{
			_time += Time.deltaTime;
			float _t = Mathf.Clamp01(_time / _duration);
			// straight line plus a parabola that peaks at _height half way
			Vector3 _pos = Vector3.Lerp(_from, _to, _t);
			_pos.y += _height * 4f * _t * (1f - _t);
			transform.position = _pos;
			yield return null;
		}
		transform.position = _to;
		_onEnd();
	}
}
