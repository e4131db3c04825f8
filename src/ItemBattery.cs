/// <summary>
/// A battery on the track: it charges the car's energy (a big one twice as much).
/// </summary>
public class ItemBattery : ItemBase
{
	protected override void OnPick(CarActor _car)
	{
		Dispatch(CubieEventType.BATTERY);
		_car.OnSign_EnergyCharge(itemType == TYPE_ITEM.batteryBig ? 4 : 2);
		Remove();
	}
}
