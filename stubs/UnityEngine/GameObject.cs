// Stands in for UnityEngine.GameObject: components, activation, tags/layers, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, inScene, keep;
		Transform tr;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name) : this(_name, Engine.templating == 0) { }
		internal GameObject(string _name, bool _scene)
		{
			name = _name;
			tr = (Transform)Engine.Construct(typeof(Transform), this);
			comps.Add(tr);
			if (_scene) Engine.Register(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		public bool CompareTag(string _tag) => tag == _tag;

		public void SetActive(bool _value)
		{
			if (self == _value) return;
			bool was = activeInHierarchy;
			self = _value;
			if (inScene && was != activeInHierarchy) { if (_value) Engine.Activate(this); else Engine.Deactivate(this); }
		}

		#region components
		public Component AddComponent(Type _type)
		{
			if (_type == typeof(Transform)) return tr;
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// its second and third types.
			foreach (RequireComponent rc in _type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = Engine.Construct(_type, this);
			comps.Add(c);
			if (inScene) Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type _type)
		{
			foreach (var c in comps) if (!c.dead && _type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => Collect<T>(typeof(T), false, 0).ToArray();

		// _dir: 0 this only, 1 children, -1 parents
		List<T> Collect<T>(Type _type, bool _inactive, int _dir, List<T> _l = null)
		{
			_l ??= new List<T>();
			if (_dir == 0 || _inactive || activeInHierarchy) { foreach (var c in comps) if (!c.dead && _type.IsInstanceOfType(c)) _l.Add((T)(object)c); }
			else if (_dir > 0) return _l;
			if (_dir > 0) foreach (var ch in tr.kids.ToArray()) ch.go.Collect(_type, _inactive, _dir, _l);
			else if (_dir < 0) tr.parentT?.go.Collect(_type, _inactive, _dir, _l);
			return _l;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool _includeInactive) => (T)(object)GetComponentInChildren(typeof(T), _includeInactive);
		public Component GetComponentInChildren(Type _type, bool _includeInactive = false)
		{
			var l = Collect<Component>(_type, _includeInactive, 1);
			return l.Count > 0 ? l[0] : null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool _includeInactive) => Collect<T>(typeof(T), _includeInactive, 1).ToArray();
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type _type)
		{
			var l = Collect<Component>(_type, false, -1);
			return l.Count > 0 ? l[0] : null;
		}
		#endregion

		#region messages
		public void SendMessage(string _method, SendMessageOptions _opt) => SendMessage(_method, null, _opt);
		public void SendMessage(string _method, object _value, SendMessageOptions _opt) => Engine.Message(new[] { this }, _method, _value, _opt);
		public void BroadcastMessage(string _method, SendMessageOptions _opt) => BroadcastMessage(_method, null, _opt);
		public void BroadcastMessage(string _method, object _value, SendMessageOptions _opt)
		{
			var l = new List<GameObject>();
			void Walk(Transform t) { l.Add(t.go); foreach (var k in t.kids) Walk(k); }
			Walk(tr);
			Engine.Message(l, _method, _value, _opt);
		}
		#endregion

		#region find
		// By name, or by path "a/b" ("/a/b" from a root); active objects only.
		public static GameObject Find(string _name)
		{
			if (string.IsNullOrEmpty(_name)) return null;
			bool fromRoot = _name[0] == '/';
			var parts = _name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Engine.LiveObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy || fromRoot && g.tr.parentT != null) continue;
				if (parts.Length == 1) return g;
				var t = g.tr.Find(parts[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string _tag)
		{
			foreach (var g in Engine.LiveObjects()) if (g.tag == _tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string _tag)
		{
			var l = new List<GameObject>();
			foreach (var g in Engine.LiveObjects()) if (g.tag == _tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
		#endregion

		public static GameObject CreatePrimitive(PrimitiveType _type)
		{
			var g = new GameObject(_type.ToString());
			// The mesh is a new Mesh named after the type, not Unity's built-in primitive mesh.
			g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = _type.ToString() };
			g.AddComponent<MeshRenderer>();
			// Unity gives capsules and cylinders a CapsuleCollider and planes and quads a
			// MeshCollider; here every shape but the sphere gets a BoxCollider.
			if (_type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>(); else g.AddComponent<BoxCollider>();
			return g;
		}
	}
}
