/*
 * Map block data whose ToString writes the reward flag as 1 or 0, for example "1,5,2".
 */
using UnityEngine;

public class ItemStageMapBlock : MonoBehaviour
{
	public bool reward;
	public int stageNum;
	public int pathOrder;
	public int StageID { get { return stageNum; } }
	// whether the stage is open, set by the map's owner (stage holders read it)
	[System.NonSerialized] public bool Usable;

	public override string ToString()
	{
		return string.Format("{0},{1},{2}", reward ? 1 : 0, stageNum, pathOrder);
	}
}
