// Stands in for the Android Java bridge (AndroidJavaClass/Object/Runnable): no Java here; calls answer neutral values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		// A few device facts the scripts read through Java (locale, time zone); the country from env STANDIN_COUNTRY (default US).
		static readonly Dictionary<string, string> facts = new Dictionary<string, string> { ["getCountry"] = Environment.GetEnvironmentVariable("STANDIN_COUNTRY") is string c && c != "" ? c : "US", ["getLanguage"] = "en", ["getID"] = "UTC" };
		public readonly string javaClass;
		public AndroidJavaObject(string _className, params object[] _args) { javaClass = _className; }

		// Object results are blank Java objects so call chains go on; no other app is installed.
		static T Answer<T>(string _method)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return _method.StartsWith("getLaunchIntent") ? default : (T)(object)new AndroidJavaObject(_method);
			if (typeof(T) == typeof(string)) return (T)(object)(facts.TryGetValue(_method, out var s) ? s : "");
			return default;
		}
		public void Call(string _method, params object[] _args)
		{
			foreach (var a in _args) if (a is AndroidJavaRunnable r) r();
		}
		public T Call<T>(string _method, params object[] _args) => Answer<T>(_method);
		// A static Java call with no result (e.g. a notification set or cancelled) is recorded in the log.
		public void CallStatic(string _method, params object[] _args)
		{
			Debug.Log("AndroidJavaClass " + javaClass + "." + _method + "(" + string.Join(", ", _args) + ")");
		}
		public T CallStatic<T>(string _method, params object[] _args) => Answer<T>(_method);
		public T Get<T>(string _field) => Answer<T>(_field);
		public T GetStatic<T>(string _field) => Answer<T>(_field);
		public void Set<T>(string _field, T _value) { }
		public void SetStatic<T>(string _field, T _value) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className) { }
	}
}
