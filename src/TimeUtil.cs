/*
 * Converts seconds and the system clock into Unix timestamps, UTC offsets and display strings,
 * with unit labels fetched through Localization.
 */
using UnityEngine;

public class TimeUtil
{
	public const int DT_MINUTE = 60;
	public const int DT_HOUR = DT_MINUTE * 60;
	public const int DT_DAY = DT_HOUR * 24;

	static System.DateTime unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

	public static string GetTimeZoneOffset () {
		
		// Local minus UTC, in minutes: 540 gives "+09:00" and 330 gives "+05:30". Zero counts as
		// not positive and gives "-00:00".
		int _utcOffset = System.Convert.ToInt32((System.DateTime.Now - System.DateTime.UtcNow).TotalMinutes);
		string _utcString = _utcOffset > 0 ? "+" : "-";
		
		_utcOffset = Mathf.Abs (_utcOffset);
		return string.Format ("{0}{1:00}:{2:00}", _utcString, Mathf.FloorToInt (_utcOffset / TimeUtil.DT_MINUTE), _utcOffset % TimeUtil.DT_MINUTE);
	}

	public static int GetTimeStamp () {
		return System.Convert.ToInt32((System.DateTime.UtcNow - unixEpoch).TotalSeconds);
	}

	public static System.DateTime ConvertTimeStampToDateTime(int _timestamp) {
		return unixEpoch.AddSeconds (_timestamp);
	}

	public static string ConvertTimeAgo(int _sec, bool _withSuffix = false) {
		int _time = _sec;
		string _prefix = string.Empty;
		// A non-negative count takes the first suffix, a negative one the second; the value is
		// made positive for display.
		if (_time >= 0) {
			_prefix = "전";
		} else {
			_time = -_time;
			_prefix = "후";
		}
		
		string _output = string.Empty;
		// Integer division truncates before rounding, so 90000 gives 1 day. The test is strict, so
		// exactly 86400 falls through to the hour branch and shows 24 hours.
		if (_time > DT_DAY) {
			_time = Mathf.RoundToInt(_time / DT_DAY);
			_output = Localization.Get("@UI_0002");
		} else if (_time > DT_HOUR) {
			_time = Mathf.RoundToInt(_time / DT_HOUR);
			_output = Localization.Get("@UI_0003");
		} else if (_time > DT_MINUTE) {
			_time = Mathf.RoundToInt(_time / DT_MINUTE);
			_output = Localization.Get("@UI_0004");
		} else {
			// Sixty seconds or fewer stay as raw seconds with the seconds label.
			_output = Localization.Get("@UI_0005");
		}
		if (_withSuffix)
		{
			return string.Format("{0}{1}{2}", _time, _output, _prefix);
		}
		else
			return string.Format("{0}{1}", _time, _output);
	}

	public static string ConvertTimeDetail(int _sec)
	{
		int _time = _sec;
		string _output = string.Empty;
		if (_time > DT_DAY)
		{
			// More than a day shows whole days only, e.g. 200000 gives 2 and the day label.
			// Anything shorter becomes a clock string.
			_output = string.Format("{0}{1}", Mathf.RoundToInt(_time / DT_DAY), Localization.Get("@UI_0002"));
		}
		else
		{
			_output = ConvertTime(_time);
		}

		// A negative input gives "00:00" whatever was built above.
		if (_sec < 0)
			_output = "00:00";

		return _output;
	}

	public static string ConvertTime(float _sec) {
		// Hours are not wrapped, while minutes and seconds are; 3725.5 gives "01:02:05". Under an
		// hour, only mm:ss is shown.
		int _hour = Mathf.FloorToInt(_sec / 60 / 60);
		int _minute = Mathf.FloorToInt(_sec / 60 % 60);
		float _second = Mathf.Floor(_sec % 60);

		if (_hour > 0) {
			return string.Format("{0:00}:{1:00}:{2:00}", _hour, _minute, _second);
		}

		return string.Format("{0:00}:{1:00}", _minute, _second);
	}

	public static string ConvertTime(int _sec) {
		int _hour = Mathf.FloorToInt(_sec / (DT_MINUTE * DT_MINUTE));
		int _minute = Mathf.FloorToInt(_sec / DT_MINUTE % DT_MINUTE);
		int _second = Mathf.FloorToInt(_sec % DT_MINUTE);

		if (_hour > 0) {
			return string.Format("{0:00}:{1:00}:{2:00}", _hour, _minute, _second);
		}
		
		return string.Format("{0:00}:{1:00}", _minute, _second);
	}

	public static string ConvertTimeToDay(int _sec) {
		float _min = _sec / 60f;
		float _hour = _min / 60f;
		// Rounds partial days up: 1 gives "1", 86400 gives "1", 86401 gives "2" and 0 gives "0".
		return ((int)Mathf.Ceil(_hour/24f)).ToString();
	}

	/// <summary>
	/// _l10n[0] is a key whose format takes {0} hours and {1} minutes, used when hours are above
	/// zero. _l10n[1] takes {0} minutes only. Seconds are dropped.
	/// </summary>
	public static string ConvertTimeHM_L10N(int _sec, string[] _l10n) {
		int _hour = Mathf.FloorToInt(_sec / (DT_MINUTE * DT_MINUTE));
		int _minute = Mathf.FloorToInt(_sec / DT_MINUTE % DT_MINUTE);
		
		if (_hour > 0) {
			return string.Format(Localization.Get(_l10n[0]), _hour, _minute);
		}

		return string.Format(Localization.Get(_l10n[1]), _minute);
	}

	public static string ConvertLapTime(float _sec){
		// 75.5 gives "01:15.50", with the seconds keeping two decimals.
		return Mathf.Floor(_sec / 60).ToString ("00") + ":" + (_sec % 60).ToString ("00.00");
	}
}
