using System;
using UnityEngine;

/// <summary>
/// The prefs store behind UserStorage: typed values over PlayerPrefs, with bools and arrays kept as
/// strings. Values are kept as they are: nothing here needs them hidden.
/// </summary>
public static class EncryptedPlayerPrefs
{
	private const char SEPARATOR = '|';

	public static string GetString(string _key, string _default = "")
	{
		return PlayerPrefs.GetString(_key, _default);
	}

	public static void SetString(string _key, string _value)
	{
		PlayerPrefs.SetString(_key, _value);
	}

	public static int GetInt(string _key, int _default = 0)
	{
		return PlayerPrefs.GetInt(_key, _default);
	}

	public static void SetInt(string _key, int _value)
	{
		PlayerPrefs.SetInt(_key, _value);
	}

	public static float GetFloat(string _key, float _default = 0f)
	{
		return PlayerPrefs.GetFloat(_key, _default);
	}

	public static void SetFloat(string _key, float _value)
	{
		PlayerPrefs.SetFloat(_key, _value);
	}

	public static bool GetBool(string _key, bool _default = false)
	{
		return PlayerPrefs.GetInt(_key, _default ? 1 : 0) == 1;
	}

	public static void SetBool(string _key, bool _value)
	{
		PlayerPrefs.SetInt(_key, _value ? 1 : 0);
	}

	/// <summary>
	/// A key never set gives _size copies of _default.
	/// </summary>
	public static int[] GetIntArray(string _key, int _default = 0, int _size = 0)
	{
		if (!PlayerPrefs.HasKey(_key))
		{
			int[] values = new int[_size];
			for (int i = 0; i < _size; i++)
			{
				values[i] = _default;
			}
			return values;
		}
		return Array.ConvertAll(GetStringArray(_key), int.Parse);
	}

	public static void SetIntArray(string _key, int[] _values)
	{
		SetStringArray(_key, Array.ConvertAll(_values, _v => _v.ToString()));
	}

	public static string[] GetStringArray(string _key)
	{
		string joined = PlayerPrefs.GetString(_key, string.Empty);
		return joined.Length == 0 ? new string[0] : joined.Split(SEPARATOR);
	}

	public static void SetStringArray(string _key, string[] _values)
	{
		PlayerPrefs.SetString(_key, string.Join(SEPARATOR.ToString(), _values));
	}
}
