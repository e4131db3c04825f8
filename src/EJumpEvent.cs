/// <summary>
/// The car jumped; isMulti for a jump in the air.
/// </summary>
public class EJumpEvent : EventBase
{
	public bool isMulti;
}
