/*
 * Gates lobby features, boosters and tutorial popups on the player's progress. Unlock checks
 * compare G.ME.finalClearedStageId with TUTO_POS thresholds using >=, while most flow tutorials
 * need an exact stage match. Tutorial popups are created under the "UI Root" object and recorded
 * in UserStorage under "U:S" (stage), "U:F" (flow shown) or "U:R" (flow played) plus a number.
 * Opening a popup clears the four G ready-popup flags; when a popup is skipped or fails, the
 * normal block screen is usually closed instead.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class TG : MonoBehaviour
{
	/// <summary>
	/// Values double as storage-key suffixes and prefab numbers, so renumbering one changes its
	/// stored key and the PanelUITutoFlow prefab it loads.
	/// </summary>
	public enum TUTO_FLOW
	{
		guideStageReadyStart = 1,
		guideGatcha = 2,
		guideGatchaOpen = 3,
		guideMyCubie = 4,
		guideBooster1 = 5,
		guideGatchaPet = 6,
		guideGatchaPetOpen = 7,
		guideMyPet = 8,
		guideBooster2 = 9,
		guideBooster3 = 10,
		guideRaceModeSelect = 11,
		guideRaceReadyStart = 12,
		guideCrazyReadyStart = 13,
		guideRace5Played = 14,
		guideRace2Played = 15,
		guideCrazyPlayed = 16,
		guideStageReadyStart2 = 17,
		guideGatchaResultClose = 18,
		guideAdv4AfterGatcha = 19,
		guideStageReadyStart3 = 20,
		guideCubieCollection = 21,
		guideCupetCollection = 22,
	}

	/// <summary>
	/// Values are stage ids compared with G.ME.finalClearedStageId, and some also with the stage
	/// number in Check_StageTutorial.
	/// </summary>
	public enum TUTO_POS
	{
		openAdventure = 1,
		clearAdv2 = 2,
		openHome = 3,
		openPetTicket = 6,
		openChapter = 10,
		openRace = 15,
		openCrazy = 25,
		openBooster1 = 4,
		openBooster2 = 8,
		openBooster3 = 14,
		openRaceSilver = 20,
		openRaceGold = 30,
        openReviewInduction = 12,
		openBoosterAd = 17,
	}

    #region LOCK & BOOST

    /// <summary>
    /// Adventure is always open; other entries open once the last cleared stage reaches their
    /// threshold, e.g. RaceSilver needs at least 20. Home is also open in the review version;
    /// unlisted values return false.
    /// </summary>
    public static bool NavUnlock(LOCK_NAV nav)
	{
		if (nav == LOCK_NAV.Adventure)
			return true;

		if (nav == LOCK_NAV.Home)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openHome || (UDWManager.isReviewVersion);

		if (nav == LOCK_NAV.Race)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openRace;

		if (nav == LOCK_NAV.Crazy)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openCrazy;

		if (nav == LOCK_NAV.RaceBronze)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openRace;

		if (nav == LOCK_NAV.RaceSilver)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openRaceSilver;

		if (nav == LOCK_NAV.RaceGold)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openRaceGold;

		return false;
	}

	/// <summary>
	/// Booster1, 2 and 3 open at cleared stages 4, 8 and 14; any other type returns false.
	/// </summary>
	public static bool BoostUnlock(TYPE_BOOST boo)
	{
		if (boo == TYPE_BOOST.Booster1)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openBooster1;

		if (boo == TYPE_BOOST.Booster2)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openBooster2;

		if (boo == TYPE_BOOST.Booster3)
			return G.ME.finalClearedStageId >= (int)TUTO_POS.openBooster3;

		return false;
	}

	#endregion

	#region TUTORIAL

	/// <summary>
	/// Needs stage openHome cleared and more than one car; with exactly one car it returns false.
	/// </summary>
	public static bool Check_HomeTutoOpen()
	{
		if (G.ME.finalClearedStageId >= (int)TUTO_POS.openHome && G.ME.carCount > 1)
			return true;
		return false;
	}

	public static bool Check_RaceTutoOpen()
	{
		if (G.ME.finalClearedStageId >= (int)TUTO_POS.openRace && G.ME.carCount > 1)
			return true;
		return false;
	}

	public static void Check_FlowTutorial(TUTO_FLOW tutno)
	{
		int finalClearedStageId = G.ME.finalClearedStageId;
		// Lobby stage id minus one; e.g. guideBooster1 needs a lobby stage id of 5 and a last
		// cleared stage of 4.
		int lobbyStageId = G.LOBBY_ADV.stage.id - 1;
		// Equality, not >=: these guides are offered only while the last cleared stage is exactly
		// the named one. A tutno whose test fails makes no call at all, so the block screen is not
		// closed here.
		if (tutno == TUTO_FLOW.guideStageReadyStart && finalClearedStageId == (int)TUTO_POS.openAdventure)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideStageReadyStart2 && finalClearedStageId == (int)TUTO_POS.clearAdv2)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideGatchaResultClose && finalClearedStageId == (int)TUTO_POS.openHome)
		{
			// Three guides share the openHome stage; the caller's tutno decides which prefab
			// opens.
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideAdv4AfterGatcha && finalClearedStageId == (int)TUTO_POS.openHome)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideStageReadyStart3 && finalClearedStageId == (int)TUTO_POS.openHome)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideGatcha)
		{
			// Opens with a car gatcha ticket either while exactly one car is owned, at any stage,
			// or at stage openHome with any car count.
			if (G.ME.carCount == 1 && G.ME.GetItemCount(TYPE_REWARD.carGatchaTicket) > 0)
			{
				CheckOpenFlowTutorial(tutno);
			}
			else if (G.ME.GetItemCount(TYPE_REWARD.carGatchaTicket) > 0 && finalClearedStageId == (int)TUTO_POS.openHome)
			{
				CheckOpenFlowTutorial(tutno);
			}
		}
		else if (tutno == TUTO_FLOW.guideGatchaOpen && G.ME.carCount == 2)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideMyCubie && G.ME.carCount == 2)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideBooster1 && lobbyStageId == (int)TUTO_POS.openBooster1 && finalClearedStageId == (int)TUTO_POS.openBooster1)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideGatchaPet && finalClearedStageId == (int)TUTO_POS.openPetTicket)
		{
			// The outer test already fixes the stage at openPetTicket, so the tutorial opens
			// whenever a pet gatcha ticket is held.
			if (G.ME.petCount == 1 && G.ME.GetItemCount(TYPE_REWARD.petGatchaTicket) > 0)
			{
				CheckOpenFlowTutorial(tutno);
			}
			else if (G.ME.GetItemCount(TYPE_REWARD.petGatchaTicket) > 0 && finalClearedStageId == (int)TUTO_POS.openPetTicket)
			{
				CheckOpenFlowTutorial(tutno);
			}
		}
		else if (tutno == TUTO_FLOW.guideGatchaPetOpen && G.ME.petCount == 2)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideMyPet && G.ME.petCount == 2)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideBooster2 && lobbyStageId == (int)TUTO_POS.openBooster2 && finalClearedStageId == (int)TUTO_POS.openBooster2)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideBooster3 && lobbyStageId == (int)TUTO_POS.openBooster3 && finalClearedStageId == (int)TUTO_POS.openBooster3)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideRaceModeSelect && finalClearedStageId == (int)TUTO_POS.openRace)
		{
			CheckOpenFlowTutorial(tutno);
		}
		else if (tutno == TUTO_FLOW.guideRaceReadyStart && finalClearedStageId == (int)TUTO_POS.openRace)
		{
			if (G.BATTERY.GetCount(TYPE_BATTERY.race) > 0)
			{
				CheckOpenFlowTutorial(tutno);
			}
		}
		else if (tutno == TUTO_FLOW.guideCrazyReadyStart && finalClearedStageId == (int)TUTO_POS.openCrazy)
		{
			if (G.BATTERY.GetCount(TYPE_BATTERY.crazy) > 0)
			{
				CheckOpenFlowTutorial(tutno);
			}
		}
		else if (tutno == TUTO_FLOW.guideCubieCollection)
		{
			// Checks the "U:R" played key of guideMyCubie, so this opens only until that guide is
			// marked played.
			if (!CheckHasKeyFlowTutorial(TUTO_FLOW.guideMyCubie))
			{
				CheckOpenFlowTutorial(tutno);
			}
		}
		else if (tutno == TUTO_FLOW.guideCupetCollection)
		{
			if (!CheckHasKeyFlowTutorial(TUTO_FLOW.guideMyPet))
			{
				CheckOpenFlowTutorial(tutno);
			}
		}
	}

	public static bool Check_StageTutorial(int stageno)
	{
		return Check_StageTutorial(stageno, null);
	}

	public static bool Check_StageTutorial(int stageno, Action _onEnd)
	{
		bool isOpen = false;

		int idx = 0;

		// Maps a stage to a tutorial index, e.g. stage 15 gives idx 3 and prefab
		// PanelUITutoStage_0003; unlisted stages keep idx 0.
		if (stageno == (int)TUTO_POS.openAdventure)
		{
			idx = 1;
		}
		else if (stageno == (int)TUTO_POS.openHome)
		{
			idx = 2;
		}
		else if (stageno == (int)TUTO_POS.openRace)
		{
			idx = 3;
		}
		else if (stageno == (int)TUTO_POS.openCrazy)
		{
			idx = 4;
		}
		else if (stageno == (int)TUTO_POS.openPetTicket)
		{
			idx = 5;
		}
		else if (stageno == (int)TUTO_POS.openChapter)
		{
			idx = 6;
		}
		else if (stageno == 2)
		{
			idx = 7;
		}

		if (idx > 0)
		{
			var contents = GameObject.Find("UI Root");

			if (!UserStorage.HasKey_Tutorial(string.Format("U:S{0}", idx)))
			{
				// Set before the panel is created, so true means only that the "U:S" key was
				// absent.
				isOpen = true;

				var panel = PopupControl.CreatePopup(TYPE_POPUP.lobbyTutorial, string.Format("Scene/Panels/Tutorial/PanelUITutoStage_{0:0000}", idx), false, contents) as PanelGameTutorial;
				if (panel != null)
				{
					G.openStageReadyPopup = false;
					G.openCrazyReadyPopup = false;
					G.openReadyPopupRace2 = false;
					G.openReadyPopupRace5 = false;

					// With a panel, _onEnd is handed to it rather than called here; every other
					// path calls it at once through CallEnd.
					if (_onEnd != null)
						panel.SetEndCallback(_onEnd);

					// The key is written only after a successful create, so the tutorial shows
					// once and a failed create is retried later.
					UserStorage.SetKey_Tutorial(string.Format("U:S{0}", idx));

					AnalyticService.TrackUIStageTutorial(stageno); ;
				}
				else
				{
					ProcPopup_Tutorial_End();
					CallEnd(_onEnd);
				}
			}
			else
			{
				isOpen = false;
				ProcPopup_Tutorial_End();
				CallEnd(_onEnd);
			}
		}
		else
		{
			// An unmapped stage calls _onEnd but does not close the block screen.
			isOpen = false;
			CallEnd(_onEnd);
		}

		return isOpen;
	}

	/// <summary>
	/// True only for the listed G.stageId values; e.g. stage 9 or 12 returns false.
	/// </summary>
	public static bool IsInGameTutorial()
	{
		bool isInTuto = false;

		switch (G.stageId)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 10:
			case 11:
			case 13:
			case 15:
			case 17:
				isInTuto = true;
				break;
			default:
				break;
		}

		return isInTuto;
	}

	static void CheckOpenFlowTutorial(TUTO_FLOW tutno)
	{
		var contents = GameObject.Find("UI Root");

		int tutnoInt = (int)tutno;

		// The "U:F" key is written only after the popup exists, so a failed create is retried;
		// e.g. guideBooster2 (9) loads PanelUITutoFlow_0009.
		if (!UserStorage.HasKey_Tutorial(string.Format("U:F{0}", tutnoInt)))
		{
			var panel = PopupControl.CreatePopup(TYPE_POPUP.lobbyTutorial, string.Format("Scene/Panels/Tutorial/PanelUITutoFlow_{0:0000}", tutnoInt), false, contents);
			if (panel != null)
			{
				G.openStageReadyPopup = false;
				G.openCrazyReadyPopup = false;
				G.openReadyPopupRace2 = false;
				G.openReadyPopupRace5 = false;
				UserStorage.SetKey_Tutorial(string.Format("U:F{0}", tutnoInt));

				AnalyticService.TrackUIFlowTutorial(tutnoInt);
			}
			else
				ProcPopup_Tutorial_End();
		}
		else
		{
			ProcPopup_Tutorial_End();
		}
	}

	static bool CheckHasKeyFlowTutorial(TUTO_FLOW tutno)
	{
		int tutnoInt = (int)tutno;
		// Reads the "U:R" key that SetTutoPlayed and Check_PlayedFlowTutorial write, not the "U:F"
		// key set when a flow tutorial opens.
		bool hasKeyFlow = UserStorage.HasKey_Tutorial(string.Format("U:R{0}", tutnoInt));
		return hasKeyFlow;
	}

	public static void SetTutoPlayed(TUTO_FLOW tutno)
	{
		int tutnoInt = (int)tutno;
		UserStorage.SetKey_Tutorial(string.Format("U:R{0}", tutnoInt));
	}

	/// <summary>
	/// Loads the same prefab as CheckOpenFlowTutorial but records it under "U:R" and sends no
	/// analytics, so a guide already shown via "U:F" can still open here once.
	/// </summary>
	public static void Check_PlayedFlowTutorial(TUTO_FLOW tutno)
	{
		var contents = GameObject.Find("UI Root");

		int tutnoInt = (int)tutno;

		if (!UserStorage.HasKey_Tutorial(string.Format("U:R{0}", tutnoInt)))
		{
			var panel = PopupControl.CreatePopup(TYPE_POPUP.lobbyTutorial, string.Format("Scene/Panels/Tutorial/PanelUITutoFlow_{0:0000}", tutnoInt), false, contents);
			if (panel != null)
			{
				G.openStageReadyPopup = false;
				G.openCrazyReadyPopup = false;
				G.openReadyPopupRace2 = false;
				G.openReadyPopupRace5 = false;
				UserStorage.SetKey_Tutorial(string.Format("U:R{0}", tutnoInt));
			}
			else
				ProcPopup_Tutorial_End();
		}
		else
		{
			ProcPopup_Tutorial_End();
		}
	}

	static void ProcPopup_Tutorial_End()
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}

	static void CallEnd(Action _onEnd)
	{
		if (_onEnd != null)
		{
			_onEnd();
		}
	}

	#endregion
}
