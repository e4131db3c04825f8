/// <summary>
/// A power-up on the track (fever, shield, score2x, magnet, giant): the car uses it at once.
/// </summary>
public class FieldItemBase : ItemBase
{
	protected virtual TYPE_ITEM GetItemType()
	{
		return itemType;
	}

	protected override void OnPick(CarActor _car)
	{
		TYPE_ITEM type = GetItemType();
		G.ED.DispatchEvent(new EHitItemEvent { type = CubieEventType.FIELD_ITEM, itemType = type, pos = transform.position });
		_car.ctlLogger.AddFieldItem(transform.position, type);
		_car.OnHit_FieldItem((int)type, type);
		Remove();
	}
}
