using UnityEngine;

/// <summary>
/// Debug log of development builds.
/// </summary>
public static class Print
{
	public static void Log(string _text)
	{
		Debug.Log(_text);
	}
}
