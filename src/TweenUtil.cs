/*
 * TweenVar evaluates a DOTween easing curve directly for a fixed start value, end value, duration
 * and ease, without creating a tween. TweenUtil maps Ease values to integer codes 0 to 30 and
 * back. The two ConvertEaseType overloads are mirror tables, so a code changed in one must change
 * in the other, or round trips will return a different ease.
 */
using UnityEngine;
using DG.Tweening;

public class TweenVar
{
	public float startVal = 0;
	public float endVal = 0;
	public float duration = 0.0f;
	public Ease easeType = Ease.Unset;

	public TweenVar (float _startVal, float _endVal, float _duration, Ease _easeType)
	{
		startVal = _startVal;
		endVal = _endVal;
		duration = _duration;
		easeType = _easeType;
	}

	public float Update (float _elapsed)
	{
		// Evaluate gives the eased fraction of _elapsed over duration, and the result interpolates
		// between the endpoints. The 1 and 0 are DOTween's overshoot and period arguments, which
		// only shape Back and Elastic curves. For example, Linear from 0 to 10 over 2 seconds at
		// 0.5 elapsed gives a fraction of 0.25 and returns 2.5.
		return startVal + ((endVal - startVal) * DG.Tweening.Core.Easing.EaseManager.Evaluate (easeType, null, _elapsed, duration, 1f, 0f));
	}
}

public class TweenUtil
{
	public TweenUtil ()
	{
	}

	public static int ConvertEaseType (Ease _t)
	{
		int _ret = 0;
		switch (_t) {
		// Unset and Linear share code 0, so Unset converted back comes out as Linear.
		case Ease.Unset: _ret = 0; break;
		case Ease.Linear: _ret = 0; break;
		case Ease.InSine: _ret = 1; break;
		case Ease.OutSine: _ret = 2; break;
		case Ease.InOutSine: _ret = 3; break;
		case Ease.InQuad: _ret = 4; break;
		case Ease.OutQuad: _ret = 5; break;
		case Ease.InOutQuad: _ret = 6; break;
		case Ease.InCubic: _ret = 7; break;
		case Ease.OutCubic: _ret = 8; break;
		case Ease.InOutCubic: _ret = 9; break;
		case Ease.InQuart: _ret = 10; break;
		case Ease.OutQuart: _ret = 11; break;
		case Ease.InOutQuart: _ret = 12; break;
		case Ease.InQuint: _ret = 13; break;
		case Ease.OutQuint: _ret = 14; break;
		case Ease.InOutQuint: _ret = 15; break;
		case Ease.InExpo: _ret = 16; break;
		case Ease.OutExpo: _ret = 17; break;
		case Ease.InOutExpo: _ret = 18; break;
		case Ease.InCirc: _ret = 19; break;
		case Ease.OutCirc: _ret = 20; break;
		case Ease.InOutCirc: _ret = 21; break;
		case Ease.InElastic: _ret = 22; break;
		case Ease.OutElastic: _ret = 23; break;
		case Ease.InOutElastic: _ret = 24; break;
		case Ease.InBack: _ret = 25; break;
		case Ease.OutBack: _ret = 26; break;
		case Ease.InOutBack: _ret = 27; break;
		case Ease.InBounce: _ret = 28; break;
		case Ease.OutBounce: _ret = 29; break;
		case Ease.InOutBounce: _ret = 30; break;

		// Ease members not listed here, such as Flash or the custom-curve kinds, also become 0.
		default: _ret = 0;  break;
		}

		return _ret;
	}

	public static Ease ConvertEaseType (int _t)
	{
		// Code 0 and any value outside 1 to 30 fall back to Linear.
		Ease _ret = Ease.Linear;
		switch (_t) {
		case 1: _ret = Ease.InSine; break;
		case 2: _ret = Ease.OutSine; break;
		case 3: _ret = Ease.InOutSine; break;
		case 4: _ret = Ease.InQuad; break;
		case 5: _ret = Ease.OutQuad; break;
		case 6: _ret = Ease.InOutQuad; break;
		case 7: _ret = Ease.InCubic; break;
		case 8: _ret = Ease.OutCubic; break;
		case 9: _ret = Ease.InOutCubic; break;
		case 10: _ret = Ease.InQuart; break;
		case 11: _ret = Ease.OutQuart; break;
		case 12: _ret = Ease.InOutQuart; break;
		case 13: _ret = Ease.InQuint; break;
		case 14: _ret = Ease.OutQuint; break;
		case 15: _ret = Ease.InOutQuint; break;
		case 16: _ret = Ease.InExpo; break;
		case 17: _ret = Ease.OutExpo; break;
		case 18: _ret = Ease.InOutExpo; break;
		case 19: _ret = Ease.InCirc; break;
		case 20: _ret = Ease.OutCirc; break;
		case 21: _ret = Ease.InOutCirc; break;
		case 22: _ret = Ease.InElastic; break;
		case 23: _ret = Ease.OutElastic; break;
		case 24: _ret = Ease.InOutElastic; break;
		case 25: _ret = Ease.InBack; break;
		case 26: _ret = Ease.OutBack; break;
		case 27: _ret = Ease.InOutBack; break;
		case 28: _ret = Ease.InBounce; break;
		case 29: _ret = Ease.OutBounce; break;
		case 30: _ret = Ease.InOutBounce; break;
		default: _ret = Ease.Linear;  break;
		}
		return _ret;
	}
}
