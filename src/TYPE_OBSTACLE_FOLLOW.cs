/// <summary>
/// Follow targets; actor = 1 is the only member, so the default zero has no name.
/// </summary>
public enum TYPE_OBSTACLE_FOLLOW
{
    actor = 1,
}
