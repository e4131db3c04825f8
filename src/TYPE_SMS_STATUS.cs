/// <summary>
/// Message settings, combined as bit flags.
/// </summary>
public enum TYPE_SMS_STATUS
{
	PUBLIC = 1,
	GAME = 2,
}
