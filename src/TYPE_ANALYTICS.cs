/// <summary>
/// Analytics back-ends, with facebook = 0 as the default value.
/// </summary>
public enum TYPE_ANALYTICS
{
	facebook = 0,
	fabric = 1,
	unity = 2
}
