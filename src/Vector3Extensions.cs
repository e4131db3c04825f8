using System.Globalization;
using UnityEngine;

/// <summary>
/// Vector text codes "x,y,z" (ghost and action logs, editor grid keys), rounding and rotation.
/// </summary>
public static class Vector3Extensions
{
	public static string ToStringCode(this Vector3 _v, int _digits = 2)
	{
		string f = "F" + _digits;
		return Code(_v.x.ToString(f, CultureInfo.InvariantCulture), _v.y.ToString(f, CultureInfo.InvariantCulture), _v.z.ToString(f, CultureInfo.InvariantCulture));
	}

	// Without trailing zeros: (1.5, 0, 2) → "1.5,0,2".
	public static string ToStringCodeCompact(this Vector3 _v)
	{
		return Code(_v.x.ToString("0.###", CultureInfo.InvariantCulture), _v.y.ToString("0.###", CultureInfo.InvariantCulture), _v.z.ToString("0.###", CultureInfo.InvariantCulture));
	}

	public static string ToStringCodeRound(this Vector3 _v)
	{
		return Code(Mathf.RoundToInt(_v.x).ToString(), Mathf.RoundToInt(_v.y).ToString(), Mathf.RoundToInt(_v.z).ToString());
	}

	public static Vector3 ToRound(this Vector3 _v)
	{
		return new Vector3(Mathf.Round(_v.x), Mathf.Round(_v.y), Mathf.Round(_v.z));
	}

	// Euler angles to a rotation.
	public static Quaternion ToQuaternion(this Vector3 _euler)
	{
		return Quaternion.Euler(_euler);
	}

	private static string Code(string _x, string _y, string _z)
	{
		return _x + "," + _y + "," + _z;
	}
}
