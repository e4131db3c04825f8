/*
 * A paged list of friends who can be picked to receive keys, with Select All and Send buttons.
 * Init fills it with twenty generated entries and listens for per-item toggle events. targetList
 * holds the picked friend ids, and each entry's targetToSendKey flag mirrors it. Sending first
 * goes through the social platform, then reports the ids to the server and refreshes the entries
 * from its reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class SendKeyView : PageViewBase
{
	#region Serialize Fields

	[SerializeField]
	UIButton btnSend;
	
	[SerializeField]
	UIButton btnSelectAll;

	#endregion

	#region Fields
	/// <summary>
	/// Selected friend pids, kept without duplicates; the add and remove helpers keep it in step
	/// with each entry's flag.
	/// </summary>
	private List<string> targetList;
	#endregion

	#region Public Methods

	public void Init( PanelFriends _owner )
	{
		targetList = new List<string>();
		
		EventDelegate.Set( btnSend.onClick, OnClick_Send );
		EventDelegate.Set( btnSelectAll.onClick, OnClick_SelectAll );
		// Select All starts off, so the first click selects.
		btnSelectAll.GetComponent<UIToggle>().value = false;
		
		G.ED.AddEventListener<EUIEvent>( CubieEventType.TOGGLE_KEY_SEND_TARGET, OnClickItem_SendKeyView );

		List<PageViewItemBase.DataBase> infos = new List<PageViewItemBase.DataBase>();

		for( int i = 0; i < 20; ++i ) {
			ItemSendKeyView.Data jItem = new ItemSendKeyView.Data();

			// test data 
			jItem.friendInfo = new DUserFriend( i.ToString() );
			// Entry i gets pid and name i; smsStatus alternates between 0 and 1, and pushStatus
			// copies it.
			jItem.friendInfo.pid = i.ToString();
			jItem.friendInfo.name = i.ToString();
			jItem.friendInfo.smsStatus = ( i % 2 );
			jItem.friendInfo.pushStatus = jItem.friendInfo.smsStatus;
			jItem.targetToSendKey = false;

			infos.Add( jItem );
		}

		SortDataList(infos);
		
		Init( "Scene/PanelItems/ItemSendKeyView", infos );
	}

	#endregion

	#region Private Methods

	void OnDestroy()
	{
		// Removes the listener added in Init so the dispatcher keeps no handler for a destroyed
		// view.
		G.ED.RemoveEventListener<EUIEvent>( CubieEventType.TOGGLE_KEY_SEND_TARGET, OnClickItem_SendKeyView );
	}

	#endregion

	#region Unity Methods

	protected override void CheckField()
	{
		base.CheckField();

		if( null == btnSend )
		{
			Debug.LogError("btnSend is null");
		}
	}

	#endregion

	#region Override PageViewBase
	protected override void UpdatePageButtons()
	{
		base.UpdatePageButtons();

		// Send and Select All are enabled only while the current page shows at least one active
		// item.
		int pos = itemList.FindIndex(e => e.gameObject.activeSelf == true);
		
		if(pos == -1)
		{
			// send button disable
			btnSend.isEnabled = false;
			btnSelectAll.isEnabled = false;
		}
		else
		{
			// send button enable
			btnSend.isEnabled = true;
			btnSelectAll.isEnabled = true;
		}
	}
	#endregion

	#region Event Handler

	void SortDataList(List<PageViewItemBase.DataBase> _target)
	{
		_target.Sort((_aBase, _bBase)=>{
			ItemSendKeyView.Data aVal = _aBase as ItemSendKeyView.Data; 
			ItemSendKeyView.Data bVal = _bBase as ItemSendKeyView.Data;
			
			// Sendable friends sort first. Equal entries return 0, and List.Sort is unstable, so
			// their relative order may change.
			if(aVal.friendInfo.batterySendable == bVal.friendInfo.batterySendable)
				return 0;
			
			if(aVal.friendInfo.batterySendable == false)
				return 1;
			
			return -1;
		});
	}

	void OnClick_Send() {		
		if(targetList.Count == 0)
			return;
		
		// The server call runs only after the platform reports success; for targets "3" and "7" it
		// posts friend=3,7.
		SocialPlatformManager.instance.SendMessage_SendBattery(targetList.ToArray(), (success)=>{
			if(success == false)
				return;
			
			DRequestParam parameter = new DRequestParam();
			
			parameter.Add("friend", string.Join(",", targetList.ToArray()));
			
			RequestUtil.Api( "FRIEND_SEND_BATTERY", parameter.ToForm(), OnSuccess_RequestSendKey, OnError_RequestSendKey );
		});
	}

	void OnError_RequestSendKey(TYPE_ERROR_MSG _type)
	{
		PopupControl.ShowSocialNotification( TYPE_SOCIAL_NOTIFY.batteryFail );
		PopupControl.ToggleMiniLoadingPopup( false );
	}

	void OnSuccess_RequestSendKey(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		ClearTargetsToSendKey();

		if(_json.Has("result") == true){
			List<object> raw = _json["result"] as List<object>;
			List<Dictionary<string, object>> infos = raw == null ? null : raw.ConvertAll(o => o as Dictionary<string, object>);

			if(infos.IsNullOrEmpty() == false){

				foreach(Dictionary<string, object> info in infos) 
				{	
					// Each result entry is matched to the list data by pid and updates that
					// friend's state.
					ItemSendKeyView.Data findData = itemDataList.Find( e => (e as ItemSendKeyView.Data).friendInfo.pid == info["pid"].ToString() ) as ItemSendKeyView.Data;
					findData.friendInfo.UpdateByJson(info);
				}
				
				// The notification names only the first friend in the result.
				PopupControl.ShowSocialNotification( TYPE_SOCIAL_NOTIFY.batterySuccess, new string[]{infos[0]["name"].ToString()});
			}
		
			// Re-sorts so friends who can no longer receive keys move down, then returns to the
			// first page.
			SortDataList(itemDataList);
			OnClick_FirstPage();
		}	
	}

	void OnClick_SelectAll()
	{
		// Clearing first means that turning the toggle off leaves nothing selected, and turning it
		// on selects only sendable friends.
		ClearTargetsToSendKey();
		bool isSelect = btnSelectAll.GetComponent<UIToggle>().value;
		
		if( isSelect == true ) {
			for( int i = 0; i < itemDataList.Count; i++ ) {
				ItemSendKeyView.Data data = itemDataList[i] as ItemSendKeyView.Data; 
				if( data.friendInfo.batterySendable == true ) {
					AddTargetToSendKey( data.friendInfo.pid );
				}
			}
		}

		G.ED.DispatchEvent<EUIEvent>( EventCreator.ToggleKeySendAll() );
	}

	void OnClickItem_SendKeyView(EUIEvent _e)
    {
		if( _e.selected ) {
			AddTargetToSendKey( _e.userInfo.pid );
		}
		else {
			RemoveTargetToSendKey( _e.userInfo.pid );
		}
    }

	void AddTargetToSendKey( string _pid )
	{
		int pos = targetList.FindIndex( e => e == _pid );
		
		if( pos == -1 ) {
			targetList.Add( _pid );
			ItemSendKeyView.Data data = itemDataList.Find( e => ( e as ItemSendKeyView.Data ).friendInfo.pid == _pid ) as ItemSendKeyView.Data;
			data.targetToSendKey = true;
		}
	}

	void RemoveTargetToSendKey( string _pid )
	{
		int pos = targetList.FindIndex( e => e == _pid );
		
		if( pos != -1 ) {
			targetList.RemoveAt( pos );
			ItemSendKeyView.Data data = itemDataList.Find( e => ( e as ItemSendKeyView.Data ).friendInfo.pid == _pid ) as ItemSendKeyView.Data;
			data.targetToSendKey = false;
		}		
	}

	void ClearTargetsToSendKey()
	{
		// Loops over a copy because RemoveTargetToSendKey removes entries from targetList.
		List<string> list = new List<string>( targetList );

		for( int i = 0; i < list.Count; ++i ) {
			RemoveTargetToSendKey( list[i] );
		}
	}

	#endregion
}
