/// <summary>
/// Projectile kinds numbered 1 to 4, so zero names no kind.
/// </summary>
public enum TYPE_ABILITY_FIRE
{
    bullet = 1,
    missile,
    bomb,
    comet,
}
