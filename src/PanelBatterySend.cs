/*
 * Lists friends in two tabs and sends the selected ones an invitation (platform friends, tab 1) or
 * a battery (game friends, tab 2). Opening the panel requests fresh friend data. The reply fills
 * G.FRIENDS, builds afItems and gfItems with a selection map keyed by pid for each, and then shows
 * tab 1. Pages of eight ItemUserForBattery prefabs are rebuilt on every tab or page change, and
 * each item's selection is restored from the maps, so selections survive paging. Sending goes
 * through SocialPlatformManager first; only if that succeeds are the pids posted to the server,
 * whose reply updates the matching visible items.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelBatterySend : BasePanel
{
    #region Property

    [SerializeField] private EmptyFriendsNotice emptyFriendsNotice;

    public UIButton btnAppFriends;
    public UIButton btnGameFriends;

    public UIGrid uiTable;
    /// <summary>
    /// Holds the items of the current page only. MakePage destroys and replaces them, so server
    /// replies can only update friends shown on this page.
    /// </summary>
    [System.NonSerialized]
    public List<ItemUserForBattery> sprItems;

    public UIButton btnFirst;
    public UIButton btnPrev;
    public UIButton btnNext;
    public UIButton btnLast;
    public UILabel lblPage;

    #endregion
    #region Value
    UIToggle cbSelectAll;

    int itemTotal;
    int pageCurrent;
    int pageTotal;

    List<DUserFriend> afItems;
    List<DUserFriend> gfItems;

    /// <summary>
    /// 1 selects platform friends (afItems) and invitations; 2 selects game friends (gfItems) and
    /// battery sends.
    /// </summary>
    int tabId = 1;
    int pageItemMax = 8;

    /// <summary>
    /// Selection per friend pid for each tab. OnClick_SendAll reads these maps and MakePage
    /// restores from them; the visible items are not the record of what is selected.
    /// </summary>
    Dictionary<string, bool> afSelectStateList = new Dictionary<string, bool>();
    Dictionary<string, bool> gfSelectStateList = new Dictionary<string, bool>();
    /// <summary>
    /// Filled by OnClick_SendAll and read again in the later success callbacks to build the server
    /// request, so both steps send the same pids.
    /// </summary>
    List<string> targetFriendIdList = new List<string>();
    #endregion

    #region Method
    // Use this for initialization
    protected override void InitPanel()
    {
        autoStartTween = false;
        // The request starts before base.InitPanel, and the mini loading popup stays shown until a
        // reply arrives.
        RequestInfo();
        base.InitPanel();
    }
    void RequestInfo()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam param = new DRequestParam();
        param.Add("friend", G.FRIENDS.GetFriendIdListForUpdate());
        RequestUtil.Api("FRIEND", param.ToForm(), ProcInit_Complete, ProcInit_Error);
    }

    void ProcInit_Error(TYPE_ERROR_MSG _type)
    {
        // Both outcomes are deferred through DoAfterTweenCompleted. On failure the panel is
        // destroyed without a closing tween.
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            DestroyWithoutTween();
        });  
    }

    void ProcInit_Complete(Dictionary<string, object> _json)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            if (_json.Has("friends"))
            {
                foreach (object _info in (_json["friends"] as List<object>))
                {
                    G.FRIENDS.AddByServer((_info as Dictionary<string, object>));
                }
            }

            afItems = new List<DUserFriend>();
            gfItems = new List<DUserFriend>();
            int count;
            DUserFriend _data;

            List<DUserFriend> _ap = G.FRIENDS.GetPlatformUsers();
            count = _ap.Count;
            for (int i = 0; i < count; i++)
            {
                afItems.Add(_ap[i]);
                // Dictionary.Add throws on a repeated key. So pids must be unique within each
                // list, and this reply must be handled only once per panel, since the maps are
                // never cleared.
                afSelectStateList.Add(_ap[i].pid, false);
            }

            List<DUserFriend> _gl = G.FRIENDS.GetGameUsers();
            count = _gl.Count;

            List<DUserFriend> _ga = new List<DUserFriend>();
            List<DUserFriend> _gs = new List<DUserFriend>();
            List<DUserFriend> _gi = new List<DUserFriend>();

            // Game friends are put in three groups, each keeping G.FRIENDS order: battery-sendable
            // first, then those with notifications enabled, then the rest. For example, [A idle, B
            // sendable, C notify] becomes [B, C, A].
            for (int i = 0; i < count; i++)
            {
                _data = _gl[i];

                if (_data.batterySendable)
                {
                    _ga.Add(_data);
                }
                else if (_data.enabledNotification)
                {
                    _gs.Add(_data);
                }
                else
                {
                    _gi.Add(_data);
                }
            }

            for (int i = 0; i < _ga.Count; i++)
            {
                gfItems.Add(_ga[i]);
            }
            for (int i = 0; i < _gs.Count; i++)
            {
                gfItems.Add(_gs[i]);
            }
            for (int i = 0; i < _gi.Count; i++)
            {
                gfItems.Add(_gi[i]);
            }

            foreach (DUserFriend dUser in gfItems)
            {
                gfSelectStateList.Add(dUser.pid, false);
            }
            // Shows tab 1 first, which computes paging and builds its first page.
            OnClick_AF();

            emptyFriendsNotice.Init(() =>
            {
                PanelFriendList panel = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject, historyWithMe) as PanelFriendList;
                panel.OpenInvitationTab();
            });
        });
    }

    public override void LazyStart()
    {
        base.LazyStart();

        cbSelectAll = transform.FindChild("_WidCenter/CB_SelectAll").GetComponent<UIToggle>();
        // Starting checked and then calling Check_CBSelectAll marks every friend in both tabs, and
        // every built item, as selected.
        cbSelectAll.value = true;
        EventDelegate.Set(cbSelectAll.onChange, OnToggleAll);

        Check_CBSelectAll();

        UIButton btnSend = transform.FindChild("_WidCenter/Btn_SendAll").GetComponent<UIButton>();
        EventDelegate.Set(btnSend.onClick, OnClick_SendAll);

        UpdatePageButtons();
    }

    void CalcPaging()
    {
        if (tabId == 1)
        {
            itemTotal = afItems.Count;
        }
        else
        {
            itemTotal = gfItems.Count;
        }

        pageCurrent = 1;
        // There is at least one page even when the list is empty: 17 items at 8 per page give
        // ceil(2.125) = 3 pages, and 0 items give 1 page. Paging restarts at page 1 on each call.
        pageTotal = Mathf.Max(1, Mathf.CeilToInt(((float)itemTotal / (float)pageItemMax)));
    }
    void MakePage()
    {
        if (!sprItems.IsNullOrEmpty())
        {
            // Old items are destroyed before the list is replaced, so only the current page's
            // prefabs stay under the grid.
            for (int i = 0; i < sprItems.Count; i++)
            {
                NGUITools.Destroy(sprItems[i].gameObject);
            }
        }
        sprItems = new List<ItemUserForBattery>();

        GameObject _table = uiTable.gameObject;

        int _begin = (pageCurrent - 1) * pageItemMax;
        // For example, page 3 of 17 items gives _begin 16 and _end min(24, 17) = 17, so one item
        // named F_17 is built.
        int _end = Mathf.Min(_begin + pageItemMax, itemTotal);

        if (tabId == 1)
        {
            for (int i = _begin; i < _end; i++)
            {
                GameObject _panel = NGUITools.AddChild(_table, Resources.Load<GameObject>("Scene/PanelItems/ItemUserForBattery"));
                _panel.name = string.Format("F_{0:00}", i + 1);
                ItemUserForBattery _item = _panel.GetComponent<ItemUserForBattery>();
                sprItems.Add(_item);
                _item.Init(gameObject, afItems[i]);
                _item.onToggle = OnToggleItem;
                // Selection comes from the tab's pid map, so an item toggled on an earlier visit
                // to this page shows its stored state.
                _item.Select = afSelectStateList[afItems[i].pid];
            }
        }
        else
        {
            for (int i = _begin; i < _end; i++)
            {
                GameObject _panel = NGUITools.AddChild(_table, Resources.Load<GameObject>("Scene/PanelItems/ItemUserForBattery"));
                _panel.name = string.Format("F_{0:00}", i + 1);
                ItemUserForBattery _item = _panel.GetComponent<ItemUserForBattery>();
                sprItems.Add(_item);
                _item.Init(gameObject, gfItems[i]);
                _item.onToggle = OnToggleItem;
                _item.Select = gfSelectStateList[gfItems[i].pid];
            }
        }

        uiTable.Reposition();
        
        UpdatePageButtons();
    }
    void UpdatePageButtons()
    {
        // For example, page 1 of 3 disables First and Prev and enables Next and Last. With a
        // single page, every button is disabled.
        btnFirst.isEnabled = pageCurrent > 1 && pageTotal > 1;
        btnPrev.isEnabled = pageCurrent > 1;
        btnNext.isEnabled = pageCurrent < pageTotal;
        btnLast.isEnabled = pageTotal > 1 && pageCurrent != pageTotal;

        lblPage.text = pageCurrent + " / " + pageTotal;
    }

    void ProcBatterySend()
    {
        if (targetFriendIdList.Count == 0)
        {
            return;
        }
        // Nothing is sent when no pid is selected. Otherwise the platform message goes first, and
        // its callback decides whether the server is told.
        SingletonMB<SocialPlatformManager>.instance.SendMessage_SendBattery(targetFriendIdList.ToArray(), ProcBatterySend_Req);
    }

    void ProcBatterySend_Req(bool _success)
    {
        if (!_success)
        {
            return;
        }

        DRequestParam param = new DRequestParam();
        // The pids go to the server as one comma-joined string.
        param.Add("friend", targetFriendIdList.ToArray().Join(","));
        RequestUtil.Api("FRIEND_SEND_BATTERY", param.ToForm(), ProcBatterySend_Req_Complete, ProcBatterySend_Req_Error);
    }

    void ProcBatterySend_Req_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ShowSocialNotification(SocialNotificationTypes.BATTERY_SEND_FAILED);
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    void ProcBatterySend_Req_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        if (_json.Has("result"))
        {
            List<object> _raw = _json["result"] as List<object>;
            List<Dictionary<string, object>> _results = _raw == null ? null : _raw.ConvertAll(o => o as Dictionary<string, object>);
            if (!_results.IsNullOrEmpty())
            {
                // Each result entry is matched to a visible item by pid, and that item reloads its
                // data and state. The success notice names the first result only.
                foreach (Dictionary<string, object> _info in _results)
                {
                    ItemUserForBattery _find = sprItems.Find(e => e.info.pid == _info["pid"].ToString());
                    _find.info.UpdateByJson(_info);
                    _find.UpdateProductState();
                }

                PopupControl.ShowSocialNotification(SocialNotificationTypes.BATTERY_SEND_SUCCESS, new[] { _results[0]["name"].ToString() });
            }
        }

    }

    void ProcInvite()
    {
        if (targetFriendIdList.Count == 0)
        {
            return;
        }
        SingletonMB<SocialPlatformManager>.instance.SendMessage_Invite(targetFriendIdList.ToArray(), ProcInvite_Req);
    }

    void ProcInvite_Req(bool _success)
    {
        if (!_success)
        {
            return;
        }

        DRequestParam param = new DRequestParam();
        param.Add("friend", targetFriendIdList.ToArray().Join(","));
        RequestUtil.Api("FRIEND_INVITE", param.ToForm(), ProcInvite_Req_Complete, ProcInvite_Req_Error);
    }

    void ProcInvite_Req_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ShowSocialNotification(SocialNotificationTypes.INVITE_USER_FAILED);
        PopupControl.ToggleMiniLoadingPopup(false);
    }
    void ProcInvite_Req_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        if (_json.Has("result"))
        {
            List<object> _raw = _json["result"] as List<object>;
            List<Dictionary<string, object>> _results = _raw == null ? null : _raw.ConvertAll(o => o as Dictionary<string, object>);
            if (!_results.IsNullOrEmpty())
            {
                foreach (Dictionary<string, object> _info in _results)
                {
                    // Invite replies match on infoFriend rather than info, and mark the friend
                    // invited before applying the returned fields.
                    ItemUserForBattery _find = sprItems.Find(e => e.infoFriend.pid == _info["pid"].ToString());
                    _find.infoFriend.invited = true;
                    _find.infoFriend.UpdateByJson(_info);
                    _find.UpdateProductState();
                }

                PopupControl.ShowSocialNotification(SocialNotificationTypes.INVITE_USER_SUCCESS, new[] { _results[0]["name"].ToString() });
            }
        }
    }
    #endregion

    #region Button Events
    public void OnClickFirst()
    {
        pageCurrent = 1;
        MakePage();
    }
    public void OnClickPrev()
    {
        // There is no bounds check here. UpdatePageButtons disables Prev and Next at the first and
        // last page, which keeps pageCurrent within 1..pageTotal.
        pageCurrent--;
        MakePage();
    }
    public void OnClickNext()
    {
        pageCurrent++;
        MakePage();
    }
    public void OnClickLast()
    {
        pageCurrent = pageTotal;
        MakePage();
    }

    public void OnClick_AF()
    {
        // The active tab's button is disabled and hidden and the other is shown, so only the
        // switch to the other tab is offered. Selections in both maps are kept.
        btnAppFriends.isEnabled = false;
        btnGameFriends.isEnabled = true;
        NGUITools.SetActive(btnAppFriends.gameObject, false);
        NGUITools.SetActive(btnGameFriends.gameObject, true);

        tabId = 1;
        CalcPaging();
        MakePage();
    }
    public void OnClick_GF()
    {
        btnAppFriends.isEnabled = true;
        btnGameFriends.isEnabled = false;
        NGUITools.SetActive(btnAppFriends.gameObject, true);
        NGUITools.SetActive(btnGameFriends.gameObject, false);

        tabId = 2;
        CalcPaging();
        MakePage();
    }

    public void OnClick_Close()
    {
        DestroyWithTween();
    }

    void OnClick_SendAll()
    {
        // Only the current tab's selections are collected. Tab 2 sends batteries to the selected
        // game friends; any other tab invites the selected platform friends.
        targetFriendIdList.Clear();

        if (tabId == 2)
        {
            foreach (KeyValuePair<string, bool> data in gfSelectStateList)
            {
                if (data.Value)
                {
                    targetFriendIdList.Add(data.Key);
                }
            }
            ProcBatterySend();
        }
        else
        {
            foreach (KeyValuePair<string, bool> data in afSelectStateList)
            {
                if (data.Value)
                {
                    targetFriendIdList.Add(data.Key);
                }
            }

            ProcInvite();
        }
    }

    void OnToggleItem(string _pid, bool _selected)
    {
        // The items on screen belong to the current tab, because MakePage builds from it and each
        // tab switch rebuilds the page. So the toggle is written to that tab's map.
        if (tabId == 2)
        {
            gfSelectStateList[_pid] = _selected;
        }
        else
        {
            afSelectStateList[_pid] = _selected;
        }
    }
    void OnToggleAll()
    {
        // The keys are copied first because assigning through the indexer while enumerating the
        // dictionary's Keys would invalidate the enumerator. Both tabs are set, not just the
        // current one.
        List<string> _gfKeys = new List<string>(gfSelectStateList.Keys);
        foreach (string _key in _gfKeys)
        {
            gfSelectStateList[_key] = cbSelectAll.value;
        }

        List<string> _afKeys = new List<string>(afSelectStateList.Keys);
        foreach (string _key in _afKeys)
        {
            afSelectStateList[_key] = cbSelectAll.value;
        }

        foreach (ItemUserForBattery _info in sprItems)
        {
            _info.Select = cbSelectAll.value;
        }
    }

    void Check_CBSelectAll()
    {
        // cbSelectAll is assigned only in LazyStart, so calls before that do nothing.
        if (null == cbSelectAll)
        {
            return;
        }
        
        cbSelectAll.value = true;
        OnToggleAll();
    }
    #endregion
}
