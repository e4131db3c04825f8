// Stands in for the Android Java bridge (AndroidJavaClass/Object/Runnable): no Java here; calls answer neutral values.
// An intent keeps what is put on it; startActivity and static calls with no result are recorded in the Debug log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		// A few device facts the scripts read through Java (locale, time zone); the country from env STANDIN_COUNTRY (default US).
		static readonly Dictionary<string, string> facts = new Dictionary<string, string> { ["getCountry"] = Environment.GetEnvironmentVariable("STANDIN_COUNTRY") is string c && c != "" ? c : "US", ["getLanguage"] = "en", ["getID"] = "UTC" };
		// the Intent constants the scripts read
		static readonly Dictionary<string, string> constants = new Dictionary<string, string> { ["ACTION_SEND"] = "android.intent.action.SEND", ["EXTRA_TEXT"] = "android.intent.extra.TEXT", ["EXTRA_STREAM"] = "android.intent.extra.STREAM" };
		public readonly string javaClass;
		readonly object[] args;
		readonly List<string> calls = new List<string>();
		public AndroidJavaObject(string _className, params object[] _args) { javaClass = _className; args = _args; }

		// an intent as "<calls>"; a file as its path
		public override string ToString() { return args.Length > 0 ? string.Join(",", args) : string.Join(" ", calls); }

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
			if (_method == "startActivity")
				Debug.Log("[Android] startActivity " + _args[0]);
		}
		public T Call<T>(string _method, params object[] _args)
		{
			calls.Add(_method + "(" + string.Join(", ", _args) + ")");
			if (_method == "exists" && javaClass == "java.io.File") return (T)(object)System.IO.File.Exists((string)args[0]);
			// the app-jump plugin's check: the other apps installed are those env STANDIN_INSTALLED_APPS=id,id names
			if (_method == "isInstalledApplication") return (T)(object)(Array.IndexOf((Environment.GetEnvironmentVariable("STANDIN_INSTALLED_APPS") ?? "").Split(','), (string)_args[0]) >= 0);
			return Answer<T>(_method);
		}
		// A static Java call with no result (e.g. a notification set or cancelled) is recorded in the log.
		public void CallStatic(string _method, params object[] _args)
		{
			Debug.Log("AndroidJavaClass " + javaClass + "." + _method + "(" + string.Join(", ", _args) + ")");
		}
		public T CallStatic<T>(string _method, params object[] _args) => _method == "fromFile" ? (T)(object)new AndroidJavaObject("android.net.Uri", "file://" + _args[0]) : Answer<T>(_method);
		public T GetStatic<T>(string _field) => typeof(T) == typeof(string) && constants.TryGetValue(_field, out var c) ? (T)(object)c : Answer<T>(_field);
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className) { }
	}
}
