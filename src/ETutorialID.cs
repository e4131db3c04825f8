/// <summary>
/// Stages with an in-game tutorial; the value is the stage id.
/// </summary>
public enum ETutorialID
{
	ID_0001 = 1,
	ID_0002 = 2,
	ID_0003 = 3,
	ID_0004 = 4,
	ID_0005 = 5,
	ID_0006 = 6,
	ID_0007 = 7,
	ID_0008 = 8,
	ID_0010 = 10,
	ID_0011 = 11,
	ID_0013 = 13,
}
