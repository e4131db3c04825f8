// Stands in for the engine's static services: Time, Application, Screen, Input, Debug, PlayerPrefs, SystemInfo, LayerMask, Handheld and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	// Virtual time: advanced by the host's frames only.
	public static class Time
	{
		internal static float t, dt, udt, real;
		internal static int frames;
		public static float time => t;
		public static float deltaTime => dt;
		public static float unscaledDeltaTime => udt;
		/// <summary>
		/// Grows with the host's frame steps only, not with the wall clock that Unity's value
		/// follows.
		/// </summary>
		public static float realtimeSinceStartup => real;
		public static int frameCount => frames;
		public static float timeScale = 1f;
		internal static void Advance(float _step)
		{
			frames++;
			udt = _step; dt = _step * timeScale;
			t += dt; real += _step;
		}
		internal static void Reset() { t = dt = udt = real = 0; frames = 0; timeScale = 1; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18,
		WSAPlayerX64 = 19, WSAPlayerARM = 20, WP8Player = 21, TizenPlayer = 23, PSP2 = 24, PS4 = 25, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30, tvOS = 31
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = ".";
		public static string streamingAssetsPath { get; internal set; } = ".";
		/// <summary>
		/// Always Android, whatever machine runs the host; Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// Fixed, unlike Unity, which reports the device's current network state.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Opens nothing and only logs the address; Unity hands it to the system's browser or
		/// handler.
		/// </summary>
		public static void OpenURL(string _url) { Debug.Log("Application.OpenURL: " + _url); }
		public static void Quit() { EngineHost.quitRequested = true; }
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
		// A device service: no advertising id here, tracking off.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback _callback) { _callback?.Invoke("", false, null); return true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		/// <summary>
		/// The fullscreen flag is ignored, while Unity also switches fullscreen mode.
		/// </summary>
		public static void SetResolution(int _width, int _height, bool _fullscreen) { width = _width; height = _height; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings, unlike Unity, which reports the device it runs on.
		/// </summary>
		public static string deviceModel => "StandIn Phone";
		public static string deviceName => "standin";
		public static string operatingSystem => "Android OS 7.0 / API-24";
	}

	public static class Debug
	{
		static readonly object gate = new object();
		static void Write(string _kind, object _m)
		{
			lock (gate) EngineHost.log?.WriteLine(_kind + (_m ?? "Null"));
		}
		public static void Log(object _message) => Write("", _message);
		public static void LogWarning(object _message) => Write("Warning: ", _message);
		public static void LogError(object _message) => Write("Error: ", _message);
		public static void LogException(Exception _e) => Write("Exception: ", _e);
		// The host runs the game as a store build.
		public static bool isDebugBuild => false;
	}

	// Kept in <persistentDataPath>/playerprefs.json, written through on every change.
	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
		static Store s = new Store();
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		internal static void Load()
		{
			s = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
		}
		public static void Save() { try { File.WriteAllText(FilePath, JsonSerializer.Serialize(s)); } catch (Exception e) { Debug.LogException(e); } }
		static void Drop(string _key) { s.ints.Remove(_key); s.floats.Remove(_key); s.strings.Remove(_key); }
		public static void SetInt(string _key, int _v) { Drop(_key); s.ints[_key] = _v; Save(); }
		public static void SetFloat(string _key, float _v) { Drop(_key); s.floats[_key] = _v; Save(); }
		public static void SetString(string _key, string _v) { Drop(_key); s.strings[_key] = _v ?? ""; Save(); }
		public static int GetInt(string _key, int _default = 0) => s.ints.TryGetValue(_key, out var v) ? v : _default;
		public static float GetFloat(string _key, float _default = 0) => s.floats.TryGetValue(_key, out var v) ? v : _default;
		public static string GetString(string _key, string _default = "") => s.strings.TryGetValue(_key, out var v) ? v : _default;
		public static bool HasKey(string _key) => s.ints.ContainsKey(_key) || s.floats.ContainsKey(_key) || s.strings.ContainsKey(_key);
	}

	public struct LayerMask
	{
		/// <summary>
		/// A fixed table of layer names stands in for the project's layer settings that Unity
		/// reads; the empty slots are unnamed layers.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "RoadAndCollider", "Sign" };
		public int value;
		public static implicit operator int(LayerMask _m) => _m.value;
		public static implicit operator LayerMask(int _v) => new LayerMask { value = _v };
		public static int NameToLayer(string _name) => Array.IndexOf(names, _name) is int i && i >= 0 && _name != "" ? i : -1;
		public static int GetMask(params string[] _names) { int m = 0; foreach (var n in _names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		// No movie plays here: the call is recorded in the Debug log and returns at once.
		public static bool PlayFullScreenMovie(string _path, Color _bg, FullScreenMovieControlMode _control, FullScreenMovieScalingMode _scaling)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + _path);
			return true;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}
}
