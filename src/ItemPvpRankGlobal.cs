/*
 * Global race ranking row that shows only the player's rank number and name from DUserPvp.
 */
using UnityEngine;

public class ItemPvpRankGlobal : MonoBehaviour
{
	public UILabel	lblRank;
	public UILabel	lblName;
	public UIButton	btnShow;

	[System.NonSerialized]
	public DUserPvp	info;

	public void Init(DUserPvp _info)
	{
		info = _info;
		lblRank.text = info.racRank.ToString();
		lblName.text = info.name;
	}
}
