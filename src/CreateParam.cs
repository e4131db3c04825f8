// Which of the player's equipment changed (car or pet), carried by the CHANGED_CPE event (EUIEvent.cpeType).
public class CreateParam
{
	public enum TYPE_CPE
	{
		CAR,
		PET,
	}
}
