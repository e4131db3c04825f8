using System;

/// <summary>
/// An int kept masked in memory, so a memory scanner can't find or change it.
/// </summary>
public class SafeInt
{
	private static readonly Random random = new Random();

	private int key;
	private int masked;

	public void Reset(int _value)
	{
		key = random.Next();
		masked = _value ^ key;
	}

	public int Get()
	{
		return masked ^ key;
	}
}
