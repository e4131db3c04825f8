// Stands in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		#region hierarchy
		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform _p, bool _worldPositionStays)
		{
			if (_p == parentT || Object.IsNull(this)) return;
			for (var t = _p; t != null; t = t.parentT) if (t == this) return;
			Vector3 wp = position, sc = lossyScale; Quaternion wr = rotation;
			bool was = go.activeInHierarchy, wasRoot = parentT == null;
			parentT?.kids.Remove(this);
			parentT = _p;
			_p?.kids.Add(this);
			if (_worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = _p != null ? _p.lossyScale : Vector3.one;
				ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
			}
			if (wasRoot != (_p == null)) Engine.RootChanged(go);
			if (go.inScene && was != go.activeInHierarchy) { if (was) Engine.Deactivate(go); else Engine.Activate(go); }
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount => kids.Count;
		public Transform GetChild(int _index) => kids[_index];
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

		// Path "a/b/c" below this transform, inactive children included.
		public Transform Find(string _path)
		{
			var t = this;
			foreach (var part in _path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform hit = null;
				foreach (var k in t.kids) if (k.go.name == part && !k.dead) { hit = k; break; }
				if (hit == null) return null;
				t = hit;
			}
			return t;
		}
		public Transform FindChild(string _path) => Find(_path);
		#endregion

		#region local
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value.Normal(); }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Matrix4x4 localToWorldMatrix => parentT == null ? Matrix4x4.TRS(lp, lr, ls) : parentT.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
		#endregion

		#region world
		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = (parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value).Normal();
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

		public Vector3 TransformPoint(Vector3 _p)
		{
			var q = lp + lr * Vector3.Scale(ls, _p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 _p)
		{
			if (parentT != null) _p = parentT.InverseTransformPoint(_p);
			var q = Quaternion.Inverse(lr) * (_p - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		#endregion

		#region moves
		public void Rotate(Vector3 _euler, Space _space = Space.Self)
		{
			var q = Quaternion.Euler(_euler);
			if (_space == Space.Self) localRotation = lr * q; else rotation = q * rotation;
		}
		public void Rotate(Vector3 _axis, float _angle, Space _space = Space.Self)
		{
			if (_space == Space.Self) localRotation = lr * Quaternion.AngleAxis(_angle, _axis);
			else rotation = Quaternion.AngleAxis(_angle, _axis) * rotation;
		}
		public void LookAt(Transform _target) => LookAt(_target.position, Vector3.up);
		public void LookAt(Vector3 _point) => LookAt(_point, Vector3.up);
		public void LookAt(Vector3 _point, Vector3 _worldUp)
		{
			var d = _point - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, _worldUp);
		}
		#endregion

		internal void CopyLocal(Transform _from) { lp = _from.lp; lr = _from.lr; ls = _from.ls; }
	}
}
