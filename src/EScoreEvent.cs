/// <summary>
/// Bonus score added on the clear show.
/// </summary>
public class EScoreEvent : EventBase
{
	public float total;
	public bool first;
	public bool final;
}
