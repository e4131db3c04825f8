/*
 * Keeps an ordered stack of open popups and gives each one a band of NGUI panel depths and a z
 * offset, so that later popups draw in front of earlier ones. AddPopup wraps a panel in a
 * PopupInfo placed one band above the current top. It also assigns the panel's destroy, opening
 * and closing callbacks back into this class. Popups of the types listed in IsWholePopup hide
 * every entry beneath them when added and re-show those entries when they are destroyed. Whenever
 * an entry is removed, all remaining entries are renumbered from the bottom.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDepthControl
{
	/// <summary>
	/// Each stacked popup owns a depth band this wide, and SetDepth numbers that popup's UIPanels
	/// consecutively from the start of its band.
	/// </summary>
	private readonly int DEPTH_UNIT = 100;
	/// <summary>
	/// Each level sits this far along z from the one below it, so the first popup is at 0, the
	/// second at -1500 and the third at -3000.
	/// </summary>
	private readonly float Z_UNIT = -1500f;

	public class PopupInfo
	{
		public TYPE_POPUP type;
		public BasePanel panel;
		public int id;
		public int baseDepth;
		public float z;
		public List<UIPanel> uiPanelList;

		/// <summary>
		/// This counter is shared by all PopupInfo instances, and IsSame compares these ids rather
		/// than references. Ids stay unique only until Clear resets the counter to 0.
		/// </summary>
		public static int baseID = 0;

		public PopupInfo(BasePanel _panel, int _baseDepth, float _z)
		{
			id = baseID++;
			type = _panel.popupType;
			panel = _panel;
			SetDepth(_baseDepth);
			SetZ(_z);
		}

		public void Hide()
		{
			panel.Hide();
		}

		public void Show()
		{
			panel.Show();
		}

		public bool IsSame(PopupInfo _other)
		{
			return id == _other.id;
		}

		public void SetDepth(int _baseDepth)
		{
			baseDepth = _baseDepth;

			// Passing true includes inactive children, so hidden sub-panels are renumbered too.
			// Sorting by current depth keeps their relative order: panels at depths 5, 2 and 9
			// under base 200 become 201, 200 and 202. A popup stays inside its band only while it
			// has at most 100 UIPanels.
			List<UIPanel> uiPanelList = new List<UIPanel>(panel.transform.GetComponentsInChildren<UIPanel>(true));
			uiPanelList.Sort((UIPanel _a, UIPanel _b) => { return _a.depth - _b.depth; });

			for (int i = 0; i < uiPanelList.Count; ++i)
			{
				uiPanelList[i].depth = baseDepth + i;
			}
		}

		public void SetZ(float _z)
		{
			z = _z;
			// Only z changes here; x and y keep the panel's current local position.
			panel.transform.localPosition = new Vector3(
				panel.transform.localPosition.x,
				panel.transform.localPosition.y,
				_z
			);
		}
	}
	// class PopupInfo

	List<PopupInfo> popupInfoList = new List<PopupInfo>();

	public PopupDepthControl() { }

	public void Clear()
	{
		popupInfoList.Clear();
		PopupInfo.baseID = 0;
	}

	public bool Empty()
	{
		return 0 == popupInfoList.Count;
	}

	public void AddPopup(BasePanel _popup)
	{
		// Every existing entry is hidden before this popup is appended, so it is shown alone.
		// OnDestroyWholePopup re-shows those entries later.
		if (IsWholePopup(_popup.popupType))
		{
			for (int i = 0; i < popupInfoList.Count; ++i)
			{
				popupInfoList[i].Hide();
			}

			// The callbacks are assigned rather than added, so any handlers already on the panel
			// are replaced.
			_popup.onDestroy = OnDestroyWholePopup;
			_popup.onEndOpening = OnEndOpeningWholePopup;
			_popup.onStartClosing = OnStartClosingWholePopup;
		}
		else
		{
			// Adding a popup of any other type hides nothing, so its destruction only needs to
			// remove it and restack the rest.
			_popup.onDestroy = OnDestroyPartPopup;
		}

		// Depth and z are read from the current top entry before this one is appended, which puts
		// the new entry one band above it.
		PopupInfo popupInfo = new PopupInfo(_popup, GetBaseDepth(), GetZ());
		_popup.popupInfo = popupInfo;
		popupInfoList.Add(popupInfo);
	}

	public BasePanel FindPopup(TYPE_POPUP _type)
	{
		// The search runs bottom-up, so when several entries share a type the lowest one is
		// returned. It returns null when no entry matches.
		int index = popupInfoList.FindIndex(e => e.type == _type);
		if (index == -1)
		{
			return null;
		}

		return popupInfoList[index].panel;
	}

	public BasePanel GetTopPopup()
	{
		if (popupInfoList.Count == 0)
		{
			return null;
		}

		return popupInfoList[popupInfoList.Count - 1].panel;
	}

	private int GetBaseDepth()
	{
		// An empty stack starts at 100; otherwise the band is the top entry's base plus 100, so a
		// top entry at 300 gives 400.
		int baseDepth = DEPTH_UNIT;

		if (0 < popupInfoList.Count)
		{
			int lastDepth = popupInfoList[popupInfoList.Count - 1].baseDepth;
			baseDepth = lastDepth + DEPTH_UNIT;
		}

		return baseDepth;
	}

	private float GetZ()
	{
		float z = 0f;

		if (0 < popupInfoList.Count)
		{
			// For example, a top entry at -1500 gives -3000, while an empty stack gives 0.
			z = popupInfoList[popupInfoList.Count - 1].z + Z_UNIT;
		}

		return z;
	}

	private int GetPopupInfoIndex(PopupInfo _wholePopupInfo)
	{
		return popupInfoList.FindIndex(e => e.IsSame(_wholePopupInfo));
	}

	private bool IsWholePopup(TYPE_POPUP _popupType)
	{
		bool result = false;

		switch (_popupType)
		{
			case TYPE_POPUP.gatcha:
			case TYPE_POPUP.carCardpackResult:
			case TYPE_POPUP.petCardpackResult:
			case TYPE_POPUP.invenCubie:
			case TYPE_POPUP.invenPet:
			case TYPE_POPUP.coinShop:
			case TYPE_POPUP.cubeShop:
			case TYPE_POPUP.eventShop:
			case TYPE_POPUP.stageWorld:
			case TYPE_POPUP.crazyWorld:
			case TYPE_POPUP.gameReadyStage:
			case TYPE_POPUP.gameReadyCrazy:
			case TYPE_POPUP.gameReadyRace5:
			case TYPE_POPUP.gameReadyRace5B:
			case TYPE_POPUP.gameReadyRace2:
			case TYPE_POPUP.gameReadyRace2B:
			case TYPE_POPUP.gameRaceRank:
			case TYPE_POPUP.newLeagueOpen:
			case TYPE_POPUP.gameClearStage:
			case TYPE_POPUP.gameFailStage:
			case TYPE_POPUP.gameFailCrazy:
			case TYPE_POPUP.crazyRewardView:
			case TYPE_POPUP.crazyOpen:
			case TYPE_POPUP.gameLoadingRace5:
			case TYPE_POPUP.gameLoadingRace2:
			case TYPE_POPUP.gameClearRace5:
			case TYPE_POPUP.gameFailRace5:
			case TYPE_POPUP.gameClearRace2:
			case TYPE_POPUP.gameFailRace2:
			case TYPE_POPUP.gameLoadingRaceReplay:
			case TYPE_POPUP.webview:
			case TYPE_POPUP.rewardSpin:
			case TYPE_POPUP.credit:
			case TYPE_POPUP.UpdateSoon:
			{
				result = true;
			}
			break;

			default:
			{
				result = false;
			}
			break;
		}

		return result;
	}

	private void RemovePopupInfo(PopupInfo _popupInfo)
	{
		// Entries are matched by id, and a PopupInfo that is not in the list (index -1) is
		// ignored.
		int removeIndex = GetPopupInfoIndex(_popupInfo);

		if (removeIndex != -1)
		{
			// RemovePopup.			
			popupInfoList.RemoveAt(removeIndex);

			// Update Depth, Z.
			int baseDepth = DEPTH_UNIT;
			// Renumbering from the bottom closes the gap left by the removed entry. Removing the
			// middle of three entries at 100/0, 200/-1500 and 300/-3000 leaves 100/0 and
			// 200/-1500.
			float z = 0f;
			for (int i = 0; i < popupInfoList.Count; ++i)
			{
				popupInfoList[i].SetDepth(baseDepth);
				popupInfoList[i].SetZ(z);
				baseDepth += DEPTH_UNIT;
				z += Z_UNIT;
			}
		}
	}
	// RemovePopupInfo.

	private bool IsTopWholePopup(PopupInfo _popupInfo)
	{
		int index = popupInfoList.FindIndex(e => e.IsSame(_popupInfo));
		// This is true when the entry is last in the list, whatever its type.
		return index == popupInfoList.Count - 1;
	}

	private bool IsBottomWholePopup(PopupInfo _popupInfo)
	{
		// Only entries whose type IsWholePopup accepts are considered. The result is true when
		// this entry is the lowest of them, and false when it is not found among them.
		List<PopupInfo> wholePopupInfoList = new List<PopupInfo>();

		for (int i = 0; i < popupInfoList.Count; ++i)
		{
			if (IsWholePopup(popupInfoList[i].type))
			{
				wholePopupInfoList.Add(popupInfoList[i]);
			}
		}

		int index = wholePopupInfoList.FindIndex(e => e.IsSame(_popupInfo));
		return 0 == index;
	}

	private void OnDestroyWholePopup(PopupInfo _popupInfo)
	{
		// An entry that is not on top re-shows nothing; it is only removed, and the rest are
		// restacked.
		if (!IsTopWholePopup(_popupInfo))
		{
			RemovePopupInfo(_popupInfo);
			return;
		}

		if (1 < popupInfoList.Count)
		{
			int removeIndex = popupInfoList.Count - 1;
			int showIndex = removeIndex - 1;

			// The loop walks down from the entry just below the top, showing each one, and stops
			// after the first whole popup, because that popup hid everything beneath it. For
			// example, in [whole A, part B, whole C], destroying C shows B, then A, and stops.
			for (int i = showIndex; 0 <= i; --i)
			{
				popupInfoList[i].Show();

				if (IsWholePopup(popupInfoList[i].type))
				{
					break;
				}
			}
		}

		RemovePopupInfo(_popupInfo);
	}
	// OnDestroyWholePopup

	private void OnEndOpeningWholePopup(PopupInfo _popupInfo)
	{
		if (IsBottomWholePopup(_popupInfo))
		{
			// Only the lowest whole popup in the stack dispatches, so opening another whole popup
			// on top of it sends no event.
			G.DispatchEvent(EventCreator.EndOpeningWholePopup(_popupInfo.type));
		}
	}

	private void OnStartClosingWholePopup(PopupInfo _popupInfo)
	{
		if (IsBottomWholePopup(_popupInfo))
		{
			G.DispatchEvent(EventCreator.StartClosingWholePopup(_popupInfo.type));
		}
	}

	private void OnDestroyPartPopup(PopupInfo _popupInfo)
	{
		RemovePopupInfo(_popupInfo);
	}
}
