/// <summary>
/// What the player shows to others (Setting.publicStatus).
/// </summary>
public enum TYPE_PUBLIC
{
	PROFILE = 1,
}
