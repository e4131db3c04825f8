/*
 * Builds Unity colors by dividing 0-255 components by 255, so (255, 128, 0) gives (1, about 0.502,
 * 0).
 */
using UnityEngine;

/// <summary>
/// Colors from 0-255 components.
/// </summary>
public static class ColorUtil
{
	public static Color GetColor(int _r, int _g, int _b)
	{
		// Casting one argument selects the float overload, which sets alpha to 1.
		return GetColor((float)_r, _g, _b);
	}

	public static Color GetColor(int _r, int _g, int _b, float _a)
	{
		return new Color(_r / 255f, _g / 255f, _b / 255f, _a);
	}

	public static Color GetColor(float _r, float _g, float _b)
	{
		return new Color(_r / 255f, _g / 255f, _b / 255f, 1f);
	}
}
