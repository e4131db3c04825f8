/*
 * Loads the player's quests from the server, splits them into daily, in-progress, cleared and
 * closed groups, and shows one group at a time in a recycled scrolling list. ProcInit_Complete
 * also merges the closed quest ids with those kept in UserStorage, so quests closed earlier still
 * appear in the closed group. ChangeTab sorts the chosen group, resizes a small pool of item
 * objects and resets the scroll. OnPopulateListItem refills those pooled items as the list
 * scrolls. A reward claim goes from OnClick_Get through ProcGet, which marks the quest closed,
 * redraws the tab and opens the reward popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PanelQuestList : BasePanel {
	public UIScrollView widItemList;
	public UIWrapContent tblItemList;
	public GameObject[] btnProgress;
	public GameObject[] btnClear;
	public GameObject[] btnClosed;
	public UIWidget widEmptyMsg;
	public GameObject[] lblEmptyMsg;
	public ItemQuest curQuest;

	private DQuest[] dailyInfos;
	private DQuest[] progressInfos;
	private DQuest[] clearInfos;
	private DQuest[] closedInfos;
	private DQuest[] infos;
	/// <summary>
	/// Pool of at most six item views reused by every tab; ChangeTab grows or shrinks it to fit the
	/// selected group.
	/// </summary>
	private List<ItemQuest> items;
	
	private int groupIdx;		// 0: progress, 1: cleared, 2: closed 

	private int visibleItemCount = 4;
	/// <summary>
	/// Evaluates to 2, so ChangeTab builds at most visibleItemCount + 2 = 6 item objects.
	/// </summary>
	private int visibleItemCountHalf = Mathf.FloorToInt( 4 / 2f );
	private float widListPosOrigin;
	/// <summary>
	/// Item whose reward is being claimed, kept so ProcGet_Complete can update its quest after the
	/// request returns.
	/// </summary>
	private ItemQuest cacheItem;

	protected override void InitPanel() {
		// Set before base.InitPanel so the opening tween waits until quest data has loaded and
		// StartTweenDelay runs.
		autoStartTween = false;

		base.InitPanel();

		PopupControl.ToggleMiniLoadingPopup( true );
		ProcInit();
	}

	// procedure

	private void ProcInit() {
		DRequestParam param = new DRequestParam();
		// Sends "1" only when no closed quest ids are stored locally yet; otherwise the value is
		// an empty string.
		param.Add( "cq", UserStorage.Game.closedQuests.IsNullOrEmpty() == true ? "1" : string.Empty );
		RequestUtil.Api( "QUEST", param.ToForm(), ProcInit_Complete, ProcInit_Error );
	}

	private void ProcInit_Error( TYPE_ERROR_MSG _type ) {
		PopupControl.ToggleMiniLoadingPopup( false );
		// Without quest data the panel has nothing to draw, so it closes at once.
		DestroyWithoutTween();
	}

	private void ProcInit_Complete( Dictionary<string, object> _json ) {
		Singleton<TableRewardType>.instance.GetInfo( 1 );

		List<DQuest> quest = new List<DQuest>();
		foreach( Dictionary<string, object> item in _json["items"] as List<object> ) {
			DQuest info = new DQuest( item );
			quest.Add( info );
		}

		infos = quest.ToArray();
		Singleton<TableQuest>.instance.InjectInfo( infos );

		quest = new List<DQuest>( infos );
		quest.Sort( OrderBy );
		infos = quest.ToArray();
		
		// update storage

		
		List<int> closedTable = new List<int>( UserStorage.Game.closedQuests );
		List<DQuest> dailyQuesList = new List<DQuest>();
		List<DQuest> progressList = new List<DQuest>();
		List<DQuest> clearList = new List<DQuest>();
		List<DQuest> closedList = new List<DQuest>();

		for( int i = 0, length = infos.Length; i < length; i ++ ) {
			DQuest quest_info = infos[i];

			// Types above 100 go to the daily group whatever their status; only the other quests
			// are split by status.
			if( quest_info.questType > 100 ) {
				dailyQuesList.Add( quest_info );
			} else {
				if( quest_info.status == TYPE_QUEST_STATUS.open ) {
					progressList.Add( quest_info );
				} else if( quest_info.status == TYPE_QUEST_STATUS.clear ) {
					clearList.Add( quest_info );
				} else {
					closedList.Add( quest_info );

					// Only ids not already stored are appended, so storage collects every quest
					// the server reports closed without duplicates.
					if( Array.IndexOf( UserStorage.Game.closedQuests, quest_info.id ) == -1 ) {
						closedTable.Add( quest_info.id );
					}
				}
			}
		}

		dailyInfos = dailyQuesList.ToArray();
		progressInfos = progressList.ToArray();
		clearInfos = clearList.ToArray();
		closedInfos = closedList.ToArray();
		UserStorage.Game.closedQuests = closedTable.ToArray();

		// 닫힌 퀘스트 동기화

		List<int> pushedClosedQuests = new List<int>();

		// Ids the server returned as closed; a stored id missing from this list is added as a
		// placeholder quest with open status, so it still shows in the closed tab.
		for( int i = 0, length = closedInfos.Length; i < length; i ++ ) {
			pushedClosedQuests.Add( closedInfos[ i ].id );
		}

		int[] storedClosedQuests = UserStorage.Game.closedQuests;
		closedList = new List<DQuest>( closedInfos );

		for( int i = 0, length = storedClosedQuests.Length; i < length; i ++ ) {
			int storedQuestId = storedClosedQuests[ i ];

			if( pushedClosedQuests.IndexOf( storedQuestId ) == -1 ) {
				pushedClosedQuests.Add( storedQuestId );
				closedList.Add( new DQuest( storedQuestId, TYPE_QUEST_STATUS.open ) );
			}
		}

		closedInfos = closedList.ToArray();

		Singleton<TableQuest>.instance.InjectInfo( closedInfos );

		closedList = new List<DQuest>( closedInfos );
		closedList.Sort( OrderBy );
		closedInfos = closedList.ToArray();

		tblItemList.onInitializeItem = OnPopulateListItem;
		widListPosOrigin = widItemList.transform.localPosition.y;

		// Opens on index 2, which is the cleared group in ChangeTab's mapping.
		ChangeTab( 2 );

		PopupControl.ToggleMiniLoadingPopup( false );

		StartTweenDelay( () => {
		} );
	}

	private void OnPopulateListItem( GameObject _go, int _wrapIndex, int _realIndex ) {
		// The wrap content counts indices from 0 down to -(count-1), so the sign is flipped to get
		// the array index; for example, -3 reads infos[3].
		_realIndex = 0 - _realIndex;

		// With one quest or none, the pooled items that ChangeTab set up are left as they are.
		if( infos.Length <= 1 ) {
			return ;
		}

		ItemQuest item = _go.GetComponent<ItemQuest>();
		DQuest info = infos[ _realIndex ];

		item.Init( gameObject, info );
	}
		
	public void OnClick_Get( ItemQuest _item ) {
		cacheItem = _item;
		ProcGet();
	}

	// event handler

	public void OnClick_TabDaily() {
		ChangeTab( 0 );
	}

	public void OnClick_TabProgress() {
		ChangeTab( 1 );
	}

	public void OnClick_TabClear() {
		ChangeTab( 2 );
	}

	public void OnClick_TabClosed() {
		ChangeTab( 3 );
	}
		
	public void OnClick_Close() {
		DestroyWithTween();
	}

	// private

	private int OrderBy( DQuest _a, DQuest _b ) {
		// progress
		if( _a.progress != _b.progress ) {
			// Higher progress comes first. Progress is scaled by 10000 and rounded, so with a at
			// 0.5 and b at 0.75 the result is 2500 and b sorts first. Differences under 0.00005
			// round to 0. Ties then go to the higher status value, then the lower order, then the
			// lower id.
			return Mathf.RoundToInt( _b.progress * 10000 - _a.progress * 10000 );
		}

		// status
		if( _a.status != _b.status ) {
			return (int)_b.status - (int)_a.status;
		}

		// order
		if( _a.order != _b.order ) {
			return _a.order - _b.order;
		}

		return _a.id - _b.id;
	}
	private void ChangeTab( int _idx ) {
		groupIdx = _idx;

		// Only tabs 1 to 3 have toggle buttons; the daily tab has none here.
		NguiUtil.ToggleButton( btnProgress, groupIdx == 1 );
		NguiUtil.ToggleButton( btnClear, groupIdx == 2 );
		NguiUtil.ToggleButton( btnClosed, groupIdx == 3 );

		// change selected table
		switch( groupIdx ) {
		case 0:
			infos = dailyInfos;
			break;

		case 1:
			infos = progressInfos;
			break;

		case 2:
			infos = clearInfos;
			break;

		case 3:
			infos = closedInfos;
			break;
		}

		List<DQuest> group = new List<DQuest>( infos );
		group.Sort( OrderBy );
		
		infos = group.ToArray();

		// Shows the empty-message label whose index matches the tab; the message widget is visible
		// only when the group is empty.
		NguiUtil.ToggleItems( lblEmptyMsg, groupIdx, true );
		NGUITools.SetActive( widEmptyMsg.gameObject, infos.IsNullOrEmpty() );

		GameObject container = tblItemList.gameObject;

		// reset scroll

		tblItemList.minIndex = 0 - ( infos.Length - 1 );
		// Indices run from -(count-1) up to 0, matching the negation in OnPopulateListItem; with
		// 10 quests minIndex is -9.
		tblItemList.maxIndex = 0;

		UIScrollBar scroll = widItemList.verticalScrollBar as UIScrollBar;
		scroll.barSize = 1f;
		scroll.value = 0f;

		widItemList.DisableSpring();

		// update items

		if( items == null ) {
			items = new List<ItemQuest>();
		}

		ItemQuest item;
		DQuest info;

		// Pool size is the smaller of 6 and the group size; for example, 3 quests give 3 items.
		int itemCount = Mathf.Min( visibleItemCount + visibleItemCountHalf, infos.Length );
		int existItemCount = items.Count;

		if( existItemCount > itemCount ) {
			for( int i = itemCount; i < existItemCount; i ++ ) {
				// Reads index itemCount each time because Remove shrinks the list; with 6 items
				// and itemCount 2, index 2 is removed four times.
				item = items[ itemCount ];
				items.Remove( item );

				NGUITools.Destroy( item.gameObject );
			}
		} else if( existItemCount < itemCount ) {
			for( int i = existItemCount; i < itemCount; i ++ ) {
				GameObject itemGo = NGUITools.AddChild( container, Resources.Load<GameObject>( "Scene/PanelItems/ItemQuest" ) );
				info = infos[ i ];

				item = itemGo.GetComponent<ItemQuest>();
				item.Init( gameObject, info );

				items.Add( item );
			}
		}

		UIPanel panel = widItemList.GetComponent<UIPanel>();
		
		// If the list was scrolled away from its start, the transform moves back and the clip
		// offset shifts by the same amount, so the visible area stays over the content.
		if( widListPosOrigin != Mathf.RoundToInt( widItemList.transform.localPosition.y ) ) {
			Vector3 pos = Vector3.zero;
			pos.y = widListPosOrigin - widItemList.transform.localPosition.y;
			
			widItemList.transform.SetLocalPositionY( widListPosOrigin );

			Vector2 clipPos = panel.clipOffset;
			clipPos.x -= pos.x;
			clipPos.y -= pos.y;
			
			panel.clipOffset = clipPos;
		}

		for( int i = 0; i < items.Count; i ++ ) {
			item = items[ i ];
			info = infos[ i ];

			NGUITools.SetActive( item.gameObject, true );
			item.Init( gameObject, info );
			item.transform.SetPositionY( 0 - i );
		}

		tblItemList.SortBasedOnScrollMovement();
		widItemList.InvalidateBounds();
		widItemList.UpdatePosition();
		widItemList.RestrictWithinBounds( false );
		widItemList.currentMomentum = Vector3.zero;
		widItemList.DisableSpring();
		
		for( int i = 0; i < items.Count; i ++ ) {
			item = items[ i ];
			// Stacks items downward one itemSize apart, with the first at y 0.
			item.transform.localPosition = new Vector3( 0, i * tblItemList.itemSize * -1, 0 );
		}

		// Scrolling is turned on only when there are more items than the four that fit.
		widItemList.enabled = items.Count > 4;
		// The header shows the first in-progress quest in sorted order.
		if( progressInfos.Length > 0 ) {
			curQuest.Init( gameObject, progressInfos[ 0 ] );
		}
	}

	// procedure

	private void ProcGet() {
		PopupControl.ToggleMiniLoadingPopup( true );

		DRequestParam param = new DRequestParam();
		param.Add( "quest", cacheItem.info.id );
		RequestUtil.Api( "QUEST_GET", param.ToForm(), ProcGet_Complete, ProcGet_Error );
	}

	private void ProcGet_Error( TYPE_ERROR_MSG _type ) {
		PopupControl.ToggleMiniLoadingPopup( false );
		DestroyWithTween();
	}

	private void ProcGet_Complete( Dictionary<string, object> _json ) {
		PopupControl.ToggleMiniLoadingPopup( false );
		// Marked closed locally so the redraw re-sorts it by its new status without reloading from
		// the server.
		cacheItem.info.status = TYPE_QUEST_STATUS.close;
		ChangeTab( groupIdx );

		PanelRewardQuest panelRwd = PopupControl.OpenPopup( TYPE_POPUP.rewardQuest, owner ) as PanelRewardQuest;
		panelRwd.Init( new DReward( _json["reward"].ToString() ) );
	}
}
