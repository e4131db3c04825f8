/*
 * Shows the lap as "lap/total", never above the total (lap 4 of 3 reads "3/3"), and the race time
 * in minutes and seconds with hundredths.
 */
using UnityEngine;

/// <summary>
/// HUD lap counter ("1/3") and race time ("00:12.34").
/// </summary>
public class WidLapTime : MonoBehaviour
{
	public UILabel lblLap;
	public UILabel lblTime;

	int totalLap = 1;

	public void Init(int _totalLap)
	{
		totalLap = _totalLap;
		UpdateLapCount(1);
		UpdateTime(0f);
	}

	public void UpdateLapCount(int _lap)
	{
		lblLap.text = string.Format("{0}/{1}", Mathf.Min(_lap, totalLap), totalLap);
	}

	public void UpdateTime(float _time)
	{
		int minutes = (int)(_time / 60f);
		// For example, 75.5 seconds gives minutes 1 and seconds 15.5, shown as "01:15.50".
		lblTime.text = string.Format("{0:00}:{1:00.00}", minutes, _time - minutes * 60f);
	}
}
