/// <summary>
/// A row of the PetCards table (TableCardPet).
/// </summary>
public class RowCardPet
{
	public int pid;
}
