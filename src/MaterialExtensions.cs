/*
 * Changes a material's alpha while keeping its red, green and blue.
 */
using UnityEngine;

public static class MaterialExtensions
{
	public static void SetAlpha(this Material _material, float _alpha)
	{
		Color c = _material.color;
		c.a = _alpha;
		_material.color = c;
	}
}
