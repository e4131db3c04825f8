/// <summary>
/// A collection: a group of car or pet cards (CarCollections/PetCollections: units, cond, name and
/// desc keys), or a collection reward (Collections: gid, the reward, up to five unit type/id pairs).
/// </summary>
public class RowCollection
{
	public int group;
	public int[] units;
	public int cond;
	public string nameKey;
	public string descKey;

	public int gid;
	public int rewardType;
	public int rewardParam;
	public int rewardAmount;
	public int ut1, ut2, ut3, ut4, ut5;
	public int id1, id2, id3, id4, id5;
	public string desc;
}
