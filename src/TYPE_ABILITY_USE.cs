/// <summary>
/// When an ability is used: start = 0, the default, then auto or click.
/// </summary>
public enum TYPE_ABILITY_USE
{
    start = 0,
    auto = 1,
    click = 2,
}
