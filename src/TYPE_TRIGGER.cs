/// <summary>
/// Trigger modes once and stay, starting at 1 so zero names neither.
/// </summary>
public enum TYPE_TRIGGER
{
	once = 1,
	stay,
}
