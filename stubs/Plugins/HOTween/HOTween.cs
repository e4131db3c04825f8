// Stands in for HOTween (Holoville.HOTween): To() tweens named fields or properties by reflection, Sequence plays them.
// Runs on the DOTween stand-in's core, so tweens advance each frame with the game's delta time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using DG.Tweening.Core.Easing;

namespace Holoville.HOTween
{
	/// <summary>
	/// Sequence keeps only Yoyo; Incremental and YoyoInverse fall back to Restart in this stub,
	/// while HOTween gives each of them its own loop behaviour.
	/// </summary>
	public enum LoopType { Restart, Yoyo, Incremental, YoyoInverse }

	public enum EaseType
	{
		Linear,
		EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInElastic, EaseOutElastic, EaseInOutElastic, EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce
	}

	public class TweenEvent { }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal readonly List<bool> relative = new List<bool>();
		internal EaseType ease = EaseType.EaseOutQuad;

		// A field or property to tween to the value (by it, when relative). A Vector3 for a Quaternion is euler angles.
		public TweenParms Prop(string _propName, object _endVal, bool _isRelative = false)
		{
			props.Add(new KeyValuePair<string, object>(_propName, _endVal));
			relative.Add(_isRelative);
			return this;
		}

		public TweenParms Ease(EaseType _easeType)
		{
			ease = _easeType;
			return this;
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal LoopType loopType;
		internal Action<TweenEvent> onComplete;

		public SequenceParms Loops(int _loops, LoopType _loopType)
		{
			loops = _loops;
			loopType = _loopType;
			return this;
		}

		public SequenceParms OnComplete(Action<TweenEvent> _function)
		{
			onComplete = _function;
			return this;
		}
	}

	public class Tweener
	{
		internal readonly List<DG.Tweening.Tweener> cores = new List<DG.Tweening.Tweener>();
	}

	public static class HOTween
	{
		// Starts a tween of the target's named members.
		public static Tweener To(object _target, float _duration, TweenParms _parms)
		{
			Tweener tw = new Tweener();
			for (int i = 0; i < _parms.props.Count; i++)
			{
				string name = _parms.props[i].Key;
				object end = _parms.props[i].Value;
				Type t = _target.GetType();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				PropertyInfo p = t.GetProperty(name, flags);
				FieldInfo f = p == null ? t.GetField(name, flags) : null;
				if (p == null && f == null) throw new ArgumentException("HOTween: no member " + name + " on " + t.Name);
				Type type = p != null ? p.PropertyType : f.FieldType;
				Func<object> get = () => p != null ? p.GetValue(_target) : f.GetValue(_target);
				Action<object> set = v => { if (p != null) p.SetValue(_target, v); else f.SetValue(_target, v); };

				Func<Vector3> g;
				Action<Vector3> s;
				Vector3 e;
				if (type == typeof(Quaternion))
				{
					g = () => ((Quaternion)get()).eulerAngles;
					s = v => set(Quaternion.Euler(v));
					e = end is Quaternion ? ((Quaternion)end).eulerAngles : (Vector3)end;
				}
				else if (type == typeof(Vector3)) { g = () => (Vector3)get(); s = v => set(v); e = (Vector3)end; }
				else { g = () => new Vector3(Convert.ToSingle(get()), 0f, 0f); s = v => set(Convert.ChangeType(v.x, type)); e = new Vector3(Convert.ToSingle(end), 0f, 0f); }

				DG.Tweening.Tweener core = new DG.Tweening.Tweener(_target, g, s, e, _duration);
				core.relative = _parms.relative[i];
				core.ease = EaseManager.ByName(_parms.ease.ToString());
				tw.cores.Add(core);
			}
			return tw;
		}
	}

	// Waits for Play(); then runs its tweens on one timeline.
	public class Sequence
	{
		private readonly DG.Tweening.Sequence core;

		public Sequence(SequenceParms _parms)
		{
			core = DG.Tweening.DOTween.Sequence();
			core.playing = false;
			core.loops = _parms.loops;
			core.loopType = _parms.loopType == LoopType.Yoyo ? DG.Tweening.LoopType.Yoyo : DG.Tweening.LoopType.Restart;
			Action<TweenEvent> done = _parms.onComplete;
			if (done != null) core.onComplete = () => done(new TweenEvent());
		}

		public bool isComplete { get { return core.isComplete; } }

		public void Insert(float _time, Tweener _tweener)
		{
			foreach (DG.Tweening.Tweener t in _tweener.cores) core.Insert(_time, t);
		}

		public void Play() { core.Play(); }
	}
}
