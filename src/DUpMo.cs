/// <summary>
/// The Mounchi promotion of the race lobby (G.UP_MO): the car whose top rankers play the Mounchi
/// animation set. No reply fills it yet; an empty card (mid 0) matches no car.
/// </summary>
public class DUpMo
{
	public DCar mounchiCarForCp = new DCar(0, false);
}
