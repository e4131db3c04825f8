/// <summary>
/// Push setting sent to the server: none, all, day only (AM) or night only (PM).
/// </summary>
public enum TYPE_PUSH_STATUS
{
	DENY = 0,
	ALLOW = 1,
	AM = 2,
	PM = 3,
}
