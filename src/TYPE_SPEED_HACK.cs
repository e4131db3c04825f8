/// <summary>
/// The two kinds, tick as 1 and time as 2, so zero names neither.
/// </summary>
public enum TYPE_SPEED_HACK
{
	tick = 1,
	time,
}
