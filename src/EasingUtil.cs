/// <summary>
/// Easing curves: t time, b start, c change, d duration.
/// </summary>
public static class EasingUtil
{
	public static float QuadIn(float _t, float _b, float _c, float _d)
	{
		_t /= _d;
		return _c * _t * _t + _b;
	}
}
