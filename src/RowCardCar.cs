/// <summary>
/// A row of the CarCards table (TableCardCar).
/// </summary>
public class RowCardCar
{
	public int pid;
}
