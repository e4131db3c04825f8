using UnityEngine;

/// <summary>
/// Base of the track signs ("sign" tag). The car tells a sign when it enters and leaves the sign's
/// block; a touch sign is also touched while the car is in its touch range, and judged by the
/// distance between car and sign (great, normal, bad) along the way the car drives.
/// </summary>
public abstract class SignBase : MonoBehaviour
{
	// Touch range: distGreat/distGood are the widths of the great and good zones when useTouchRange is set.
	public bool useTouchRange;
	public float distGood = 1.4f;
	public float distGreat = 0.6f;
	// Half sizes of the touch guide square drawn by SignTouchGuide.
	public float guideRadiusGood = 0.4f;
	public float guideRadiusGreat = 0.25f;
	public float guideRadiusMax = 0.8f;

	public Transform compTransform
	{
		get { return transform; }
	}

	public Vector3 pos
	{
		get { return transform.position; }
	}

	// Only touch signs need a guide, and only for a car coming along a road axis.
	public virtual bool NeedTouchGuide(int _dirIdx)
	{
		return isTouchSign;
	}

	// Forgets the touches of this run (after a revive).
	public virtual void ClearActionState()
	{
	}

	public virtual bool isTouchSign
	{
		get { return false; }
	}

	public virtual void OnCarEnter(CarControl _car)
	{
	}

	public virtual void OnCarExit(CarControl _car)
	{
	}

	public virtual void OnTouch(CarActionRecevier _car)
	{
	}

	#region Touch range
	public float GetGreatRange(CarControl _car)
	{
		return useTouchRange ? distGreat * 0.5f : 0.5f + _car.bodyBounds.halfLength * 0.5f;
	}

	public float GetGoodRange(CarControl _car)
	{
		return useTouchRange ? distGood * 0.5f : GetGreatRange(_car) + 0.3f;
	}

	// Distance of the sign ahead of the car along its way (negative once passed); NaN off the lane.
	public float GetDistanceAhead(CarControl _car)
	{
		Vector3 d = pos - _car.pos;
		Vector3 dir = Constants.DIRECTIONS[_car.ctlParam.move.dirIdx];
		float side = _car.ctlParam.move.useX ? d.z : d.x;
		if (Mathf.Abs(side) > 0.5f || Mathf.Abs(d.y) > 1.2f)
			return float.NaN;
		return d.x * dir.x + d.z * dir.z;
	}

	public bool IsInTouchRange(CarControl _car)
	{
		float ahead = GetDistanceAhead(_car);
		return !float.IsNaN(ahead) && ahead < GetGoodRange(_car) + 0.5f && ahead > -GetGreatRange(_car);
	}

	public ACTION_RESULT Judge(CarControl _car)
	{
		float dist = Mathf.Abs(GetDistanceAhead(_car));
		if (dist <= GetGreatRange(_car)) return ACTION_RESULT.great;
		if (dist <= GetGoodRange(_car)) return ACTION_RESULT.normal;
		return ACTION_RESULT.bad;
	}
	#endregion
}
