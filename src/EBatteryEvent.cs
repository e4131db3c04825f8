/// <summary>
/// Energy events: charge and damage by an amount, one remaining.
/// </summary>
public class EBatteryEvent : EventBase
{
	public int amount;
}
