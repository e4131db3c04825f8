/*
 * Page-based version of the invitation picker. It uses the same targetList and targetToInvite
 * bookkeeping over the base class's itemDataList, but has no send limit. A failed platform send is
 * ignored, and an API error only hides the loading popup. The invite and select-all buttons are
 * enabled only while the current page shows at least one item.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


public class InvitationView : PageViewBase {
    [SerializeField] private UIButton btnInvitation = null;
    [SerializeField] private UIButton btnSelectAll = null;
    
    
    private List<string> targetList;
    
    
    #region Init
    public void Init() {
        // Starts with an empty selection and the select-all toggle off. The listener added below
        // is removed in OnDestroy.
        targetList = new List<string>();
        
        EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
        
        EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
        btnSelectAll.GetComponent<UIToggle>().value = false;
        
        
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);

        List<PageViewItemBase.DataBase> dataList = new List<PageViewItemBase.DataBase>();
        List<DUserFriend> platformUsers = G.FRIENDS.GetPlatformUsers();
        for(int i = 0; i < platformUsers.Count; ++i) {
            var data = new ItemInvitationView.Data();
            data.friendInfo = platformUsers[i];
            data.targetToInvite = false;
			
			dataList.Add(data);
        }
		
        // Sorts the new dataList, not the list returned by G.FRIENDS.
        SortDataList(dataList);
        
        this.Init("Scene/PanelItems/ItemInvitationView", dataList);
    }
    
    private void OnDestroy() {
        if(G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);
        }
    }
	
	protected override void CheckField() {
		base.CheckField();

        if(null == btnInvitation) { Debug.LogError("btnSend is null"); }
        if(null == btnSelectAll) { Debug.LogError("btnSelectAll is null"); }
    }
	
	protected override void UpdatePageButtons() {
		base.UpdatePageButtons();
        
        // A result of -1 means no item object on this page is active, so both buttons are
        // disabled.
        int notEmptyIdx = itemList.FindIndex(e => (e.gameObject.activeSelf == true));
        if(notEmptyIdx == -1) {
            btnInvitation.isEnabled = false;
            btnSelectAll.isEnabled = false;
        } else {
            btnInvitation.isEnabled = true;
            btnSelectAll.isEnabled = true;
        }
	}
    #endregion // Init
    
    
    
    #region Selecter
    
    
    /// <summary>
    /// Not-invited friends come first. The casts expect every entry to be ItemInvitationView.Data.
    /// </summary>
    private void SortDataList(List<PageViewItemBase.DataBase> _target) {
        _target.Sort(
            delegate(PageViewItemBase.DataBase _aBase, PageViewItemBase.DataBase _bBase) {
				var _a = _aBase as ItemInvitationView.Data;
                var _b = _bBase as ItemInvitationView.Data;
                
                if(_a.friendInfo.invited == _b.friendInfo.invited) { return 0; }
                if(_a.friendInfo.invited == true) { return 1; }

                return -1;
            }
        );
    }
    
    #region Invitation Request Flow
    
    /// <summary>
    /// An empty selection sends nothing.
    /// </summary>
    private void OnClick_Invitation() {
        if(targetList.Count == 0) { return; }

        // Send invitation
        SingletonMB<SocialPlatformManager>.instance.SendMessage_Invite(
            targetList.ToArray(),
            RequestInvitation
        );
    }
    
    private void RequestInvitation(bool _success) {
        // A failed platform send leaves the selection and the list unchanged.
        if(_success == false) { return; }
        
        AnalyticService.TrackSocial("INVITE", targetList.Count);
        
        DRequestParam param = new DRequestParam();
        param.Add("friend", targetList.ToArray().Join(","));
		RequestUtil.Api(
			"FRIEND_INVITE", param.ToForm(),
			OnSuccess_RequestInvitation, OnError_RequestInvitation
		);
    }
	
	/// <summary>
	/// The selection is kept after an API error.
	/// </summary>
	private void OnError_RequestInvitation(TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);
	}
    
    /// <summary>
    /// Marks each returned pid as invited in itemDataList. When the confirm popup closes, the
    /// selection is cleared, itemDataList is resorted in place and the current page is redrawn.
    /// </summary>
    private void OnSuccess_RequestInvitation(Dictionary<string, object> _json) {
        PopupControl.ToggleMiniLoadingPopup(false);

        if(_json.Has("result") == true) {
            List<object> resultDatas = _json["result"] as List<object>;
            if(resultDatas.IsNullOrEmpty() == false) {
                foreach(var targetData in resultDatas) {
                    Dictionary<string, object> dicData = targetData as Dictionary<string, object>;
                    
                    ItemInvitationView.Data itemData = itemDataList.Find(e => (e as ItemInvitationView.Data).friendInfo.pid == dicData["pid"].ToString()) as ItemInvitationView.Data;
                    itemData.friendInfo.invited = true;
					itemData.friendInfo.UpdateByJson(dicData);
                }
                
                // Show System notice
                PanelInvitationConfirm popup =
                    PopupControl.OpenPopup(TYPE_POPUP.invitationConfirm, base.gameObject) as PanelInvitationConfirm;
				popup.Init();
                popup.OnClosePanel = delegate() {
                    ClearTargets();
                    SortDataList(itemDataList);
                    UpdateCurPage();
                };
            }
        }
    }
    
    #endregion // Invitation Request Flow
    
    
    /// <summary>
    /// ClearTargets here leaves the toggle alone, and with no limit every friend not yet invited is
    /// selected.
    /// </summary>
    private void OnClick_SelectAll() {
        ClearTargets();
        bool isSelected = btnSelectAll.GetComponent<UIToggle>().value;
        
		if(isSelected == true) {
			for(int i = 0; i < itemDataList.Count; ++i) {
                ItemInvitationView.Data data = itemDataList[i] as ItemInvitationView.Data;
                
                if(data.friendInfo.invited == false) {
                    AddTarget(data.friendInfo.pid);
                }
			}
		}

		G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickSelectAllItemInvitationView());
    }
	
	/// <summary>
	/// The event carries the item's new checked state and its user's pid.
	/// </summary>
	private void OnClickItem_InvitationView(EUIEvent _e) {
		if(_e.selected == true) {
		    AddTarget(_e.userInfo.pid);
		} else {
		    RemoveTarget(_e.userInfo.pid);
		}
	}
	
	/// <summary>
	/// A pid that is already chosen is not added again. No limit is checked here.
	/// </summary>
	private void AddTarget(string _pid) {
        int targetIdx = targetList.FindIndex(e => (e == _pid));
        if(targetIdx == -1) {
            targetList.Add(_pid);
            
            ItemInvitationView.Data data = itemDataList.Find(e => (e as ItemInvitationView.Data).friendInfo.pid == _pid) as ItemInvitationView.Data;
            data.targetToInvite = true;
        }
	}
    
    /// <summary>
    /// A pid that was never chosen is ignored.
    /// </summary>
    private void RemoveTarget(string _pid) {
        int targetIdx = targetList.FindIndex(e => (e == _pid));
        if(targetIdx != -1) {
            targetList.RemoveAt(targetIdx);
            
            ItemInvitationView.Data data = itemDataList.Find(e => (e as ItemInvitationView.Data).friendInfo.pid == _pid) as ItemInvitationView.Data;
            data.targetToInvite = false;
        }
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
    #endregion // Selecter
}
