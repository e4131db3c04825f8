/*
 * Routes events to listeners registered under an event type code, with one delegate list per code.
 * Registration skips a delegate that is already listed, and removal drops a code's list once it is
 * empty, so any key present has listeners. Dispatch marks the event busy, calls a copy of the
 * listener list, and then resets the event so its pool can reuse it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CABuilder
{
		public class EventDispatcher
		{
				private Dictionary<MapBuilderEventType, List<Delegate>> listeners = new Dictionary<MapBuilderEventType, List<Delegate>>();
				
				public EventDispatcher()
				{
				}
				
				public void Clear()
				{
						this.listeners.Clear();
				}
				
				public bool HasEventListener(MapBuilderEventType _type)
				{
						return this.listeners.Has(_type);
				}
				
				public void AddEventListener<T>(MapBuilderEventType _type, Action<T> _listener) where T : EventBase
				{
						this.AddEventListener_Internal(_type, _listener);
				}
				
				public void RemoveEventListener<T>(MapBuilderEventType _type, Action<T> _listener) where T : EventBase
				{
						this.RemoveEventListener_Internal(_type, _listener);
				}
				
				public void RemoveAllListeners(MapBuilderEventType _type)
				{
						if( this.listeners.Has(_type) == false )
						{
								return;
						}
						
						this.listeners[_type].Clear();
						this.listeners.Remove(_type);
				}
				
				public void DispatchEvent<T>(T _e) where T : EventBase
				{
						this.ExecuteListeners(_e);
				}
				
				private void AddEventListener_Internal(MapBuilderEventType _type, Delegate _listener)
				{
						if( this.listeners.Has(_type) == false )
						{
								this.listeners.Add(_type, new List<Delegate>());
						}
						
						// Delegate equality compares target and method, so the same handler on the
						// same object is stored only once.
						if( this.listeners[_type].Contains(_listener) == false )
						{
								this.listeners[_type].Add(_listener);
						}
				}
				
				private void RemoveEventListener_Internal(MapBuilderEventType _type, Delegate _listener)
				{
						if( this.listeners.Has(_type) == false )
						{
								return;
						}
						
						if( this.listeners[_type].Contains(_listener) == true )
						{
								this.listeners[_type].Remove(_listener);
						}
						
						if( this.listeners[_type].Count == 0 )
						{
								this.listeners.Remove(_type);
						}
				}
				
				private void ExecuteListeners<T>(T _e) where T : EventBase
				{
						// Marked busy so that a GetEvent called from inside a listener hands out a
						// different object.
						_e.isUsing = true;
						
						if( this.listeners.Has(_e.type))
						{
								if( this.listeners[_e.type] != null )
								{
										if( this.listeners[_e.type].Count > 0 )
										{
												// The copy lets listeners add or remove listeners
												// during dispatch without disturbing this loop; such
												// changes take effect from the next dispatch.
												var snapshot = new List<Delegate>(this.listeners[_e.type]);
												for(int i=0; i < snapshot.Count; i ++)
												{
														var listener = snapshot[i];
														
														(listener as Action<T>).Invoke(_e);
												}
										}
								}
						}
						
						// NOTE: refresh
						_e.Clear();
				}
		}
}
