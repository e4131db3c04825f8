/// <summary>
/// Weather effects, none at 0 followed by six kinds.
/// </summary>
public enum TYPE_WEATHER
{
	none,
	night,
	sunset,
	rain,
	snow,
	sand,
	fog,
}
