using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void SetLayer(this GameObject _go, int _layer)
	{
		_go.layer = _layer;
		foreach (Transform child in _go.transform)
			child.gameObject.SetLayer(_layer);
	}
}
