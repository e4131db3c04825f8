/// <summary>
/// Tutorial pointer modes, arrow = 1 and guide = 2, so zero names no mode.
/// </summary>
public enum STATE_TUTORIAL_ARROW
{
    arrow = 1,
    guide,
}
