/// <summary>
/// Obstacle movement kinds numbered 1 to 6, so zero names no kind.
/// </summary>
public enum TYPE_OBSTACLE_MOVING
{
    sign = 1,
    path = 2,
    target = 3,
    curved = 4,
    straight = 5,
    follow = 6,
}
