/*
 * Lists friends to ask for keys, with a notice for the empty case. After the opening tween, it
 * refreshes friends if they were never refreshed or the last refresh is more than 1800 seconds
 * old. A refresh fetches friends from the social platform, posts their ids to "FRIEND" and merges
 * the returned friends into G.FRIENDS. The success, error and cached paths all end in
 * LazyInitPanel after the tween. The empty-friends notice opens the friend list on its invitation
 * tab and closes this panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelKeyAsk : BasePanel
{
    /// <summary>
    /// Static, so shared by every instance; 0 means no refresh has succeeded yet.
    /// </summary>
    static int lastUpdatedTime = 0;

    [SerializeField] EmptyFriendsNotice emptyFriendsNotice;
    [SerializeField] UIButton btnClose;
    [SerializeField] KeyAskList keyAskList;


    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        StartTweenDelay(() =>
        {
            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            // Example: last refresh at 1000 and now 2900, which is past 2800, so it refreshes; at
            // 2500 the cached friends are used.
            if (lastUpdatedTime == 0 || TimeUtil.GetTimeStamp() > lastUpdatedTime + 1800)
            {
                UpdateFriend();
            }
            else
            {
                DoAfterTweenCompleted(() =>
                {
                    LazyInitPanel();
                });
            }
        });
    }

    void LazyInitPanel()
    {
        keyAskList.Init();

        emptyFriendsNotice.Init(() =>
        {
            PanelFriendList panel = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject, historyWithMe) as PanelFriendList;
            panel.OpenInvitationTab();
            Close();
        });
    }

    void UpdateFriend()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        SingletonMB<SocialPlatformManager>.instance.GetFriends((bool _success) =>
        {
            DRequestParam rp = new DRequestParam();
            rp.Add("friend", G.FRIENDS.GetFriendIdListForUpdate());

            RequestUtil.Api("FRIEND", rp.ToForm(), UpdateFriend_Complete, UpdateFriend_Error);
        });
    }

    void UpdateFriend_Error(TYPE_ERROR_MSG _type)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            // On error the list is built from the friends already stored, and lastUpdatedTime is
            // left as it was, so the next open tries again.
            LazyInitPanel();
        });
    }

    void UpdateFriend_Complete(Dictionary<string, object> _json)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            if (_json.Has("friends"))
            {
                foreach (object o in _json["friends"] as List<object>)
                {
                    G.FRIENDS.AddByServer(o as Dictionary<string, object>);
                }
            }

            lastUpdatedTime = TimeUtil.GetTimeStamp();

            LazyInitPanel();
        });
    }

    void OnClick_Close()
    {
        Close();
    }
}
