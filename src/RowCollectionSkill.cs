/// <summary>
/// A collection skill per group and level (CarCollectionSkills/PetCollectionSkills): two icons
/// with their description keys and whether each is shown.
/// </summary>
public class RowCollectionSkill
{
	public int group;
	public int level;
	public string icon1;
	public string desc1Key;
	public bool show1;
	public string icon2;
	public string desc2Key;
	public bool show2;
}
