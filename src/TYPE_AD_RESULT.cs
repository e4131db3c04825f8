/// <summary>
/// Ad outcome, where error = 0 is also the default value.
/// </summary>
public enum TYPE_AD_RESULT
{
	error = 0,
	cancel = 1,
	success = 2,
}
