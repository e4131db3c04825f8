/// <summary>
/// Score of a finished run: the game score plus the lap bonus and the remaining-heart bonus.
/// </summary>
public class FinalGameScore
{
	public int gameScore;
	public int bonusScore;
	public int heartScore;

	public int score
	{
		get { return gameScore + bonusScore + heartScore; }
	}
}
