/// <summary>
/// Obstacle graphics effects: none = 0, commonHit or commonDeath.
/// </summary>
public enum TYPE_OBSTACLE_GFX
{
    none = 0,
    commonHit = 1,
    commonDeath = 2,
}
