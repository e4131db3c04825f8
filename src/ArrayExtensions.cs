/*
 * Small array helpers: an emptiness test that treats null as empty, wrappers over Array.ForEach
 * and string.Join, and Concat, which copies both GameObject arrays, first then second, into a new
 * array.
 */
using System;
using UnityEngine;

public static class ArrayExtensions
{
	public static bool IsNullOrEmpty<T>(this T[] _array)
	{
		return _array == null || _array.Length == 0;
	}

	public static void ForEach<T>(this T[] _array, Action<T> _action)
	{
		Array.ForEach(_array, _action);
	}

	public static string Join(this string[] _array, string _separator)
	{
		return string.Join(_separator, _array);
	}

	/// <summary>
	/// A new array with the items of both.
	/// </summary>
	public static GameObject[] Concat(this GameObject[] _a, GameObject[] _b)
	{
		GameObject[] all = new GameObject[_a.Length + _b.Length];
		_a.CopyTo(all, 0);
		_b.CopyTo(all, _a.Length);
		return all;
	}
}
