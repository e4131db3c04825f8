/// <summary>
/// Obstacle facings numbered 1 to 4, so zero has no name.
/// </summary>
public enum TYPE_OBSTACLE_FACING
{
    forward = 1,
    backward = 2,
    sideways = 3,
    upward = 4,
}
