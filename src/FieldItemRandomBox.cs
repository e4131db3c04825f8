/// <summary>
/// A random box: gives the power-up of its randomType, or a random one.
/// </summary>
public class FieldItemRandomBox : FieldItemBase
{
	public TYPE_RANDOM_ITEM randomType;

	protected override TYPE_ITEM GetItemType()
	{
		return SingletonMB2<RandomBoxItemRepository>.instance.Pick(randomType);
	}
}
