/// <summary>
/// Obstacle crash reactions, with none = 0 as the default value.
/// </summary>
public enum TYPE_OBSTACLE_CRASH
{
    none = 0,
    flyAway = 1,
    blink = 2,
    animation = 3,
}
