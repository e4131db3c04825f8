using UnityEngine;

/// <summary>
/// NGUI helpers: buttons found by path, label copies, on/off sprite sets.
/// </summary>
public static class NguiUtil
{
	/// <summary>
	/// Finds the button at the path under the root and sets its click callback. A path part ending
	/// in "$" matches the first child whose name starts with the rest of the part.
	/// </summary>
	public static UIButton SetButtonCallback(Transform _root, string _path, EventDelegate.Callback _callback)
	{
		Transform tf = _root;
		foreach (string part in _path.Split('/'))
		{
			if (tf == null) break;
			tf = part.EndsWith("$") ? FindByPrefix(tf, part.TrimEnd('$')) : tf.Find(part);
		}

		UIButton button = tf != null ? tf.GetComponent<UIButton>() : null;
		if (button != null)
			EventDelegate.Set(button.onClick, _callback);
		return button;
	}

	/// <summary>
	/// Sets the text of every copy of a label (e.g. shadow and face).
	/// </summary>
	public static void SetText(UILabel[] _labels, string _text)
	{
		foreach (UILabel label in _labels)
			label.text = _text;
	}

	/// <summary>
	/// A button shown in two states: [0] off, [1] on.
	/// </summary>
	public static void ToggleButton(GameObject[] _states, bool _on)
	{
		ToggleItems(_states, _on ? 1 : 0, true);
	}

	/// <summary>
	/// Shows only the item at the index (exclusive) or every item up to it (e.g. stars).
	/// </summary>
	public static void ToggleItems<T>(T[] _items, int _index, bool _exclusive) where T : Object
	{
		for (int i = 0; i < _items.Length; i++)
		{
			GameObject go = _items[i] as GameObject ?? (_items[i] as Component).gameObject;
			NGUITools.SetActive(go, _exclusive ? i == _index : i <= _index);
		}
	}

	private static Transform FindByPrefix(Transform _parent, string _prefix)
	{
		for (int i = 0; i < _parent.childCount; i++)
		{
			if (_parent.GetChild(i).name.StartsWith(_prefix))
				return _parent.GetChild(i);
		}
		return null;
	}
}
