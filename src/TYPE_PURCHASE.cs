/// <summary>
/// Outcome of a purchase attempt, with none as the zero default before any result.
/// </summary>
public enum TYPE_PURCHASE
{
	none,
	cancel,
	fail,
	success,
}
