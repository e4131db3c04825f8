/// <summary>
/// Tutorial focus kinds. None is -1, and Count after InGame equals the number of real kinds, 1.
/// </summary>
public enum TutorialFocusType
{
    None = -1,
    InGame = 0,
    Count
}
