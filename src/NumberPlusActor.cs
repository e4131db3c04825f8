// A number label that counts up to its new value (coins, gems, scores) instead of jumping.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NumberPlusActor : MonoBehaviour
{
	private const float DEFAULT_DURATION = 0.5f;

	[SerializeField] private UILabel label = null;

	private float curNumber = 0f;
	/// <summary>
	/// The total once counting ends; Plus adds to it, so a Plus during a count loses nothing:
	/// showing 50 on the way to 100, Plus(20) restarts from 50 towards 120.
	/// </summary>
	private float targetNumber = 0f;
	private Coroutine counting = null;

	public void Init(float _number)
	{
		Stop();
		SetNumberDirectly(_number);
	}

	public void Plus(float _amount)
	{
		// Count calls _onEnd without a null check, so this overload gives it an empty action.
		Plus(_amount, DEFAULT_DURATION, null, () => { });
	}

	public void Plus(float _amount, Action _onEnd)
	{
		Plus(_amount, DEFAULT_DURATION, null, _onEnd);
	}

	public void Plus(float _amount, float _duration, Action _onEnd)
	{
		Plus(_amount, _duration, null, _onEnd);
	}

	/// Counts from the shown number to the new total; each milestone passed gives the label a little bump.
	public void Plus(float _amount, float _duration, List<int> _milestones, Action _onEnd)
	{
		Stop();
		targetNumber += _amount;
		counting = StartCoroutine(Count(curNumber, targetNumber, _duration, _milestones, _onEnd));
	}

	public float GetCurNumber()
	{
		return curNumber;
	}

	public void SetNumberDirectly(float _number)
	{
		targetNumber = _number;
		SetCurNumber(_number);
	}

	public void Stop()
	{
		if (null != counting)
		{
			StopCoroutine(counting);
			counting = null;
		}
		label.transform.localScale = Vector3.one;
	}

	void SetCurNumber(float _number)
	{
		curNumber = _number;
		// Shows the floor with group separators, e.g. 1234.7 as "1,234" under an English culture.
		label.text = Mathf.FloorToInt(_number).ToString("N0");
	}

	IEnumerator Count(float _from, float _to, float _duration, List<int> _milestones, Action _onEnd)
	{
		float _time = 0f;
		while (_time < _duration)
		{
			_time += Time.deltaTime;
			float _before = curNumber;
			SetCurNumber(Mathf.Lerp(_from, _to, Mathf.Clamp01(_time / _duration)));
			// A milestone counts in the frame it enters (before, now]; then the scale jumps to
			// 1.3, and in other frames it eases back 30% of the way to 1.
			bool _passed = null != _milestones && _milestones.Exists(e => _before < e && e <= curNumber);
			label.transform.localScale = _passed ? Vector3.one * 1.3f : Vector3.Lerp(label.transform.localScale, Vector3.one, 0.3f);
			yield return null;
		}
		SetCurNumber(_to);
		label.transform.localScale = Vector3.one;
		// Cleared before _onEnd so a Plus started from it keeps its own coroutine handle.
		counting = null;
		_onEnd();
	}
}
