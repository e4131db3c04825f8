/// <summary>
/// A score item (itemType score or scoreBig) on the track.
/// </summary>
public class ItemScore : ItemBase
{
	protected override void OnPick(CarActor _car)
	{
		Dispatch(itemType == TYPE_ITEM.scoreBig ? CubieEventType.BIG_SCORE : CubieEventType.SCORE);
		Remove();
	}
}
