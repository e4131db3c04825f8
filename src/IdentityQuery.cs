/// <summary>
/// In-game identity query of the in-house security layer. Started with each game scene; the query
/// itself is a device service, so there is nothing to ask here.
/// </summary>
public class IdentityQuery : SingletonMB2<IdentityQuery>
{
	public void Init()
	{
	}
}
