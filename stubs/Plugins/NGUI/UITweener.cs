// Stands in for NGUI's UITweener and the TweenPosition, TweenScale and TweenAlpha tweens.
// An enabled tweener plays in its Update; at the end of a Once tween it disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core.Easing;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	// The tweener whose onFinished is running.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>
	/// EaseIn and EaseOut give NGUI's sine curves, but EaseInOut here is DOTween's sine in-out
	/// rather than NGUI's val − sin(2π·val)/2π, so the middle of the tween follows a different
	/// curve.
	/// </summary>
	private static readonly Ease[] eases = { Ease.Linear, Ease.InSine, Ease.OutSine, Ease.InOutSine, Ease.InBounce, Ease.OutBounce };

	private float mFactor;
	private float mDir = 1f;
	private bool mStarted;
	private float mWait;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Start() { Advance(0f); }

	protected virtual void Update() { Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }

	protected virtual void OnDisable() { mStarted = false; }

	private void Advance(float _dt)
	{
		// The first step starts the delay.
		if (!mStarted) { mStarted = true; mWait = delay; _dt = 0f; }
		if (mWait > 0f)
		{
			mWait -= _dt;
			if (mWait > 0f) return;
			_dt = -mWait;
			mWait = 0f;
		}
		mFactor += mDir * (duration > 0f ? _dt / duration : 1f);

		if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -mDir; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDir = -mDir; }
		}

		if (style == Style.Once && (duration <= 0f || mFactor >= 1f && mDir > 0f || mFactor <= 0f && mDir < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = prev; }
		}
		else Sample(mFactor, false);
	}

	public void Sample(float _factor, bool _isFinished)
	{
		OnUpdate(EaseManager.Evaluate(eases[(int)method], null, Mathf.Clamp01(_factor), 1f, 1.70158f, 0f), _isFinished);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool _forward)
	{
		mDir = _forward ? 1f : -1f;
		enabled = true;
		Advance(0f);
	}

	// Back to the start of the current direction; the delay runs again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDir < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback _del) { EventDelegate.Set(onFinished, _del); }

	protected abstract void OnUpdate(float _factor, bool _isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		Vector3 v = from + (to - from) * _factor;
		if (worldSpace) transform.position = v;
		else transform.localPosition = v;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		transform.localScale = from + (to - from) * _factor;
	}
}

// Tweens the alpha of the UIRect (widget or panel) on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, _factor);
	}
}
