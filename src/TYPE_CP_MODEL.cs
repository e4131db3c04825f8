/// <summary>
/// Model kinds, implicitly numbered from lobby = 0 to ghost = 3.
/// </summary>
public enum TYPE_CP_MODEL
{
    lobby = 0,
    panel,
    actor,
    ghost,
}
