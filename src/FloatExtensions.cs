/// <summary>
/// Lets any float call MathUtil.IsSame on another float as an extension method.
/// </summary>
public static class FloatExtensions
{
	public static bool IsSame(this float _a, float _b)
	{
		return MathUtil.IsSame(_a, _b);
	}
}
