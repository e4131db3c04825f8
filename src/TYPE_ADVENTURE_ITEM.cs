/// <summary>
/// Booster slots of a run; TIME is the last of the three (the booster-lock arrays are TIME + 1 long).
/// </summary>
public enum TYPE_ADVENTURE_ITEM
{
	TIME = 2,
}
