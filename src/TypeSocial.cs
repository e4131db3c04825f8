/// <summary>
/// Account kinds and provider codes. Provider values are fixed numbers, and gameCenter is declared
/// after googlePlay yet numbered lower.
/// </summary>
public enum TYPE_SOCIAL
{
	guest = 1,
	game,
	friend,
}

public enum TYPE_SOCIAL_GAME
{
	googlePlay = 7,
	gameCenter = 6,
}

public enum TYPE_SOCIAL_FRIEND
{
	none,
	facebook = 4,
}
