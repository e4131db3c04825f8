/// <summary>
/// Item drop shadows by height above the floor (prefab ids of PrefabUtil.GetItemShadow).
/// </summary>
public enum TYPE_ITEM_SHADOW
{
	shadow501 = 501,
	shadow502 = 502,
	shadow503 = 503,
	shadow504 = 504,
}
