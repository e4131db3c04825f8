/// <summary>
/// Direction check modes, none = 0, dir4 or axis.
/// </summary>
public enum TYPE_CHECK_DIRECTION
{
    none = 0,
    dir4 = 1,
    axis = 2,
}
