/// <summary>
/// Keys of the game server's replies.
/// </summary>
public static class Protocol
{
	public const string RESULT_REWARD = "rewardGame";		// rewards of a played game
}
