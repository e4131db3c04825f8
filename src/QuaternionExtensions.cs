using UnityEngine;

public static class QuaternionExtensions
{
	/// <summary>
	/// The move direction index of a yaw: 0 up (+z), 1 right, 2 down, 3 left (Constants.DIRECTIONS).
	/// </summary>
	public static int ToDirIndex(this Quaternion _rot)
	{
		int idx = Mathf.RoundToInt(_rot.eulerAngles.y / 90f) % 4;
		return idx < 0 ? idx + 4 : idx;
	}
}
