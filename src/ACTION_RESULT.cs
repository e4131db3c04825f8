/// <summary>
/// How well a touch at a sign was timed; the value is the turn result 1..3 (bad, normal, great).
/// </summary>
public enum ACTION_RESULT
{
	bad = 1,
	normal = 2,
	great = 3,
}
