/// <summary>
/// Game session phases, numbered from 1, so the default value zero matches no named state.
/// </summary>
public enum GAME_STATE
{
    loading = 1,
    beforeStart = 2,
    playing = 3,
    beforeRevive = 4,
}
