/// <summary>
/// The car met an obstacle: ignored, hit, crashed, pressed or exploded.
/// </summary>
public class EHitObstacleEvent : EventBase
{
	public bool fever;
	public int gfx;
	public SoundType soundType;
}
