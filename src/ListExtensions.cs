using System.Collections.Generic;

public static class ListExtensions
{
	public static bool IsNullOrEmpty<T>(this List<T> _list)
	{
		return _list == null || _list.Count == 0;
	}

	/// <summary>
	/// Puts the items in random order, in place.
	/// </summary>
	public static void Shuffle<T>(this List<T> _list)
	{
		for (int i = _list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = _list[i];
			_list[i] = _list[j];
			_list[j] = tmp;
		}
	}

	/// <summary>
	/// Parses each item (JSON numbers or numeric strings).
	/// </summary>
	public static int[] ToIntArray(this List<object> _list)
	{
		return _list.ConvertAll(e => int.Parse(e.ToString())).ToArray();
	}

	public static string[] ToStringArray<T>(this List<T> _list)
	{
		return _list.ConvertAll(e => e.ToString()).ToArray();
	}
}
