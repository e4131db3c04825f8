/// <summary>
/// Front wheel sides of the car, indexes of its side positions.
/// </summary>
public enum WHEELS
{
	FL = 0,
	FR = 1,
}
