/// <summary>
/// Fever (skill) start and end.
/// </summary>
public class EFeverEvent : EventBase
{
	public float duration;
}
