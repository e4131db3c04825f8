/// <summary>
/// A step of the in-game tutorial.
/// </summary>
public class ETutorialEvent : EventBase
{
	public TYPE_GAME_TUTORIAL_ACTION actionType;
}
