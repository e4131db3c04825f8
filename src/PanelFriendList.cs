/*
 * Friend list popup with two tabs: the player's friends and invitations. On opening it refreshes
 * the friend data through the social platform and the "FRIEND" API call. It skips the refresh if
 * the last one was recent. Either way, LazyInitPanel then fills both lists. A tab can be requested
 * before setup ends; Start clicks it one frame after the panel starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelFriendList : BasePanel
{
	#region serialized field

	[SerializeField] UIButton		btnClose;
	
	[SerializeField] MyFriendList	myFriendList;
	[SerializeField] InvitationList	invitationList;
	
	[SerializeField] TabView		tabView;

	#endregion
	
	/// <summary>
	/// Static, so the refresh throttle is shared by every instance of the panel. Zero means no
	/// refresh has succeeded yet.
	/// </summary>
	static int lastUpdatedTime = 0;
	
	/// <summary>
	/// Set by LazyInitPanel. It tells OpenInvitationTab whether the tab can be clicked now or must
	/// be deferred.
	/// </summary>
	bool init;
	int startTabIndex;
	readonly int INVITATION_TAB_INDEX = 1;

	public override void Close()
	{
		DestroyWithTween();
	}
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();

		StartTweenDelay(delegate {
			EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(OnClick_Close));
			
			// Refreshes when no refresh has been recorded, or when more than 60*30 = 1800 units of
			// TimeUtil.GetTimeStamp have passed since the last one.
			if (0 == lastUpdatedTime || TimeUtil.GetTimeStamp() > lastUpdatedTime + (60*30))	
				UpdateFriend ();
			else
				DoAfterTweenCompleted(delegate { LazyInitPanel(); });
			
		});
	}

	void Start()
	{
		// The tab click is put off by one frame. An index stored by OpenInvitationTab before then
		// is the one that gets clicked.
		StartCoroutine(DoAfterDelay(delegate {
			tabView.Click_Tab(startTabIndex);
		}));
	}
	
	void LazyInitPanel()
	{
		myFriendList.Init(this);
		invitationList.Init();
		init = true;
	}
	
	IEnumerator DoAfterDelay(Action _do)
	{
		yield return null;
		_do();
	}
	
	void UpdateFriend()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		
		// The FRIEND request is sent whatever the _success value from the social platform is.
		SingletonMB<SocialPlatformManager>.instance.GetFriends(delegate(bool _success) {
			var param = new DRequestParam();
			param.Add ("friend", G.FRIENDS.GetFriendIdListForUpdate());
			
			RequestUtil.Api ("FRIEND", 
			                 param.ToForm(),
			                 UpdateFriend_Complete,
							 UpdateFriend_Error);
		});
		
	}
	private void UpdateFriend_Error(TYPE_ERROR_MSG _type)
	{
		DoAfterTweenCompleted(delegate {
			PopupControl.ToggleMiniLoadingPopup(false);
			// On error the lists are still built from the existing data. lastUpdatedTime stays
			// unchanged, so the next opening retries.
			LazyInitPanel();
		});
	}
	private void UpdateFriend_Complete(Dictionary<string, object> _json)
	{
		DoAfterTweenCompleted(delegate {
			PopupControl.ToggleMiniLoadingPopup(false);

			if (_json.Has("friends"))
			{
				var friends = _json["friends"] as List<object>;
				foreach (Dictionary<string, object> friendObj in friends)
					G.FRIENDS.AddByServer(friendObj);
			}
			
			lastUpdatedTime = TimeUtil.GetTimeStamp();
			LazyInitPanel();
		});
	}

	public void OpenInvitationTab()
	{
		if (init)
			tabView.Click_Tab(INVITATION_TAB_INDEX);
		else
			startTabIndex = INVITATION_TAB_INDEX;
	}
	
	void OnClick_Close()
	{
		Close();
	}
}
