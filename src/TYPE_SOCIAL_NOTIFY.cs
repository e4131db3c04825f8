/// <summary>
/// The key-send notifications under the names the friend lists use (SocialNotificationTypes).
/// </summary>
public static class TYPE_SOCIAL_NOTIFY
{
	public const int batterySuccess = SocialNotificationTypes.BATTERY_SEND_SUCCESS;
	public const int batteryFail = SocialNotificationTypes.BATTERY_SEND_FAILED;
}
