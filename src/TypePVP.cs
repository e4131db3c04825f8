/// <summary>
/// Versus match kinds and replay kinds. Both sets start at 1, so zero names no member of either.
/// </summary>
public enum TYPE_PVP
{
	vs5 = 1,
	challenge,
	revenge,
}

public enum TYPE_PVP_REPLAY
{
	vs5 = 1,
	vs2,
}
