// Stands in for the engine's built-in components (camera, renderers, colliders, audio, animation, particles, projector, text mesh) and Physics: state kept, no output.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);

		// First enabled camera tagged MainCamera, else any enabled camera.
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (Camera c in Engine.FindAll(typeof(Camera)))
				{
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					// Unity returns null when no enabled camera carries the MainCamera tag; this
					// stub falls back to the first enabled camera it finds.
					any ??= c;
				}
				return any;
			}
		}

		public int pixelWidth => (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width);
		public int pixelHeight => (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height);
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
		public float aspect => pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight;
		/// <summary>
		/// Does nothing in this stub; Unity renders the camera's view, into targetTexture when one
		/// is set.
		/// </summary>
		public void Render() { }

		// Half extents of the view at distance _z.
		Vector2 Half(float _z)
		{
			float h = orthographic ? orthographicSize : _z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 _v)
		{
			var h = Half(_v.z);
			return transform.position + transform.rotation * new Vector3((_v.x * 2 - 1) * h.x, (_v.y * 2 - 1) * h.y, _v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 _p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (_p - transform.position);
			var h = Half(l.z);
			return new Vector3(h.x == 0 ? 0.5f : (l.x / h.x + 1) / 2, h.y == 0 ? 0.5f : (l.y / h.y + 1) / 2, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 _s) => new Vector3((_s.x - pixelRect.x) / pixelWidth, (_s.y - pixelRect.y) / pixelHeight, _s.z);
		public Vector3 ViewportToScreenPoint(Vector3 _v) => new Vector3(_v.x * pixelWidth + pixelRect.x, _v.y * pixelHeight + pixelRect.y, _v.z);
		public Vector3 ScreenToWorldPoint(Vector3 _s) => ViewportToWorldPoint(ScreenToViewportPoint(_s));
		public Vector3 WorldToScreenPoint(Vector3 _p) => ViewportToScreenPoint(WorldToViewportPoint(_p));
		public Ray ViewportPointToRay(Vector3 _v)
		{
			var a = ViewportToWorldPoint(new Vector3(_v.x, _v.y, nearClipPlane));
			var b = ViewportToWorldPoint(new Vector3(_v.x, _v.y, farClipPlane));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 _s) => ViewportPointToRay(ScreenToViewportPoint(_s));
	}

	public abstract class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] mats = new Material[0];
		bool own;
		// Art that isn't there: a renderer without materials gets a blank one.
		Material[] Mats => mats.Length > 0 ? mats : mats = new[] { new Material { name = "Default-Material" } };
		public Material sharedMaterial { get => Mats[0]; set { mats = new[] { value }; own = false; } }
		public Material[] sharedMaterials { get => (Material[])Mats.Clone(); set { mats = (Material[])value.Clone(); own = false; } }
		// The instance copy this renderer owns, made on first access as Unity does.
		public Material material { get { Own(); return sharedMaterial; } set => sharedMaterial = value; }
		public Material[] materials { get { Own(); return sharedMaterials; } set => sharedMaterials = value; }
		void Own()
		{
			if (own) return;
			own = true;
			var m = Mats;
			for (int i = 0; i < m.Length; i++) if (m[i] != null) m[i] = new Material(m[i]) { name = m[i].name + " (Instance)" };
		}
		/// <summary>
		/// Unity reports whether any camera sees the renderer; here it only checks that the
		/// renderer is enabled and its object active.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		/// <summary>
		/// Unity takes the mesh's world bounds; this is a box at the position sized by lossyScale,
		/// matching only an unrotated unit cube.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public abstract Bounds bounds { get; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { var s = transform.lossyScale; float r = radius * Mathf.Max(s.x, s.y, s.z) * 2; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	// No physics world here: rays hit nothing.
	public static class Physics
	{
		/// <summary>
		/// Both overloads also ignore distance and layer mask and leave _hit at default; Unity
		/// tests colliders along the ray and reports the nearest hit.
		/// </summary>
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance = float.PositiveInfinity, int _layerMask = -5) { _hit = default; return false; }
		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hit, float _maxDistance = float.PositiveInfinity, int _layerMask = -5) { _hit = default; return false; }
	}

	public static class GeometryUtility
	{
		// left, right, bottom, top, near, far; normals point inward
		public static Plane[] CalculateFrustumPlanes(Camera _cam)
		{
			var t = _cam.transform;
			Vector3 p = t.position, f = t.forward;
			Vector3 C(float x, float y) => _cam.ViewportToWorldPoint(new Vector3(x, y, 1)) - p;
			Vector3 bl = C(0, 0), br = C(1, 0), tl = C(0, 1), tr = C(1, 1);
			if (_cam.orthographic)
				return new[] { new Plane(t.right, p + bl), new Plane(-t.right, p + br), new Plane(t.up, p + bl), new Plane(-t.up, p + tl),
					new Plane(f, p + f * _cam.nearClipPlane), new Plane(-f, p + f * _cam.farClipPlane) };
			return new[] { new Plane(Vector3.Cross(bl, tl), p), new Plane(Vector3.Cross(tr, br), p), new Plane(Vector3.Cross(br, bl), p),
				new Plane(Vector3.Cross(tl, tr), p), new Plane(f, p + f * _cam.nearClipPlane), new Plane(-f, p + f * _cam.farClipPlane) };
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public bool LoadAudioData() => true;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	// No sound here: Play keeps state; a clip plays for its length (placeholders have none), loops until stopped.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true, ignoreListenerVolume;
		bool playing;
		float started;
		public bool isPlaying => playing && (loop || clip != null && Time.time < started + clip.length);
		public void Play() { playing = true; started = Time.time; }
		public void Stop() { playing = false; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time, length;
		public bool enabled;
		public WrapMode wrapMode;
	}

	// Legacy animation: states by name; a clip without length ends at once, looping clips play until stopped.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string current;
		float started;

		public AnimationState this[string _name] => State(_name);
		AnimationState State(string _name)
		{
			if (_name == null) return null;
			if (!states.TryGetValue(_name, out var s)) states[_name] = s = new AnimationState { name = _name, wrapMode = wrapMode };
			return s;
		}
		public bool Play() => Play(clip != null ? clip.name : current);
		/// <summary>
		/// Any non-null name plays here, with a new state made if needed; Unity returns false when
		/// no clip has that name.
		/// </summary>
		public bool Play(string _name) { if (_name == null) return false; current = _name; started = Time.time; var s = State(_name); s.enabled = true; s.time = 0; return true; }
		/// <summary>
		/// Switches at once here; Unity fades the new state in while fading the others out.
		/// </summary>
		public void CrossFade(string _name) => Play(_name);
		public void Stop() { current = null; }
		public bool IsPlaying(string _name) => _name == current && isPlaying;
		public bool isPlaying
		{
			get
			{
				if (current == null || !enabled) return false;
				var s = State(current);
				var w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Time.time < started + s.length / Math.Max(s.speed, 1e-3f);
			}
		}
		public IEnumerator GetEnumerator() => new List<AnimationState>(states.Values).GetEnumerator();
	}

	public class ParticleSystem : Component
	{
		// A view on its system, as in Unity: setting enabled on a copy reaches the system.
		public struct EmissionModule { internal ParticleSystem ps; public bool enabled { get => ps.emits; set => ps.emits = value; } }
		bool playing;
		[SerializeField] internal bool emits = true;
		public EmissionModule emission => new EmissionModule { ps = this };
		public float duration = 5f, time;
		public bool loop = true, playOnAwake = true;
		float started;
		public void Play() => Play(true);
		/// <summary>
		/// _withChildren is ignored in Play and Stop; Unity also plays or stops child systems when
		/// it is true.
		/// </summary>
		public void Play(bool _withChildren) { playing = true; started = Time.time; }
		public void Stop() => Stop(true);
		public void Stop(bool _withChildren) { playing = false; }
		// Fast-forwards, then pauses.
		public void Simulate(float _t, bool _withChildren, bool _restart) { time = _restart ? _t : time + _t; playing = false; }
		public bool IsAlive(bool _withChildren) => playing && (loop || Time.time < started + duration);
	}

	public class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f;
	}


	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}


}
