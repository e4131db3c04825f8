/// <summary>
/// State of an unlocked crazy chapter: its route still to play, or completed.
/// </summary>
public enum CrazyChapterState
{
	Play,
	Clear,
}
