/// <summary>
/// Ability recharge conditions, from none = 0 through comboFail = 7.
/// </summary>
public enum TYPE_ABILITY_RECHARGE
{
    none = 0,

    count = 1,
    time = 2,
    comboCount = 3,
    comboMax = 4,
    heartRemain = 5,
    heartUse = 6,
    comboFail = 7,
}
