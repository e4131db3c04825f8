using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class StringExtensions
{
	/// <summary>
	/// Parses "x,y,z" (stage data, Vector3Extensions.ToStringCode); brackets and spaces are ignored.
	/// </summary>
	public static Vector3 ToVector3(this string _text)
	{
		string[] v = _text.Trim('(', ')', ' ').Split(',');
		return new Vector3(Parse(v[0]), Parse(v[1]), Parse(v[2]));
	}

	/// <summary>
	/// Web-safe Base64 of the text's UTF-8 bytes.
	/// </summary>
	public static string StringToWebSafeBase64(this string _text)
	{
		return ConvertUtil.Base64ToWebSafeBase64(Convert.ToBase64String(Encoding.UTF8.GetBytes(_text)));
	}

	/// <summary>
	/// Parses a comma-separated list of ints ("1,6,16"); an empty text gives an empty array.
	/// </summary>
	public static int[] ToIntArray(this string _text)
	{
		return string.IsNullOrEmpty(_text) ? new int[0] : Array.ConvertAll(_text.Split(','), _v => int.Parse(_v.Trim()));
	}

	private static float Parse(string _v)
	{
		return float.Parse(_v.Trim(), CultureInfo.InvariantCulture);
	}
}
