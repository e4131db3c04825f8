// Stands in for UnityEngine.Object, Component, Behaviour and the engine's attributes: identity, the "fake null", Destroy/Instantiate/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool dead;
		string nm = "";
		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => nm;
		internal virtual void SetName(string _v) => nm = _v;
		public int GetInstanceID() => id;
		public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

		internal static bool IsNull(Object _o) => _o is null || _o.dead;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object _o) => !IsNull(_o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && dead;
		public override int GetHashCode() => id;
		internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); c.id = ++lastId; return c; }

		public static void Destroy(Object _obj) => Destroy(_obj, 0f);
		public static void Destroy(Object _obj, float _t)
		{
			if (IsNull(_obj)) return;
			Engine.destroyQueue.Add((_obj, Time.time + _t));
		}
		public static void DestroyImmediate(Object _obj) => Engine.Kill(_obj);
		public static void DestroyImmediate(Object _obj, bool _allowAssets) => Engine.Kill(_obj);
		public static void DontDestroyOnLoad(Object _obj)
		{
			var go = _obj as GameObject ?? (_obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object _original) => Engine.Clone(_original, null, false, null, null);
		public static Object Instantiate(Object _original, Transform _parent) => Engine.Clone(_original, _parent, false, null, null);
		public static Object Instantiate(Object _original, Transform _parent, bool _worldPositionStays) => Engine.Clone(_original, _parent, _worldPositionStays, null, null);
		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation) => Engine.Clone(_original, null, true, _position, _rotation);
		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation, Transform _parent) => Engine.Clone(_original, _parent, true, _position, _rotation);
		public static T Instantiate<T>(T _original) where T : Object => (T)Engine.Clone(_original, null, false, null, null);
		public static T Instantiate<T>(T _original, Transform _parent) where T : Object => (T)Engine.Clone(_original, _parent, false, null, null);
		public static T Instantiate<T>(T _original, Transform _parent, bool _worldPositionStays) where T : Object => (T)Engine.Clone(_original, _parent, _worldPositionStays, null, null);
		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object => (T)Engine.Clone(_original, null, true, _position, _rotation);
		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object => (T)Engine.Clone(_original, _parent, true, _position, _rotation);

		// Active scene objects only, in creation order.
		public static Object FindObjectOfType(Type _type)
		{
			foreach (var o in Engine.FindAll(_type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type _type) => new List<Object>(Engine.FindAll(_type)).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var l = new List<T>();
			foreach (var o in Engine.FindAll(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum Space { World, Self }

	public class Component : Object
	{
		internal GameObject go;
		protected Component() { go = Engine.constructing; }
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		internal override string GetName() => go != null ? go.name : base.GetName();
		internal override void SetName(string _v) { if (go != null) go.name = _v; else base.SetName(_v); }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string _tag) => go.tag == _tag;
		public Component GetComponent(Type _type) => go.GetComponent(_type);
		public Component GetComponent(string _type) => go.GetComponent(_type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool _includeInactive) => go.GetComponentInChildren<T>(_includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool _includeInactive) => go.GetComponentsInChildren<T>(_includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string _method) => go.SendMessage(_method);
		public void SendMessage(string _method, object _value) => go.SendMessage(_method, _value);
		public void SendMessage(string _method, SendMessageOptions _opt) => go.SendMessage(_method, _opt);
		public void SendMessage(string _method, object _value, SendMessageOptions _opt) => go.SendMessage(_method, _value, _opt);
		public void BroadcastMessage(string _method) => go.BroadcastMessage(_method);
		public void BroadcastMessage(string _method, object _value) => go.BroadcastMessage(_method, _value);
		public void BroadcastMessage(string _method, SendMessageOptions _opt) => go.BroadcastMessage(_method, _opt);
		public void BroadcastMessage(string _method, object _value, SendMessageOptions _opt) => go.BroadcastMessage(_method, _value, _opt);
		public void SendMessageUpwards(string _method, object _value = null, SendMessageOptions _opt = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(_method, _value, _opt);
		public void SendMessageUpwards(string _method, SendMessageOptions _opt) => go.SendMessageUpwards(_method, null, _opt);
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled
		{
			get => en;
			set { if (en == value) return; en = value; Engine.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled => en && go != null && go.activeInHierarchy;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float _min, float _max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type _t) { m_Type0 = _t; }
		public RequireComponent(Type _t, Type _t1) { m_Type0 = _t; m_Type1 = _t1; }
	}
}
