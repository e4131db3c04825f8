/*
 * Dictionary helpers for key checks; IsNullOrEmpty also accepts a null dictionary.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
	public static bool Has<K, V>(this Dictionary<K, V> _dict, K _key)
	{
		return _dict.ContainsKey(_key);
	}

	public static bool IsNullOrEmpty<K, V>(this Dictionary<K, V> _dict)
	{
		return _dict == null || _dict.Count == 0;
	}
}
