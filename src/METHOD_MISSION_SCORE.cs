/// <summary>
/// Ways a mission score can change, with none = 0 as the default value.
/// </summary>
public enum METHOD_MISSION_SCORE
{
    none = 0,
    incr = 1,
    reset = 2,
    resetGT = 3,
    clear = 4,
}
