/// <summary>
/// Gacha draw kinds; None is -1, which keeps it apart from the values 0 and 1.
/// </summary>
public enum GatchaType
{
    None = -1,
    Cubie = 0,
    Pet = 1,
}
