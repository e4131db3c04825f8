// Stands in for DOTween: Tween, Tweener, Sequence, the shortcut and settings extensions, and the enums used.
// Tweens start playing on creation and advance each frame (game time) from a hidden driver object;
// a tween put into a sequence is driven by the sequence. The HOTween and iTween stand-ins run on this core.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset, Linear,
		InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce
	}

	// Incremental plays as Restart here.
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum PathType { Linear, CatmullRom }
	// Rotations are interpolated as euler angles, the FastBeyond360 way.
	public enum RotateMode { Fast, FastBeyond360 }

	public delegate void TweenCallback();
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

	public abstract class Tween
	{
		internal object target;
		internal object id;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.Linear;
		internal TweenCallback onComplete;
		internal bool playing = true, started, killed, nested, isComplete;
		private float position;
		private int completedLoops;

		// Whether the tweened object has been destroyed.
		internal bool dead { get { UnityEngine.Object o = target as UnityEngine.Object; return target != null && o == null; } }

		// Captures the start values.
		internal abstract void Startup();
		// Shows the state at _time (0..duration) of a loop.
		internal abstract void Apply(float _time);

		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Kill() { killed = true; }

		// Advances a tween the driver runs; false once it is over.
		internal bool Step(float _dt)
		{
			if (killed || nested || dead) return false;
			if (!playing) return true;
			if (!started) { started = true; Startup(); }
			position += _dt;
			while (position >= duration)
			{
				if (duration <= 0f || loops >= 0 && completedLoops + 1 >= loops)
				{
					Apply(LoopTime(duration));
					isComplete = killed = true;
					if (onComplete != null) onComplete();
					return false;
				}
				completedLoops++;
				position -= duration;
			}
			Apply(LoopTime(position));
			return true;
		}

		private float LoopTime(float _p)
		{
			return loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? duration - _p : _p;
		}
	}

	// Tweens a Vector3 read and written through two functions.
	public sealed class Tweener : Tween
	{
		private readonly Func<Vector3> get;
		private readonly Action<Vector3> set;
		private Vector3 from, to;
		private bool isFrom;
		// The end value is added to the start value.
		internal bool relative;

		internal Tweener(object _target, Func<Vector3> _get, Action<Vector3> _set, Vector3 _end, float _duration)
		{
			target = _target;
			get = _get;
			set = _set;
			to = _end;
			duration = _duration;
			ease = Ease.OutQuad;
			TweenDriver.Add(this);
		}

		// Goes from the given value to the current one; the target jumps to the given value now.
		public Tweener From()
		{
			isFrom = started = true;
			Startup();
			return this;
		}

		internal override void Startup()
		{
			from = get();
			if (relative) to += from;
			if (isFrom) { Vector3 v = from; from = to; to = v; set(from); }
		}

		internal override void Apply(float _time)
		{
			set(from + (to - from) * EaseManager.Evaluate(ease, null, _time, duration, 1.70158f, 0f));
		}
	}

	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		internal Sequence() { TweenDriver.Add(this); }

		// Puts the tween on the timeline at the given time.
		public Sequence Insert(float _atPosition, Tween _t)
		{
			_t.nested = true;
			items.Add(new KeyValuePair<float, Tween>(_atPosition, _t));
			duration = Mathf.Max(duration, _atPosition + _t.duration);
			return this;
		}

		internal override void Startup() { }

		internal override void Apply(float _time)
		{
			float time = EaseManager.Evaluate(ease, null, _time, duration, 1.70158f, 0f) * duration;
			foreach (KeyValuePair<float, Tween> it in items)
			{
				Tween t = it.Value;
				float local = time - it.Key;
				if (t.killed || t.dead || local < 0f && !t.started) continue;
				if (!t.started) { t.started = true; t.Startup(); }
				t.Apply(Mathf.Clamp(local, 0f, t.duration));
			}
		}
	}

	public static class DOTween
	{
		public static Sequence Sequence() { return new DG.Tweening.Sequence(); }
	}

	public static class TweenSettingsExtensions
	{
		// Loop count (-1 endless) and kind.
		public static T SetLoops<T>(this T _t, int _loops, LoopType _loopType) where T : Tween
		{
			_t.loops = _loops;
			_t.loopType = _loopType;
			return _t;
		}

		public static T SetEase<T>(this T _t, Ease _ease) where T : Tween
		{
			_t.ease = _ease;
			return _t;
		}

		public static T OnComplete<T>(this T _t, TweenCallback _action) where T : Tween
		{
			_t.onComplete = _action;
			return _t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMoveX(this Transform _target, float _endValue, float _duration) { return MoveAxis(_target, 0, _endValue, _duration); }
		public static Tweener DOMoveY(this Transform _target, float _endValue, float _duration) { return MoveAxis(_target, 1, _endValue, _duration); }
		public static Tweener DOMoveZ(this Transform _target, float _endValue, float _duration) { return MoveAxis(_target, 2, _endValue, _duration); }

		private static Tweener MoveAxis(Transform _target, int _axis, float _endValue, float _duration)
		{
			Vector3 end = Vector3.zero;
			end[_axis] = _endValue;
			return new Tweener(_target, () => _target.position, v => { Vector3 p = _target.position; p[_axis] = v[_axis]; _target.position = p; }, end, _duration);
		}

		// With snapping the position is rounded to whole units.
		public static Tweener DOLocalMove(this Transform _target, Vector3 _endValue, float _duration, bool _snapping = false)
		{
			return new Tweener(_target, () => _target.localPosition,
				v => _target.localPosition = _snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v, _endValue, _duration);
		}

		public static Tweener DORotate(this Transform _target, Vector3 _endValue, float _duration, RotateMode _mode = RotateMode.Fast)
		{
			return new Tweener(_target, () => _target.eulerAngles, v => _target.rotation = Quaternion.Euler(v), _endValue, _duration);
		}
	}
}

namespace DG.Tweening.Core
{
	// Hidden object that advances every live tween once a frame with the game's delta time.
	internal class TweenDriver : MonoBehaviour
	{
		private static TweenDriver instance;
		private static readonly List<Tween> tweens = new List<Tween>();

		internal static List<Tween> live { get { return tweens; } }

		internal static void Add(Tween _t)
		{
			if (instance == null)
			{
				// A new world: tweens of the old one are dropped.
				tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TweenDriver>();
			}
			tweens.Add(_t);
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in tweens.ToArray())
				if (!t.Step(dt)) tweens.Remove(t);
		}
	}
}

namespace DG.Tweening.Plugins.Core.PathCore
{
	// Path data of DOTween's path tweens; only the namespace is imported by the scripts.
	public class Path { }
}
