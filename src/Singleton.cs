/*
 * Lazily builds one shared T on first access, then reuses it afterward.
 */
using UnityEngine;
using System;

public class Singleton<T> where T : class {
	protected static T	__instance;
	public static T instance {
		get {
			if( __instance == null) {
				Type type = typeof(T);
				// Passing true lets T's non-public parameterless constructor be used.
				__instance = (T)Activator.CreateInstance(type, true);
			}
			return __instance;
		}
	}
}
