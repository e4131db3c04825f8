using System;
using System.Collections.Generic;

/// <summary>
/// The game's event bus (G.ED): listeners kept per event id, called in the order they were added.
/// Same design as CABuilder.EventDispatcher, keyed by the id enum (CubieEventType).
/// </summary>
public class EventDispatcher
{
	public delegate void Listener<T>(T e);

	private Dictionary<Enum, List<Delegate>> listeners = new Dictionary<Enum, List<Delegate>>();

	public void AddEventListener<T>(Enum _type, Listener<T> _listener) where T : EventBase
	{
		this.Add(_type, _listener);
	}

	public void AddEventListener(Enum _type, Listener<EUIEvent> _listener)
	{
		this.Add(_type, _listener);
	}

	public void RemoveEventListener<T>(Enum _type, Listener<T> _listener) where T : EventBase
	{
		this.Remove(_type, _listener);
	}

	public void RemoveEventListener(Enum _type, Listener<EUIEvent> _listener)
	{
		this.Remove(_type, _listener);
	}

	/// <summary>
	/// Calls the listeners of the event's id, then gives the event back to its pool.
	/// </summary>
	public void DispatchEvent<T>(T _e) where T : EventBase
	{
		_e.isUsing = true;

		List<Delegate> list;
		if (this.listeners.TryGetValue(_e.type, out list))
		{
			// A copy, so listeners may add or remove listeners; one removed meanwhile is skipped.
			foreach (Delegate listener in list.ToArray())
			{
				if (!list.Contains(listener))
					continue;

				var typed = listener as Listener<T>;
				if (typed != null) typed(_e);
				else listener.DynamicInvoke(_e);
			}
		}

		_e.Clear();
	}

	public void Dispose()
	{
		this.listeners.Clear();
	}

	private void Add(Enum _type, Delegate _listener)
	{
		List<Delegate> list;
		if (!this.listeners.TryGetValue(_type, out list))
		{
			list = new List<Delegate>();
			this.listeners.Add(_type, list);
		}

		if (!list.Contains(_listener))
			list.Add(_listener);
	}

	private void Remove(Enum _type, Delegate _listener)
	{
		List<Delegate> list;
		if (!this.listeners.TryGetValue(_type, out list))
			return;

		list.Remove(_listener);
		if (list.Count == 0)
			this.listeners.Remove(_type);
	}
}
