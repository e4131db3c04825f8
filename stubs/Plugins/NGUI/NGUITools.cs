// Stands in for NGUI's NGUITools and NGUIMath helpers.
using UnityEngine;

public static class NGUITools
{
	// Instantiates the prefab under the parent with a reset local transform.
	public static GameObject AddChild(GameObject _parent, GameObject _prefab)
	{
		GameObject go = Object.Instantiate(_prefab);
		if (go != null && _parent != null)
		{
			Transform t = go.transform;
			t.parent = _parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = _parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject _go, bool _state)
	{
		if (_go != null) _go.SetActive(_state);
	}

	public static bool GetActive(this GameObject _go)
	{
		return _go != null && _go.activeInHierarchy;
	}

	// Detaches a game object first, so it leaves its parent's children at once.
	public static void Destroy(Object _obj)
	{
		if (_obj == null) return;
		GameObject go = _obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(_obj);
	}

	// Both ends included.
	public static int RandomRange(int _min, int _max)
	{
		return _min == _max ? _min : Random.Range(_min, _max + 1);
	}
}

public static class NGUIMath
{
	// Moves from toward to, faster with a higher strength, independent of the frame rate.
	public static float SpringLerp(float _from, float _to, float _strength, float _deltaTime)
	{
		return Mathf.Lerp(_from, _to, 1f - Mathf.Exp(-_strength * _deltaTime));
	}

	public static Bounds CalculateAbsoluteWidgetBounds(Transform _trans)
	{
		return WidgetBounds(_trans, null);
	}

	// Bounds of the active widgets under _root, in _space's local coordinates (world when null).
	internal static Bounds WidgetBounds(Transform _root, Transform _space)
	{
		Bounds b = new Bounds();
		bool any = false;
		foreach (UIWidget w in _root.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = _space != null ? _space.InverseTransformPoint(c) : c;
				if (any) b.Encapsulate(p);
				else { b = new Bounds(p, Vector3.zero); any = true; }
			}
		}
		return b;
	}
}
