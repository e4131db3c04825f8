/// <summary>
/// Lobby scene kinds; None is -1, and Count takes the value 5, which equals the number of scenes
/// from Home to Common.
/// </summary>
public enum LobbySceneType
{
    None     = -1,
    Home     = 0,
    Stage    = 1,
    Crazy    = 2,
    Race     = 3,
    Common   = 4,
    Count
}
