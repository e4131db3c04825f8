// The host's handle on the engine stand-in (not Unity API) and the engine's inner runtime: registry, lifecycle, frames, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string projectRoot;              // folder holding Assets/ (Resources, StreamingAssets)
		public static Func<string, bool> sceneBuilder; // builds the named scene's roots; false = unknown scene
		public const float frameStep = 1f / 30f;
		public static TextWriter log = Console.Error;
		public static bool quitRequested;

		// Sets the folders and starts an empty world (clears objects, time, caches, input).
		public static void Init(string _projectRoot, string _persistentDataPath)
		{
			projectRoot = Path.GetFullPath(_projectRoot);
			Application.persistentDataPath = Path.GetFullPath(_persistentDataPath);
			Application.streamingAssetsPath = Path.Combine(projectRoot, "Assets", "StreamingAssets");
			Directory.CreateDirectory(Application.persistentDataPath);
			Engine.Reset();
			PlayerPrefs.Load();
			quitRequested = false;
		}

		public static void Frame() => Engine.Frame();
		public static void LoadSceneNow(string _name) => Engine.LoadScene(_name);
		public static GameObject InstantiatePrefabFile(string _jsonPath, Transform _parent = null)
			=> Prefabs.Instantiate(Path.GetFullPath(_jsonPath), _parent);
		public static IEnumerable<GameObject> RootObjects() => Engine.LiveObjects().Where(g => g.transform.parentT == null).ToList();
		public static void PressKey(KeyCode _key) => Input.pressed.Add(_key);
		public static void SetMouse(bool _down) { Input.nextDown = _down; }
		public static void ApplicationPause(bool _paused)
		{
			Engine.Broadcast("OnApplicationPause", _paused);
			Engine.Broadcast("OnApplicationFocus", !_paused);
		}
		// The app away for that long: no frames run, only the real-time clock moves on.
		public static void Background(float _seconds) { Time.real += _seconds; }
	}

	internal static class Engine
	{
		internal static int templating;               // > 0: new objects are prefab templates, out of the scene
		[ThreadStatic] internal static GameObject constructing;
		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<(Object o, float t)> destroyQueue = new List<(Object, float)>();
		internal static List<Task> io = new List<Task>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOp;
		internal static Scene active;

		internal class Invocation { public MonoBehaviour mb; public string method; public float due; }

		internal static void Reset()
		{
			foreach (var g in LiveObjects().ToList()) g.dead = true;
			objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear();
			pendingScene = null; pendingOp = null; active = default;
			Time.Reset(); Input.Reset(); Resources.cache.Clear(); Caching.cached.Clear();
		}

		#region registry
		internal static IEnumerable<GameObject> LiveObjects() { for (int i = 0; i < objects.Count; i++) if (!objects[i].dead) yield return objects[i]; }

		internal static IEnumerable<Object> FindAll(Type _type)
		{
			foreach (var g in LiveObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (_type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps.ToArray()) if (!c.dead && _type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Component Construct(Type _type, GameObject _go)
		{
			var prev = constructing;
			constructing = _go;
			try { var c = (Component)Activator.CreateInstance(_type, true); c.go = _go; return c; }
			catch (TargetInvocationException e) { throw e.InnerException; }
			finally { constructing = prev; }
		}

		internal static void Register(GameObject _g)
		{
			_g.inScene = true;
			objects.Add(_g);
			foreach (var c in _g.comps) if (c is MonoBehaviour mb) behaviours.Add(mb);
		}

		internal static void RootChanged(GameObject _g) { if (_g.transform.parentT != null) _g.keep = false; }

		internal static void ComponentAdded(Component _c)
		{
			if (!(_c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (!mb.go.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
			Enable(mb);
		}
		#endregion

		#region lifecycle
		static void Enable(MonoBehaviour _mb)
		{
			if (_mb.live || _mb.dead || !_mb.en || !_mb.go.activeInHierarchy) return;
			_mb.live = true;
			Call(_mb, "OnEnable");
		}
		static void Disable(MonoBehaviour _mb)
		{
			if (!_mb.live) return;
			_mb.live = false;
			Call(_mb, "OnDisable");
		}

		// _g has just become active in the hierarchy.
		internal static void Activate(GameObject _g)
		{
			foreach (var c in _g.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.dead) continue;
				if (!_g.activeInHierarchy) return;
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				Enable(mb);
			}
			foreach (var k in _g.transform.kids.ToArray()) if (k.go.self && _g.activeInHierarchy) Activate(k.go);
		}

		// _g has just become inactive in the hierarchy.
		internal static void Deactivate(GameObject _g)
		{
			foreach (var c in _g.comps.ToArray())
				if (c is MonoBehaviour mb) { Disable(mb); StopRoutines(mb, r => true); }
			foreach (var k in _g.transform.kids.ToArray()) if (k.go.self) Deactivate(k.go);
		}

		internal static void EnabledChanged(Behaviour _b)
		{
			if (!(_b is MonoBehaviour mb) || !mb.awoken || mb.go == null || !mb.go.inScene || !mb.go.activeInHierarchy) return;
			if (mb.en) Enable(mb); else Disable(mb);
		}

		internal static void Kill(Object _o)
		{
			if (Object.IsNull(_o)) return;
			if (_o is GameObject g)
			{
				if (g.inScene && g.activeInHierarchy) Deactivate(g);
				KillTree(g);
				g.transform.parentT?.kids.Remove(g.transform);
			}
			else if (_o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (_o is Component c)
			{
				if (c is MonoBehaviour mb) { Disable(mb); Forget(mb); }
				c.dead = true;
				c.go.comps.Remove(c);
			}
			else _o.dead = true;
		}
		static void KillTree(GameObject _g)
		{
			foreach (var c in _g.comps.ToArray()) if (c is MonoBehaviour mb) Forget(mb);
			foreach (var c in _g.comps) c.dead = true;
			_g.dead = true;
			foreach (var k in _g.transform.kids.ToArray()) KillTree(k.go);
		}
		static void Forget(MonoBehaviour _mb)
		{
			StopRoutines(_mb, r => true);
			invokes.RemoveAll(i => i.mb == _mb);
			if (_mb.awoken && !_mb.dead) { _mb.awoken = false; Call(_mb, "OnDestroy"); }
		}
		#endregion

		#region messages
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// The method Unity would call for a message: any access level, nearest in the base chain, 0 or 1 parameter.
		internal static MethodInfo FindMethod(Type _type, string _name)
		{
			if (methods.TryGetValue((_type, _name), out var m)) return m;
			for (var t = _type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == _name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; break; }
			return methods[(_type, _name)] = m;
		}

		internal static bool Call(MonoBehaviour _mb, string _name, object _arg = null)
		{
			var m = FindMethod(_mb.GetType(), _name);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object a = _arg;
				if (ps.Length == 1 && a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
				var r = m.Invoke(_mb, ps.Length == 1 ? new[] { a } : null);
				if (r is IEnumerator e && !_mb.dead) _mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void Message(IEnumerable<GameObject> _targets, string _name, object _value, SendMessageOptions _opt)
		{
			bool got = false;
			foreach (var g in _targets.ToList())
			{
				if (g.dead || !g.activeInHierarchy) continue;
				foreach (var c in g.comps.ToArray())
					if (c is MonoBehaviour mb && !mb.dead && Call(mb, _name, _value)) got = true;
			}
			if (!got && _opt == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + _name + " has no receiver!");
		}

		internal static void Broadcast(string _name, object _arg)
		{
			foreach (var mb in behaviours.ToArray()) if (mb.live && !mb.dead) Call(mb, _name, _arg);
		}
		#endregion

		#region coroutines
		internal static Coroutine StartRoutine(MonoBehaviour _mb, IEnumerator _e, string _method)
		{
			if (_e == null) return null;
			if (!_mb.go.inScene || !_mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + _mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = _mb, root = _e, method = _method };
			co.stack.Push(_e);
			routines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopRoutines(MonoBehaviour _mb, Predicate<Coroutine> _which)
		{
			foreach (var c in routines) if (c.owner == _mb && !c.done && _which(c)) c.done = true;
		}

		// Runs the routine up to its next yield that waits.
		static void Step(Coroutine _co)
		{
			while (!_co.done)
			{
				var top = _co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); _co.done = true; return; }
				if (!more)
				{
					_co.stack.Pop();
					if (_co.stack.Count == 0) _co.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { _co.stack.Push(nested); continue; }
				_co.wait = y;
				_co.frame = Time.frames;
				if (y is WaitForSeconds w) _co.until = Time.t + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine _co)
		{
			switch (_co.wait)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return Time.t >= _co.until && _co.frame < Time.frames;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone && _co.frame < Time.frames;
				default: return _co.frame < Time.frames;
			}
		}

		static void RunRoutines(bool _endOfFrame)
		{
			foreach (var co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.dead || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (_endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co)) Step(co);
			}
			routines.RemoveAll(c => c.done);
		}
		#endregion

		#region frame
		internal static void Frame()
		{
			// Tasks queued during one frame are waited for before the next frame's scripts run,
			// and their exceptions are discarded.
			WaitIO();
			// Every frame passes the same fixed step to Time, not the measured time between frames
			// as Unity does.
			Time.Advance(EngineHost.frameStep);
			Input.NextFrame();
			foreach (var mb in behaviours.ToArray())
				if (mb.live && !mb.started && !mb.dead) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
			// frame to keep its own fixed rate.
			foreach (var mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.dead) Call(mb, "FixedUpdate");
			foreach (var mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.dead) Call(mb, "Update");
			foreach (var inv in invokes.ToArray())
			{
				if (inv.due > Time.t || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (!inv.mb.dead) Call(inv.mb, inv.method);
			}
			RunRoutines(false);
			foreach (var mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.dead) Call(mb, "LateUpdate");
			RunRoutines(true);
			foreach (var d in destroyQueue.ToArray())
				if (d.t <= Time.t) { destroyQueue.Remove(d); Kill(d.o); }
			// A load tied to an AsyncOperation finishes within the one frame in which activation
			// is allowed; in Unity such a load may take several frames.
			if (pendingScene != null && (pendingOp == null || pendingOp.allowSceneActivation))
			{
				var n = pendingScene; var op = pendingOp;
				pendingScene = null; pendingOp = null;
				LoadScene(n);
				if (op != null) op.done = true;
			}
			objects.RemoveAll(g => g.dead);
			behaviours.RemoveAll(b => b.dead);
		}

		internal static void WaitIO()
		{
			Task[] l;
			lock (io) { l = io.ToArray(); io.Clear(); }
			try { Task.WaitAll(l); } catch (AggregateException) { }
		}

		internal static void LoadScene(string _name)
		{
			foreach (var g in LiveObjects().ToList())
				if (g.transform.parentT == null && !g.keep) Kill(g);
			destroyQueue.RemoveAll(d => Object.IsNull(d.o));
			active = new Scene(_name);
			if (EngineHost.sceneBuilder == null || !EngineHost.sceneBuilder(_name))
				Debug.LogError("Scene '" + _name + "' couldn't be loaded because it has not been added to the build settings");
		}
		#endregion

		#region instantiate
		internal static Object Clone(Object _original, Transform _parent, bool _worldStays, Vector3? _pos, Quaternion? _rot)
		{
			if (Object.IsNull(_original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = _original as GameObject ?? (_original as Component)?.go;
			if (src == null) { var a = _original.CloneAsset(); a.name = _original.name + "(Clone)"; return a; }
			var map = new Dictionary<Object, Object>();
			GameObject root;
			templating++;
			try
			{
				root = CloneTree(src, map);
				foreach (var kv in map.ToList())
					if (kv.Key is Component c && !(c is Transform)) Prefabs.CopyFields(c, (Component)kv.Value, map);
			}
			finally { templating--; }
			root.name = src.name + "(Clone)";
			if (_parent != null)
			{
				root.transform.parentT = _parent;
				_parent.kids.Add(root.transform);
				if (_worldStays && _pos == null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
			}
			if (_pos != null) { root.transform.position = _pos.Value; root.transform.rotation = _rot.Value; }
			if (_parent == null || _parent.go.inScene) EnterScene(new List<GameObject> { root });
			return _original is Component ? map[_original] : root;
		}

		static GameObject CloneTree(GameObject _src, Dictionary<Object, Object> _map)
		{
			var g = new GameObject(_src.name, false) { tag = _src.tag, layer = _src.layer };
			g.self = _src.self;
			g.transform.CopyLocal(_src.transform);
			_map[_src] = g;
			_map[_src.transform] = g.transform;
			foreach (var c in _src.comps)
			{
				if (c is Transform || c.dead) continue;
				var n = Construct(c.GetType(), g);
				if (c is Behaviour b) ((Behaviour)n).en = b.en;
				g.comps.Add(n);
				_map[c] = n;
			}
			foreach (var k in _src.transform.kids)
			{
				var kg = CloneTree(k.go, _map);
				kg.transform.parentT = g.transform;
				g.transform.kids.Add(kg.transform);
			}
			return g;
		}

		// Template hierarchies join the scene: all registered in hierarchy order, then woken where active.
		internal static void EnterScene(List<GameObject> _roots)
		{
			void Walk(GameObject g) { Register(g); foreach (var k in g.transform.kids) Walk(k.go); }
			foreach (var r in _roots) Walk(r);
			foreach (var r in _roots) if (r.activeInHierarchy) Activate(r);
		}
		#endregion

		#region types
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		// An engine/script type by simple or full name, over the loaded assemblies (and what they reference).
		internal static Type FindType(string _name)
		{
			if (types.TryGetValue(_name, out var hit)) return hit;
			for (int pass = 0; pass < 2 && hit == null; pass++)
			{
				if (pass == 1) LoadReferenced();
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] ts;
					try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in ts)
						if ((t.FullName == _name || t.Name == _name) && typeof(Object).IsAssignableFrom(t)) { hit = t; break; }
					if (hit != null) break;
				}
			}
			if (hit != null) types[_name] = hit;
			return hit;
		}
		static void LoadReferenced()
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies().ToList())
				foreach (var r in a.GetReferencedAssemblies())
					try { Assembly.Load(r); } catch (Exception) { }
		}
		#endregion
	}
}
