// Stands in for NGUI's EventDelegate: a callback, or a serialized target + method name, kept in lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Serialized form (prefab files): the method is called by name on the target's object.
	public MonoBehaviour target;
	public string methodName;

	[NonSerialized] private Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback _call) { mCallback = _call; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		// The target first, then the other scripts on its object.
		if (Invoke(target)) return;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			if (mb != target && Invoke(mb)) return;
	}

	private bool Invoke(MonoBehaviour _mb)
	{
		for (Type t = _mb.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(_mb, null); return true; }
		}
		return false;
	}

	// Replaces the list's content with the callback.
	public static EventDelegate Set(List<EventDelegate> _list, Callback _call)
	{
		EventDelegate d = new EventDelegate(_call);
		_list.Clear();
		_list.Add(d);
		return d;
	}

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> _list, Callback _call)
	{
		foreach (EventDelegate d in _list)
			if (d != null && d.mCallback == _call) return d;
		EventDelegate n = new EventDelegate(_call);
		_list.Add(n);
		return n;
	}

	public static void Execute(List<EventDelegate> _list)
	{
		if (_list == null) return;
		for (int i = 0; i < _list.Count; i++)
			if (_list[i] != null) _list[i].Execute();
	}
}
