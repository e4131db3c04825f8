/// <summary>
/// Kinds of pickup item, numbered 0 to 5 from random to giant.
/// </summary>
public enum TYPE_RANDOM_ITEM
{
	random,
	fever,
	shield,
	score2x,
	magnet,
	giant,
}
