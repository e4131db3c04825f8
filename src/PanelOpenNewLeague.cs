/*
 * Announces a newly opened league: after the tween delay it shows the league name from
 * TableRaceLeague and the matching trophy object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelOpenNewLeague : BasePanel
{
	#region Serialize Fields
	[SerializeField] private		UIButton				btnClose				= null;
	[SerializeField] private		UILabel					lblLeagueName			= null;
	[SerializeField] private		List<GameObject>		trophyList				= null;
	#endregion

	#region Public Functions
	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init(int _leagueID)
	{
		StartTweenDelay(() =>
		{
			InitLeagueName(_leagueID);
			InitTrophy(_leagueID);
		});
	}
	#endregion

	#region Overrides
	protected override void InitPanel()
	{
		autoStartTween = false;
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		base.InitPanel();
	}
	#endregion

	private void InitLeagueName(int _leagueID)
	{
		var leagueInfo = Singleton<TableRaceLeague>.instance.GetInfo(_leagueID);
		lblLeagueName.text = leagueInfo.name;
	}

	private void InitTrophy(int _leagueID)
	{
		// Trophy i is shown only when the league id equals i + 1: with three trophies, league 2
		// shows only index 1, and league 0 or 4 shows none.
		for (int i = 0, end = trophyList.Count; i < end; ++i)
		{
			var trophyLevel = i + 1;
			trophyList[i].SetActive(_leagueID == trophyLevel);
		}
	}

	private void OnClick_Close()													{ Close(); }
}
