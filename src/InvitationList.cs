/*
 * Lists the platform friends in scroll rows of two and lets the user pick friends to invite, up to
 * SocialPlatformManager.SEND_LIMIT. Picks arrive as item click events on G.ED or through the
 * select-all toggle. targetList holds the chosen pids, and each sub item's targetToInvite flag
 * mirrors it. Sending goes through the platform invite first and then the FRIEND_INVITE API. After
 * results come back, the listed friends are marked invited. When the confirm popup closes, the
 * selection is cleared and the rows are resorted and rebuilt. After each selection change, the
 * items are told whether more targets can be added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InvitationList : ScrollViewBase
{
    [SerializeField] private UIButton		btnInvitation = null;
	[SerializeField] private GameObject		btnInvitationDisabled = null;
		
	[SerializeField] private UIButton		btnSelectAll = null;
	[SerializeField] private UIToggle		toggleSelectAll = null;
	[SerializeField] private GameObject		selectMark = null;
		
	[SerializeField] private GameObject		emptyFriendsNotice = null;
		
    
    /// <summary>
    /// Chosen pids in selection order. AddTarget keeps them free of duplicates and below or at
    /// SEND_LIMIT.
    /// </summary>
    private List<string> targetList;
    /// <summary>
    /// One entry per platform friend. The same objects are placed into the row data by
    /// CreateItemDataList, so flag changes made here are seen by the rows.
    /// </summary>
    private List<ItemInvitationListSub.Data> subItemDataList;
    
    
    public void Init()
    {
        targetList = new List<string>();
        
		// Removed again in OnDestroy.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);
		
		InitEmptyFriendsNotice();
		
		subItemDataList = new List<ItemInvitationListSub.Data>();
		
        List<DUserFriend> platformUsers = new List<DUserFriend>(G.FRIENDS.GetPlatformUsers());
		for(int i = 0; i < platformUsers.Count; ++i) {
            var data = new ItemInvitationListSub.Data();
            data.friendInfo = platformUsers[i];
            data.targetToInvite = false;
			
			subItemDataList.Add(data);
		}
		
        // Select-all is shown only while at least one friend is not yet invited.
        InitSelectAllButton(subItemDataList);
        SortDataList(subItemDataList);
        Init("Scene/PanelItems/ItemInvitationList", CreateItemDataList());
    }
	
	
	
	// Selecter //////////////////////////////
    #region Selecter
	
	private void Awake() {
		emptyFriendsNotice.SetActive(false);
		
		InitInvitationButton();
	}
	
    private void OnDestroy() {
        if(G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);
        }
    }
	
	private void InitEmptyFriendsNotice() {
		// Only shows the notice, never hides it; Awake hides it beforehand.
		if(SocialPlatformManager.isFriendLoggedIn == true && G.FRIENDS.GetPlatformUsers().Count == 0) {
			emptyFriendsNotice.SetActive(true);
		}
	}
	
	/// <summary>
	/// Packs the sub items, in their current order, into numbered rows of two. For example, five
	/// friends give rows 0, 1 and 2 holding 2, 2 and 1 entries.
	/// </summary>
	private List<ScrollViewItemBase.DataBase> CreateItemDataList() {
        List<ScrollViewItemBase.DataBase> dataList = new List<ScrollViewItemBase.DataBase>();
		
		List<ItemInvitationListSub.Data> subDataLefts = new List<ItemInvitationListSub.Data>(subItemDataList);
		
		int cnt = 0;
		while(subDataLefts.Count != 0) {
			var data = new ItemInvitationList.Data(cnt++);
			data.subDataList = new List<ItemInvitationListSub.Data>();
			
			for(int j = 0; j < 2; ++j) {
				if(subDataLefts.Count == 0) { break; }
				
				data.subDataList.Add(subDataLefts[0]);
				subDataLefts.RemoveAt(0);
			}
			
			dataList.Add(data);
		}
		
		return dataList;
	}
	
	/// <summary>
	/// Puts friends who are not yet invited first. List.Sort is not stable, so the order within
	/// each group may change.
	/// </summary>
	private void SortDataList(List<ItemInvitationListSub.Data> _target) {
		_target.Sort(
			delegate(ItemInvitationListSub.Data _a, ItemInvitationListSub.Data _b) {
				if(_a.friendInfo.invited == _b.friendInfo.invited) { return 0; }
				if(_a.friendInfo.invited == true) { return 1; }
				return -1;
			}
		);
	}
	
	
	
	#region Invitation Button
	
	private void InitInvitationButton() {
		EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
		SetInvitationButtonActive(false);
	}
	
	/// <summary>
	/// Exactly one of the enabled and disabled invite buttons is visible at a time.
	/// </summary>
	private void SetInvitationButtonActive(bool _enabled) {
		btnInvitationDisabled.SetActive(!_enabled);
		btnInvitation.gameObject.SetActive(_enabled);
	}
	
	#endregion // Invitation Button
	
	
	
	#region Select All Button
	
	private void InitSelectAllButton(List<ItemInvitationListSub.Data> _subItemDataList) {
		EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
		toggleSelectAll.value = false;
		
		SetSelectAllBtnActive(_subItemDataList);
	}
	
	/// <summary>
	/// An empty list hides the button.
	/// </summary>
	private void SetSelectAllBtnActive(List<ItemInvitationListSub.Data> _subItemDataList) {
		List<ItemInvitationListSub.Data> listNotInvited =
			_subItemDataList.FindAll(e => (e.friendInfo.invited == false));

		bool active = (listNotInvited.IsNullOrEmpty() == false);
		btnSelectAll.gameObject.SetActive(active);
	}
	
	/// <summary>
	/// Counts as all selected when the target count reaches the smaller of the not-invited count
	/// and SEND_LIMIT. For example, with 7 friends not invited and a limit of 5, five targets count
	/// as all.
	/// </summary>
	private bool IsAllSelected() {
		List<ItemInvitationListSub.Data> notInvitedList =
			subItemDataList.FindAll(e => (e.friendInfo.invited == false));

		int maxCnt = Mathf.Min(notInvitedList.Count, SocialPlatformManager.SEND_LIMIT);
		return (maxCnt == targetList.Count);
	}
	
	#endregion // Select All Button
	
	
	
	#region Invitation
	
	/// <summary>
	/// An empty selection sends nothing. The loading popup stays up until a later callback hides
	/// it.
	/// </summary>
	private void OnClick_Invitation() {
		if(targetList.Count == 0) { return; }
		
		PopupControl.ToggleMiniLoadingPopup(true);

		SingletonMB<SocialPlatformManager>.instance.SendMessage_Invite(
			targetList.ToArray(),
			RequestInvitation
		);
	}
	
	/// <summary>
	/// Callback from the platform send. On failure it clears the selection and rebuilds the rows.
	/// On success the loading popup stays up until the API answers.
	/// </summary>
	private void RequestInvitation(bool _success) {
		if(_success == false) {
			PopupControl.ToggleMiniLoadingPopup(false);
			ClearTargets();
			SetDataList(CreateItemDataList());
			
			NoticeFullOfTargetStateToItems();

			return;
		}
        
        AnalyticService.TrackSocial("INVITE", targetList.Count);
        
        DRequestParam param = new DRequestParam();
        // The pids are sent as a single comma-separated "friend" value.
        param.Add("friend", targetList.ToArray().Join(","));
		RequestUtil.Api(
			"FRIEND_INVITE", param.ToForm(),
			OnSuccess_RequestInvitation, OnError_RequestInvitation
		);
	}
	
	/// <summary>
	/// Clears the selection and refreshes the item state, but does not rebuild the rows.
	/// </summary>
	private void OnError_RequestInvitation(TYPE_ERROR_MSG _type) {
		ClearTargets();
		
		NoticeFullOfTargetStateToItems();
		SetSelectAllBtnActive(subItemDataList);

		PopupControl.ToggleMiniLoadingPopup(false);
	}
	
	/// <summary>
	/// Each result's pid is matched in subItemDataList, marked invited and updated from its JSON.
	/// If "result" is missing or empty, the selection is left as it is.
	/// </summary>
	private void OnSuccess_RequestInvitation(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
		
		if(_json.Has("result") == true) {
			List<object> resultDatas = _json["result"] as List<object>;
			if(resultDatas.IsNullOrEmpty() == false) {
                foreach(var targetData in resultDatas) {
                    Dictionary<string, object> dicData = targetData as Dictionary<string, object>;
                    
						ItemInvitationListSub.Data itemData = subItemDataList.Find(
							e => (e.friendInfo.pid == dicData["pid"].ToString())
						);

                    itemData.friendInfo.invited = true;
					itemData.friendInfo.UpdateByJson(dicData);
                }
				//end loop
				
				// Show System notice
				PanelInvitationConfirm popup =
					PopupControl.OpenPopup(TYPE_POPUP.invitationConfirm, base.gameObject) as PanelInvitationConfirm;
				popup.Init();
				// Refresh waits for the confirm popup to close, so the rows are resorted with the
				// newly invited friends moved last.
				popup.OnClosePanel = delegate() {
					ClearTargets();
					SortDataList(subItemDataList);
					SetDataList(CreateItemDataList());
					
					NoticeFullOfTargetStateToItems();
					SetSelectAllBtnActive(subItemDataList);
				};
            }
        }
	}
	
	/// <summary>
	/// The toggle is read before ClearTargets, because RemoveTarget resets it to false. Adds stop
	/// quietly once the limit is hit, so only the first SEND_LIMIT not-invited friends in list
	/// order are selected.
	/// </summary>
	private void OnClick_SelectAll() {
		bool isSelected = toggleSelectAll.value;
		
		ClearTargets();
		if(isSelected == true) {
			for(int i = 0; i < subItemDataList.Count; ++i) {
				ItemInvitationListSub.Data subData = subItemDataList[i];

				if(subData.friendInfo.invited == false) {
					AddTarget(subData.friendInfo.pid);
				}
			}
		}
		
		NGUITools.SetActive(selectMark, isSelected);

		// Lets the items update their own checked state.
		G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickSelectAllItemInvitationView());
		NoticeFullOfTargetStateToItems();
	}

	/// <summary>
	/// Tells the items whether the selection is still below SEND_LIMIT.
	/// </summary>
	private void NoticeFullOfTargetStateToItems() {
		if(CanTargetAdd() == true) {
            G.DispatchEvent<EUIEvent>(EventCreator.CanInvitationTargetAdd());
		} else {
            G.DispatchEvent<EUIEvent>(EventCreator.CannotInvitationTargetAdd());
		}
	}
	
	private void OnClickItem_InvitationView(EUIEvent _e) {
		if(_e.selected == true) {
			AddTarget(_e.userInfo.pid);
		} else {
			RemoveTarget(_e.userInfo.pid);
		}
		
		NoticeFullOfTargetStateToItems();
	}

	private bool CanTargetAdd() {
		bool result = (targetList.Count < SocialPlatformManager.SEND_LIMIT);
		return result;
	}
	
	/// <summary>
	/// Refuses new picks at the limit. A pid that is already chosen is not added again, but the
	/// invite button and the select-all check still run.
	/// </summary>
	private void AddTarget(string _pid) {
		if(CanTargetAdd() == false) { return; }
		
		int targetIdx = targetList.FindIndex(e => (e == _pid));
        if(targetIdx == -1) {
            targetList.Add(_pid);
			
			var itemData = subItemDataList.Find(e => (e.friendInfo.pid == _pid));
			itemData.targetToInvite = true;
        }
		
		SetInvitationButtonActive(true);
		
		if(IsAllSelected() == true) {
			toggleSelectAll.value = true;
			NGUITools.SetActive(selectMark, true);
		}
	}
	
	/// <summary>
	/// An unknown pid is ignored. The select-all toggle is always unchecked, and the invite button
	/// is disabled once nothing is left.
	/// </summary>
	private void RemoveTarget(string _pid) {
		int targetIdx = targetList.FindIndex(e => (e == _pid));
		if(targetIdx != -1) {
			targetList.RemoveAt(targetIdx);
			
			var itemData = subItemDataList.Find(e => (e.friendInfo.pid == _pid));
			itemData.targetToInvite = false;
		}
		
		if(targetList.Count == 0) {
			SetInvitationButtonActive(false);
		}
		
		toggleSelectAll.value = false;
	}
	
	/// <summary>
	/// Iterates over a copy, because RemoveTarget removes from targetList.
	/// </summary>
	private void ClearTargets() {
		List<string> copiedList = new List<string>(targetList);
		
		for(int i = 0; i < copiedList.Count; ++i) {
			RemoveTarget(copiedList[i]);
		}
	}
	
	#endregion // Invitation
	
	#endregion // Selecter
}
