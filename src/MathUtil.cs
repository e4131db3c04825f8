using UnityEngine;

public static class MathUtil
{
	public static bool IsSame(float _a, float _b)
	{
		return Mathf.Abs(_a - _b) < 0.0001f;
	}

	/// <summary>
	/// True with the chance _p (0..1).
	/// </summary>
	public static bool Chance01(float _p)
	{
		return Random.value < _p;
	}
}
