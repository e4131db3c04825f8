/// <summary>
/// Turn directions as signed steps: right is 1, left is -1, back is 2 and absolute is 0.
/// </summary>
public enum TYPE_TURN
{
	absolute = 0,
	
	right		= 1,
	back		= 2,
	left		=-1,
}
