/// <summary>
/// A coin (itemType coin or coinBig) on the track.
/// </summary>
public class ItemCoin : ItemBase
{
	protected override void OnPick(CarActor _car)
	{
		Dispatch(itemType == TYPE_ITEM.coinBig ? CubieEventType.BIG_COIN : CubieEventType.COIN);
		Remove();
	}
}
