/// <summary>
/// Values sent with every API call (DRequestParam adds them to each form): device and platform
/// accounts, locale, and the session token the server gave.
/// </summary>
public static class DRequestDefaultParam
{
	public static string AD_ID = string.Empty;
	public static string OS = string.Empty;
	public static string MARKET = string.Empty;
	public static string COUNTRY = string.Empty;
	public static string LANGUAGE = string.Empty;
	public static string CURRENCY = string.Empty;
	public static string TZ_OFFSET = string.Empty;
	public static string TZ_ID = string.Empty;

	// The main account (friend over game over device) and each platform's account.
	public static string PF_TYPE = string.Empty;
	public static string PF_ID = string.Empty;
	public static string PF_DEVICE_TYPE = string.Empty;
	public static string PF_DEVICE_ID = string.Empty;
	public static string PF_GAME_TYPE = string.Empty;
	public static string PF_GAME_ID = string.Empty;
	public static string PF_FRIEND_TYPE = string.Empty;
	public static string PF_FRIEND_ID = string.Empty;

	// From the server's replies ("_cui", "tk").
	public static string USER_TYPE = string.Empty;
	public static string DEVICE = string.Empty;
	public static string TOKEN = string.Empty;
	public static int NONCE;

	/// <summary>
	/// Every signed-in platform as "type:id", comma-separated (device, game, friend).
	/// </summary>
	public static string PLATFORMS
	{
		get
		{
			string list = string.Empty;
			string[,] platforms = { { PF_DEVICE_TYPE, PF_DEVICE_ID }, { PF_GAME_TYPE, PF_GAME_ID }, { PF_FRIEND_TYPE, PF_FRIEND_ID } };
			for (int i = 0; i < 3; i++)
			{
				if (string.IsNullOrEmpty(platforms[i, 0])) continue;
				list += (list.Length > 0 ? "," : string.Empty) + platforms[i, 0] + ":" + platforms[i, 1];
			}
			return list;
		}
	}
}
