/// <summary>
/// Message ids of the social notification ("@UI_DYN_NOTI_<id>").
/// </summary>
public static class SocialNotificationTypes
{
	public const int BATTERY_SEND_SUCCESS = 1;
	public const int BATTERY_SEND_FAILED = 2;
	public const int INVITE_USER_SUCCESS = 3;
	public const int INVITE_USER_FAILED = 4;
}
