// A countdown label (h:mm:ss) that calls back once when it reaches zero.
using System;
using UnityEngine;

public class RemainTimer : MonoBehaviour
{
	[SerializeField] private UILabel lblTime = null;

	private Action onEnd = () => { };
	private float endTime;
	private bool running = false;
	private int shownSec = -1;

	public void Init(Action _onEnd)
	{
		onEnd = _onEnd;
	}

	public void Set(int _sec)
	{
		// Unscaled real time, so the countdown keeps running while the game's time scale is
		// changed or zero.
		endTime = Time.realtimeSinceStartup + _sec;
		running = true;
		// Resetting to -1 forces the label to be redrawn at once.
		shownSec = -1;
		UpdateLabel();
	}

	public void Stop()
	{
		running = false;
	}

	void Update()
	{
		if (!running)
			return;
		if (0 == UpdateLabel())
		{
			running = false;
			// running is cleared first, so onEnd fires only once per Set.
			onEnd();
		}
	}

	int UpdateLabel()
	{
		// Rounding up shows 1 while 0.2 s remain, so zero appears only when the time has fully
		// passed.
		int _remain = Mathf.Max(0, Mathf.CeilToInt(endTime - Time.realtimeSinceStartup));
		if (_remain != shownSec)
		{
			shownSec = _remain;
			lblTime.text = TimeUtil.ConvertTime(_remain);
		}
		return _remain;
	}
}
