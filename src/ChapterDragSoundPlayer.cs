/// <summary>
/// Hit-sound player whose sound trigger dispatches a chapter-focus change event.
/// </summary>
public class ChapterDragSoundPlayer : UIHitSoundPlayer
{
	protected override void DispatchSoundEvent()
	{
		G.DispatchEvent( EventCreator.ChangeChapterFocus() );
	}
}
