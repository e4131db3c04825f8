// Stands in for DOTween's EaseManager: the easing curves, shared by the NGUI, HOTween and iTween stand-ins.
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
	public static class EaseManager
	{
		// Eased 0..1 share of the way at _time out of _duration (Back and Elastic go past the ends).
		public static float Evaluate(Ease _easeType, EaseFunction _customEase, float _time, float _duration, float _overshootOrAmplitude, float _period)
		{
			if (_customEase != null) return _customEase(_time, _duration, _overshootOrAmplitude, _period);
			float t = _duration > 0f ? Mathf.Clamp01(_time / _duration) : 1f;
			if (_easeType <= Ease.Linear) return t;
			// After Linear the values come in threes (In, Out, InOut) per kind.
			int kind = ((int)_easeType - 2) / 3, mode = ((int)_easeType - 2) % 3;
			if (mode == 0) return In(kind, t, _overshootOrAmplitude, _period);
			if (mode == 1) return 1f - In(kind, 1f - t, _overshootOrAmplitude, _period);
			return t < 0.5f ? In(kind, t * 2f, _overshootOrAmplitude, _period) * 0.5f : 1f - In(kind, 2f - t * 2f, _overshootOrAmplitude, _period) * 0.5f;
		}

		// Ease from a name such as "EaseOutSine" (HOTween), "easeOutBounce" or "linear" (iTween).
		internal static Ease ByName(string _name)
		{
			if (_name.StartsWith("ease", StringComparison.OrdinalIgnoreCase)) _name = _name.Substring(4);
			Ease e;
			return Enum.TryParse(_name, true, out e) ? e : Ease.Linear;
		}

		// The "In" curve of each kind: Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce.
		private static float In(int _kind, float _t, float _s, float _p)
		{
			switch (_kind)
			{
				case 0: return 1f - Mathf.Cos(_t * Mathf.PI * 0.5f);
				case 1: case 2: case 3: case 4: return Mathf.Pow(_t, _kind + 1);
				case 5: return _t <= 0f ? 0f : Mathf.Pow(2f, 10f * (_t - 1f));
				case 6: return 1f - Mathf.Sqrt(1f - _t * _t);
				case 7:
					if (_t <= 0f || _t >= 1f) return _t;
					float p = _p > 0f ? _p : 0.3f;
					return -Mathf.Pow(2f, 10f * (_t - 1f)) * Mathf.Sin((_t - 1f - p / 4f) * 2f * Mathf.PI / p);
				case 8: return _t * _t * ((_s + 1f) * _t - _s);
				default: return 1f - OutBounce(1f - _t);
			}
		}

		private static float OutBounce(float _t)
		{
			if (_t < 1f / 2.75f) return 7.5625f * _t * _t;
			if (_t < 2f / 2.75f) { _t -= 1.5f / 2.75f; return 7.5625f * _t * _t + 0.75f; }
			if (_t < 2.5f / 2.75f) { _t -= 2.25f / 2.75f; return 7.5625f * _t * _t + 0.9375f; }
			_t -= 2.625f / 2.75f;
			return 7.5625f * _t * _t + 0.984375f;
		}
	}
}
