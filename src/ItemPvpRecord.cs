/*
 * Race record row: placement, how long ago it was set, map number, lap time, and either a winner
 * badge or a challenge button.
 */
using UnityEngine;

public class ItemPvpRecord : MonoBehaviour
{
	public UILabel		lblRank;
	public UILabel		lblRecorded;
	public UILabel		lblMap;
	public UILabel		lblLapTime;
	public UIWidget		widWinner;
	public UIButton		btnChallenge;
	public UIButton		btnReplay;

	[System.NonSerialized]
	public DRaceRecord	info;

	public void Init(DRaceRecord _info)
	{
		info = _info;

		switch(info.rank)
		{
			case 1:		lblRank.text = Localization.Get("@AD_0322"); break;
			case 2:		lblRank.text = Localization.Get("@AD_0323"); break;
			case 3:		lblRank.text = Localization.Get("@AD_0324"); break;
			case 4:		lblRank.text = Localization.Get("@AD_0325"); break;
			case 5:		lblRank.text = Localization.Get("@AD_0326"); break;
			// Ranks 1 to 5 use localized text; any other rank is formatted directly, so rank 7
			// becomes "7th".
			default:	lblRank.text = string.Format("{0}th", info.rank); break;
		}

		// Elapsed time is the current timestamp minus info.recorded, so both values must be in the
		// same unit.
		lblRecorded.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - info.recorded, false);
		// {1:000} pads the map number to three digits, so map 7 shows as 007.
		lblMap.text = string.Format("{0} - {1:000}", Localization.Get("@AD_0189"), info.map);
		lblLapTime.text = TimeUtil.ConvertLapTime(info.laptime);

		if (info.rank == 1)
		{
			NGUITools.SetActive(widWinner.gameObject, true);
			NGUITools.SetActive(btnChallenge.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(widWinner.gameObject, false);
			NGUITools.SetActive(btnChallenge.gameObject, true);
		}
	}
}
