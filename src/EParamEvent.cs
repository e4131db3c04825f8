/// <summary>
/// A car parameter (giant, fever, shield, score2x, magnet...) started or ended.
/// </summary>
public class EParamEvent : EventBase
{
	public string paramName;
}
