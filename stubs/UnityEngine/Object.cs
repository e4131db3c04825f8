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
		public static void DontDestroyOnLoad(Object _obj)
		{
			var go = _obj as GameObject ?? (_obj as Component)?.gameObject;
			// Marks the root of the object's hierarchy, so passing a child keeps its whole tree.
			// Unity applies DontDestroyOnLoad only to root objects, or components on them, and
			// warns for a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T _original) where T : Object => (T)Engine.Clone(_original, null, false, null, null);
		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object => (T)Engine.Clone(_original, null, true, _position, _rotation);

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
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool _includeInactive) => go.GetComponentInChildren<T>(_includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool _includeInactive) => go.GetComponentsInChildren<T>(_includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void BroadcastMessage(string _method, SendMessageOptions _opt) => go.BroadcastMessage(_method, _opt);
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled
		{
			get => en;
			set { if (en == value) return; en = value; Engine.EnabledChanged(this); }
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// The limits are dropped here. Unity's RangeAttribute keeps them in public min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float _min, float _max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Takes one type only. Unity's RequireComponent also has constructors for two and three
		/// types, which fill m_Type1 and m_Type2.
		/// </summary>
		public RequireComponent(Type _t) { m_Type0 = _t; }
	}
}
