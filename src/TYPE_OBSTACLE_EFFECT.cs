/// <summary>
/// Obstacle effects, from none = 0 to push = 4.
/// </summary>
public enum TYPE_OBSTACLE_EFFECT
{
    none = 0,
    damage = 1,
    speed = 2,
    death = 3,
    push = 4,
}
