/*
 * Shows a four-tab PvP panel: the player's own records, the global ranking, the friend ranking and
 * the message list. ToggleTab hides every tab's content and calls that tab's Proc method. The Proc
 * method reuses the cached list if it has entries; otherwise it calls the API, and the Complete
 * handler parses the response, refreshes the shared race state in G.LOBBY_RAC and the reset label,
 * then builds the list. Each list is an NGUI wrap content of at most nine pooled items that is
 * driven by negative real indices. A failed tab load destroys the panel. A replay request loads
 * game data and changes scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PVP 랭킹 패널
/// </summary>
public class PanelPvpRank : BasePanel
{
    /// <summary>
    /// Every tab's Complete handler rewrites this label from G.LOBBY_RAC.reset, so it shows the
    /// value from whichever response arrived last.
    /// </summary>
    [SerializeField] UILabel lblReset;
    /// <summary>
    /// Each notice below gets a flag that is true when its tab's list came back empty. Some notices
    /// also get an action to run when the player acts on them.
    /// </summary>
    [SerializeField] EmptyMyRecordNotice      emptyMyRecordNotice;
    [SerializeField] FacebookLogoutNoticeMyRecord facebookNoticeMyRecord;
    [SerializeField] EmptyRaceGlobalRankNotice     emptyRaceGlobalRankNotice;
    [SerializeField] EmptyRaceSocialRankNotice     emptyRaceSocialRankNotice;
    [SerializeField] EmptyRaceMsgNotice            emptyRaceMsgNotice;
    [SerializeField] FacebookLogoutNoticeMsg       facebookLogoutNoticeMsg;

    // 기록
    [SerializeField] UIButton       btnRecord;
    [SerializeField] UIWidget       widRecord;
    [SerializeField] UIScrollView   widRecordList;
    [SerializeField] UIWrapContent  tblRecordList;
    /// <summary>
    /// The scroll view's local y, captured on the tab's first show. Later shows snap the list back
    /// to it.
    /// </summary>
    float recordListPos;
    /// <summary>
    /// Stays null until the first successful response. ProcGetRecord checks it to decide whether to
    /// send a request.
    /// </summary>
    List<DRaceRecord>   recordInfos;
    /// <summary>
    /// The pooled record rows, at most nine. They are created on the first show and re-initialised
    /// on later shows.
    /// </summary>
    List<ItemPvpRecord> recordItems;

    // 글로벌 순위
    [SerializeField] UIButton       btnGlobal;
    [SerializeField] UIWidget       widGlobal;
    [SerializeField] UIScrollView   widGlobalList;
    [SerializeField] UIWrapContent  tblGlobalList;
    float globalListPos;
    /// <summary>
    /// Rank entries parsed from the "ranks" array. The same pattern of position, data list and row
    /// pool repeats for the social and message tabs.
    /// </summary>
    List<DUserPvp>          globalInfos;
    List<ItemPvpRankGlobal> globalItems;

    // 친구 순위
    [SerializeField] UIButton       btnSocial;
    [SerializeField] UIWidget       widSocial;
    [SerializeField] UIScrollView   widSocialList;
    [SerializeField] UIWrapContent  tblSocialList;
    float socialListPos;
    List<DUserPvp>          socialInfos;
    List<ItemPvpRankSocial> socialItems;

    // 메시지 탭
    [SerializeField] UIButton       btnMessage;
    [SerializeField] UIWidget       widMessage;
    [SerializeField] UIScrollView   widMessageList;
    [SerializeField] UIWrapContent  tblMessageList;
    float messageListPos;
    List<DUserPvp>          messageInfos;
    List<ItemPvpMessage> messageItems;

    /// <summary>
    /// A normal close plays the exit tween. Failed tab loads call DestroyWithoutTween instead.
    /// </summary>
    public override void Close()
    { DestroyWithTween(); }

    #region Init Panel
    /// <summary>
    /// Runs once. It binds the tab buttons and opens the record tab, which sends the first request.
    /// </summary>
    protected override void InitPanel()
    {
        // 트윈은 데이터 수신 이후에 시작한다.
        autoStartTween = false;

        base.InitPanel();

        // 이벤트 바인딩
        EventDelegate.Set(btnRecord.onClick,        () => ToggleTab(1));
        EventDelegate.Set(btnGlobal.onClick,        () => ToggleTab(2));
        EventDelegate.Set(btnSocial.onClick,        () => ToggleTab(3));
        EventDelegate.Set(btnMessage.onClick,       () => ToggleTab(4));

        // 기록 탭 초기화
        ToggleTab(1);
    }

    /// <summary>
    /// 탭버튼 On
    /// </summary>
    private void ToggleTab(int _tabId)
    {
        // 탭버튼 활성화
        NGUITools.SetActive(btnRecord.gameObject,       true);
        NGUITools.SetActive(btnGlobal.gameObject,       true);
        NGUITools.SetActive(btnSocial.gameObject,       true);
        NGUITools.SetActive(btnMessage.gameObject,      true);

        // 컨텐츠 UI 비활성화
        NGUITools.SetActive(widRecord.gameObject,       false);
        NGUITools.SetActive(widGlobal.gameObject,       false);
        NGUITools.SetActive(widSocial.gameObject,       false);
        NGUITools.SetActive(widMessage.gameObject,      false);

        // Only the selected tab's Show method turns its widget back on, either right away from
        // cache or after the response arrives.
        switch (_tabId)
        {
            case 1:
                NGUITools.SetActive(btnRecord.gameObject, false);
                ProcGetRecord();
                break;

            case 2:
                NGUITools.SetActive(btnGlobal.gameObject, false);
                ProcGetGlobal();
                break;

            case 3:
                NGUITools.SetActive(btnSocial.gameObject, false);
                ProcGetSocial();
                break;

            case 4:
                NGUITools.SetActive(btnMessage.gameObject, false);
                ProcGetMessage();
                break;
        }
    }

    #endregion

    // 닫기
    public void OnClick_Close()
    { Close(); }

    #region 개인 기록
    /// <summary>
    /// 내 기록 데이터 요청하기
    /// </summary>
    private void ProcGetRecord()
    {
        // A null or empty cache sends a request. If the last response had no records, the tab asks
        // the server again each time it is opened.
        if (recordInfos.IsNullOrEmpty() == false)
        {
            ShowRecord(false);
            return;
        }

        // The loading popup stays up until one of the two callbacks hides it.
        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_RECORD", ProcGetRecord_Complete, ProcGetRecord_Error);
    }

    /// <summary>
    /// 내 기록 데이터 요청 실패
    /// </summary>
    void ProcGetRecord_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // A failed load removes the whole panel at once rather than leaving a blank tab.
        DestroyWithoutTween();
    }

    /// <summary>
    /// 내 기록 데이터 요청 성공.
    /// </summary>
    void ProcGetRecord_Complete(Dictionary<string, object> _json)
    {
        // 업데이트
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        // Passes the current timestamp minus the reset value. For example, if reset is 3600 below
        // the current stamp, ConvertTimeAgo gets 3600.
        lblReset.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - G.LOBBY_RAC.reset, false);

        // 데이터
        recordInfos = new List<DRaceRecord>();
        // Assumes the response has a "records" array. Each element becomes one DRaceRecord, in
        // server order.
        foreach (object obj in (_json["records"] as List<object>))
        {
            recordInfos.Add(new DRaceRecord(obj as Dictionary<string, object>));
        }

        // 공지 처리
        bool _hasNot = 0 == recordInfos.Count;
        emptyMyRecordNotice.Init(_hasNot, () => PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace5, gameObject, historyWithMe) );
        facebookNoticeMyRecord.Init(_hasNot);

        // 컨텐츠
        ShowRecord(true);
        PopupControl.ToggleMiniLoadingPopup(false);

        // 트윈
        if (isTweenCompleted == false)
        {
            StartTweenDelay(() => { });
        }
    }

    /// <summary>
    /// 내 기록 컨텐츠 정보 뿌려주기
    /// </summary>
    private void ShowRecord(bool _isFirst)
    {
        NGUITools.SetActive(widRecord.gameObject, true);

        // 위치 재설정 초기단계
        if (_isFirst)
        {
            recordListPos = widRecordList.transform.localPosition.y;
        }
        else
        {
            // The stored float is compared with the rounded current y. If they differ, the list is
            // moved back to home and the clip offset is shifted by the opposite amount so the
            // visible region stays aligned. Example: home 0 and current 240 give diff.y -240, so y
            // is set to 0 and clipOffset.y rises by 240.
            if (this.recordListPos != Mathf.RoundToInt(widRecordList.transform.localPosition.y))
            {
                // Stops any spring motion in progress, which would otherwise keep moving the list
                // after the snap.
                widRecordList.DisableSpring();
                Vector3 diff = Vector3.zero;
                diff.y = this.recordListPos - widRecordList.transform.localPosition.y;
                widRecordList.transform.SetLocalPositionY(recordListPos);
                UIPanel panel = widRecordList.GetComponent<UIPanel>();
                Vector2 co = panel.clipOffset;
                // diff.x is always zero, so only the y clip offset actually changes.
                co.x -= diff.x;
                co.y -= diff.y;
                panel.clipOffset = co;
            }
        }

        // 랩 초기화
        tblRecordList.onInitializeItem = OnPopulateRecordItem;
        // Real indices run from 0 down to -(Count-1). OnPopulateRecordItem negates them to get
        // list indices. Example: 20 records give minIndex -19, and real index -5 shows
        // recordInfos[5].
        tblRecordList.minIndex = -(recordInfos.Count - 1);
        tblRecordList.maxIndex = 0;

        // New rows are made only on the first show. Later shows re-use recordItems and expect at
        // least as many rows as the loop count.
        if(_isFirst == true)
        {
            recordItems = new List<ItemPvpRecord>();
        }

        GameObject go = tblRecordList.gameObject;

        // Creates at most nine rows no matter how many records there are. The wrap content
        // recycles them as the list scrolls.
        int loop = Mathf.Min(9, recordInfos.Count);
        for (int i = 0; i < loop; i++)
        {
            ItemPvpRecord item = null;

            if (_isFirst)
            {
                GameObject obj = NGUITools.AddChild(go, Resources.Load<GameObject>("Scene/PanelItems/ItemPvpRecord"));
                item = obj.GetComponent<ItemPvpRecord>();
                item.Init(recordInfos[i]);
                recordItems.Add(item);

                // 이벤트
                EventDelegate.Set(item.btnChallenge.onClick,    () => OnClick_RecordChallenge(item));
                EventDelegate.Set(item.btnReplay.onClick,       () => OnClick_RecordReplay(item)); 
            }
            else
            {
                item = recordItems[i];
                item.Init(recordInfos[i]);
            }

            // Stacks rows downward by index before SortBasedOnScrollMovement reorders and
            // repositions them for the wrap content.
            item.transform.SetPositionY(-i);
        }
        tblRecordList.SortBasedOnScrollMovement();
    }

    private void OnPopulateRecordItem(GameObject _go, int _wrapIndex, int _realIndex)
    {
        // With zero or one record there is nothing to scroll. The rows set up in ShowRecord are
        // left unchanged.
        if(recordInfos.Count <= 1)
        { return; }

        // Negating the non-positive real index turns it into a list index from 0 to Count-1.
        _go.GetComponent<ItemPvpRecord>().Init(recordInfos[-_realIndex]);
    }

    public void OnClick_RecordChallenge(ItemPvpRecord _item)
    {
        // Opens the ready popup on the owner panel and starts a vs5 match against this record,
        // passing its recorded id as a string.
        PanelGameReadyPvp2B popup = PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace2B, owner, historyWithMe) as PanelGameReadyPvp2B;
        popup.Init(TYPE_PVP.vs5, _item.info.recorded.ToString());
    }

    public void OnClick_RecordReplay(ItemPvpRecord _item)
    {
        DRequestParam reqParams = new DRequestParam();
        // replayType 1 marks a record replay, and rtid carries the record's recorded id. Message
        // replays send replayType 2 with msgId.
        reqParams.Add("replayType", 1);
        reqParams.Add("rtid", _item.info.recorded);

        ProcReplayGame(reqParams);
    }
    #endregion


    #region 글로벌 랭킹 리스트
    /// <summary>
    /// 랭킹 - 글로벌 데이터 요청하기
    /// </summary>
    private void ProcGetGlobal()
    {
        // Same cache rule as the record tab: an empty or null list triggers a new request.
        if (globalInfos.IsNullOrEmpty() == false)
        {
            ShowGlobal(false);
            return;
        }

        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_RANK_GLOBAL", ProcGetGlobal_Complete, ProcGetGlobal_Error);
    }

    /// <summary>
    /// 랭킹 - 글로벌 데이터 요청 실패
    /// </summary>
    void ProcGetGlobal_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Same as the record tab: a failed global load destroys the panel without a tween.
        DestroyWithoutTween();
    }

    /// <summary>
    /// 랭킹 - 글로벌 데이터 요청 성공.
    /// </summary>
    void ProcGetGlobal_Complete(Dictionary<string, object> _json)
    {
        // 업데이트
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        lblReset.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - G.LOBBY_RAC.reset, false);

        // 데이터
        globalInfos = new List<DUserPvp>();
        foreach (object obj in (_json["ranks"] as List<object>))
        {
            // Each entry starts from an empty-id DUserPvp and is then filled from its JSON
            // dictionary.
            DUserPvp info = new DUserPvp(string.Empty);
            info.UpdateByJson(obj as Dictionary<string, object>);
            globalInfos.Add(info);
        }

        // 컨텐츠
        ShowGlobal(true);

        // The empty notice is set after ShowGlobal, which has already switched on the tab's
        // widget.
        emptyRaceGlobalRankNotice.Init(globalInfos.IsNullOrEmpty());
        PopupControl.ToggleMiniLoadingPopup(false);

        // 트윈
        if (isTweenCompleted == false)
        {
            StartTweenDelay(() => { });
        }
    }

    /// <summary>
    /// 랭킹 컨텐츠 정보 뿌려주기
    /// </summary>
    private void ShowGlobal(bool _isFirst)
    {
        NGUITools.SetActive(widGlobal.gameObject, true);

        // 위치 재설정 초기단계
        if (_isFirst)
        {
            globalListPos = widGlobalList.transform.localPosition.y;
        }
        else
        {
            // Same snap-back as the record list, using the position stored on this tab's first
            // show.
            if (this.globalListPos != Mathf.RoundToInt(widGlobalList.transform.localPosition.y))
            {
                widGlobalList.DisableSpring();
                Vector3 diff = Vector3.zero;
                diff.y = this.globalListPos - widGlobalList.transform.localPosition.y;
                widGlobalList.transform.SetLocalPositionY(globalListPos);
                UIPanel panel = widGlobalList.GetComponent<UIPanel>();
                Vector2 co = panel.clipOffset;
                co.x -= diff.x;
                co.y -= diff.y;
                panel.clipOffset = co;
            }
        }

        // 랩 초기화
        tblGlobalList.onInitializeItem = OnPopulateGlobalItem;
        // Same negative index range as the record list, sized from globalInfos.
        tblGlobalList.minIndex = -(globalInfos.Count - 1);
        tblGlobalList.maxIndex = 0;

        if(_isFirst)
        {
            globalItems = new List<ItemPvpRankGlobal>();
        }

        GameObject go = tblGlobalList.gameObject;

        // At most nine pooled rank rows, with the show-profile button bound once when each row is
        // created.
        int loop = Mathf.Min(9, globalInfos.Count);
        for (int i = 0; i < loop; i++)
        {
            ItemPvpRankGlobal item = null;

            if (_isFirst)
            {
                GameObject obj = NGUITools.AddChild(go, Resources.Load<GameObject>("Scene/PanelItems/ItemPvpRankGlobal"));
                item = obj.GetComponent<ItemPvpRankGlobal>();
                item.Init(globalInfos[i]);
                globalItems.Add(item);

                // 이벤트
                EventDelegate.Set(item.btnShow.onClick, () => OnClick_GlobalShow(item));
            }
            else
            {
                item = globalItems[i];
                item.Init(globalInfos[i]);
            }

            item.transform.SetPositionY(-i);
        }
        tblGlobalList.SortBasedOnScrollMovement();
    }

    private void OnPopulateGlobalItem(GameObject _go, int _wrapIndex, int _realIndex)
    {
        if(globalInfos.Count <= 1)
        { return; }

        // Maps the negative real index to a globalInfos position, as in the record list.
        _go.GetComponent<ItemPvpRankGlobal>().Init(globalInfos[-_realIndex]);
    }

    public void OnClick_GlobalShow(ItemPvpRankGlobal _item)
    {
        // Opens the profile popup on this panel's gameObject, without history, and fills it with
        // the row's user.
        PanelFriendInfo popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, gameObject) as PanelFriendInfo;
        popup.Init(_item.info);
    }
    #endregion

    #region 소셜 랭킹 리스트
    /// <summary>
    /// 랭킹 - 친구 데이터 요청하기
    /// </summary>
    private void ProcGetSocial()
    {
        // Friend ranks follow the same cache check. An empty result is requested again on every
        // visit.
        if (socialInfos.IsNullOrEmpty() == false)
        {
            ShowSocial(false);
            return;
        }

        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_RANK_SOCIAL", ProcGetSocial_Complete, ProcGetSocial_Error);
    }

    /// <summary>
    /// 랭킹 - 친구 데이터 요청 실패
    /// </summary>
    void ProcGetSocial_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithoutTween();
    }

    /// <summary>
    /// 랭킹 - 친구 데이터 요청 성공.
    /// </summary>
    void ProcGetSocial_Complete(Dictionary<string, object> _json)
    {
        // 업데이트
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        // Friend rank responses also refresh the shared race state and the reset label.
        lblReset.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - G.LOBBY_RAC.reset, false);

        // 데이터
        socialInfos = new List<DUserPvp>();
        foreach (object obj in (_json["ranks"] as List<object>))
        {
            DUserPvp info = new DUserPvp(string.Empty);
            info.UpdateByJson(obj as Dictionary<string, object>);
            socialInfos.Add(info);
        }

        // 컨텐츠
        ShowSocial(true);

        // When there are no friend ranks, the notice's action opens the friends popup and switches
        // it to the invitation tab.
        emptyRaceSocialRankNotice.Init(socialInfos.IsNullOrEmpty(), () =>
        {
            PanelFriendList popup = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject, historyWithMe) as PanelFriendList;
            popup.OpenInvitationTab();
        });
        PopupControl.ToggleMiniLoadingPopup(false);

        // 트윈
        if (isTweenCompleted == false)
        {
            StartTweenDelay(() => { });
        }
    }

    /// <summary>
    /// 랭킹 컨텐츠 정보 뿌려주기
    /// </summary>
    private void ShowSocial(bool _isFirst)
    {
        NGUITools.SetActive(widSocial.gameObject, true);

        // 위치 재설정 초기단계
        if (_isFirst)
        {
            socialListPos = widSocialList.transform.localPosition.y;
        }
        else
        {
            // Same snap-back logic, using socialListPos from this tab's first show.
            if (this.socialListPos != Mathf.RoundToInt(widSocialList.transform.localPosition.y))
            {
                widSocialList.DisableSpring();
                Vector3 diff = Vector3.zero;
                diff.y = this.socialListPos - widSocialList.transform.localPosition.y;
                widSocialList.transform.SetLocalPositionY(socialListPos);
                UIPanel panel = widSocialList.GetComponent<UIPanel>();
                Vector2 co = panel.clipOffset;
                co.x -= diff.x;
                co.y -= diff.y;
                panel.clipOffset = co;
            }
        }

        // 랩 초기화
        tblSocialList.onInitializeItem = OnPopulateSocialItem;
        tblSocialList.minIndex = -(socialInfos.Count - 1);
        tblSocialList.maxIndex = 0;

        if(_isFirst)
        {
            socialItems = new List<ItemPvpRankSocial>();
        }

        GameObject go = tblSocialList.gameObject;

        // Friend rows bind two buttons, show-profile and challenge, only when the row is first
        // created.
        int loop = Mathf.Min(9, socialInfos.Count);
        for (int i = 0; i < loop; i++)
        {
            ItemPvpRankSocial item = null;

            if (_isFirst)
            {
                GameObject obj = NGUITools.AddChild(go, Resources.Load<GameObject>("Scene/PanelItems/ItemPvpRankSocial"));
                item = obj.GetComponent<ItemPvpRankSocial>();
                item.Init(socialInfos[i]);
                socialItems.Add(item);

                // 이벤트
                EventDelegate.Set(item.btnShow.onClick, () => OnClick_SocialShow(item));
                EventDelegate.Set(item.btnChallenge.onClick, () => OnClick_SocialChallenge(item));
            }
            else
            {
                item = socialItems[i];
                item.Init(socialInfos[i]);
            }

            item.transform.SetPositionY(-i);
        }
        tblSocialList.SortBasedOnScrollMovement();
    }

    private void OnPopulateSocialItem(GameObject _go, int _wrapIndex, int _realIndex)
    {
        if(socialInfos.Count <= 1)
        { return; }

        // Same negated-index lookup into socialInfos.
        _go.GetComponent<ItemPvpRankSocial>().Init(socialInfos[-_realIndex]);
    }

    public void OnClick_SocialShow(ItemPvpRankSocial _item)
    {
        PanelFriendInfo popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, gameObject) as PanelFriendInfo;
        popup.Init(_item.info);
    }

    /// <summary>
    /// 결투 게임 시작
    /// </summary>
    public void OnClick_SocialChallenge(ItemPvpRankSocial _item)
    {
        PanelGameReadyPvp2B popup = PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace2B, owner, historyWithMe) as PanelGameReadyPvp2B;
        // Starts a challenge match against the row's user, identified by uid.
        popup.Init(TYPE_PVP.challenge, _item.info.uid);
    }
    #endregion

    #region 메시지 리스트
    /// <summary>
    /// 메시지 탭 데이터 요청하기
    /// </summary>
    private void ProcGetMessage()
    {
        // Messages use the same cache rule. An empty message list is fetched again on each visit.
        if (messageInfos.IsNullOrEmpty() == false)
        {
            ShowMessage(false);
            return;
        }

        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_MESSAGE", ProcGetMessage_Complete, ProcGetMessage_Error);
    }

    /// <summary>
    /// 메시지 탭 데이터 요청 실패
    /// </summary>
    void ProcGetMessage_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithoutTween();
    }

    /// <summary>
    /// 메시지 탭 데이터 요청 성공
    /// </summary>
    void ProcGetMessage_Complete(Dictionary<string, object> _json)
    {
        // 업데이트
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        lblReset.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - G.LOBBY_RAC.reset, false);

        // 데이터
        messageInfos = new List<DUserPvp>();
        // Assumes the response has a "messages" array. Each element becomes one DUserPvp.
        foreach (object obj in (_json["messages"] as List<object>))
        {
            DUserPvp info = new DUserPvp(string.Empty);
            info.UpdateByJson(obj as Dictionary<string, object>);
            messageInfos.Add(info);
        }

        // 컨텐츠
        ShowMessage(true);

        // When there are no messages, the notice's action opens the gameReadyRace2 popup. The
        // Facebook notice gets the same empty flag.
        emptyRaceMsgNotice.Init(messageInfos.IsNullOrEmpty(), () => PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace2, gameObject, historyWithMe) );
        facebookLogoutNoticeMsg.Init(messageInfos.IsNullOrEmpty());

        PopupControl.ToggleMiniLoadingPopup(false);

        // 트윈
        if (isTweenCompleted == false)
        {
            StartTweenDelay(() => { });
        }
    }

    /// <summary>
    /// 메시지 탭 컨텐츠 정보 뿌려주기
    /// </summary>
    private void ShowMessage(bool _isFirst)
    {
        NGUITools.SetActive(widMessage.gameObject, true);

        // 위치 재설정 초기단계
        if (_isFirst)
        {
            messageListPos = widMessageList.transform.localPosition.y;
        }
        else
        {
            // Same snap-back logic, using messageListPos from this tab's first show.
            if (this.messageListPos != Mathf.RoundToInt(widMessageList.transform.localPosition.y))
            {
                widMessageList.DisableSpring();
                Vector3 diff = Vector3.zero;
                diff.y = this.messageListPos - widMessageList.transform.localPosition.y;
                widMessageList.transform.SetLocalPositionY(messageListPos);
                UIPanel panel = widMessageList.GetComponent<UIPanel>();
                Vector2 co = panel.clipOffset;
                co.x -= diff.x;
                co.y -= diff.y;
                panel.clipOffset = co;
            }
        }

        // 랩 초기화
        tblMessageList.onInitializeItem = OnPopulateMessageItem;
        tblMessageList.minIndex = -(messageInfos.Count - 1);
        tblMessageList.maxIndex = 0;

        if(_isFirst)
        {
            messageItems = new List<ItemPvpMessage>();
        }

        GameObject go = tblMessageList.gameObject;

        // Message rows bind revenge and replay buttons once, when they are created.
        int loop = Mathf.Min(9, messageInfos.Count);
        for (int i = 0; i < loop; i++)
        {
            ItemPvpMessage item = null;

            if (_isFirst)
            {
                GameObject obj = NGUITools.AddChild(go, Resources.Load<GameObject>("Scene/PanelItems/ItemPvpMessage"));
                item = obj.GetComponent<ItemPvpMessage>();
                item.Init(messageInfos[i]);
                messageItems.Add(item);

                // 이벤트
                EventDelegate.Set(item.btnRevenge.onClick, () => OnClick_MessageRevenge(item));
                EventDelegate.Set(item.btnReplay.onClick, () => OnClick_MessageReplay(item));
            }
            else
            {
                item = messageItems[i];
                item.Init(messageInfos[i]);
            }

            item.transform.SetPositionY(-i);
        }
        tblMessageList.SortBasedOnScrollMovement();
    }

    private void OnPopulateMessageItem(GameObject _go, int _wrapIndex, int _realIndex)
    {
        if(messageInfos.Count <= 1)
        { return; }

        // Same negated-index lookup into messageInfos.
        _go.GetComponent<ItemPvpMessage>().Init(messageInfos[-_realIndex]);
    }

    /// <summary>
    /// 보복 매치를 시작한다
    /// </summary>
    public void OnClick_MessageRevenge(ItemPvpMessage _item)
    {
        PanelGameReadyPvp2B popup = PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace2B, owner, historyWithMe) as PanelGameReadyPvp2B;
        // Starts a revenge match, identified by the message's msgId rather than a user id.
        popup.Init(TYPE_PVP.revenge, _item.info.msgId);
    }

    /// <summary>
    /// 메시지 리플레이 게임 실행하기
    /// </summary>
    public void OnClick_MessageReplay(ItemPvpMessage _item)
    {
        DRequestParam reqParams = new DRequestParam();
        // replayType 2 marks a message replay, and rtid carries the msgId.
        reqParams.Add("replayType", 2);
        reqParams.Add("rtid", _item.info.msgId);

        ProcReplayGame(reqParams);
    }
    #endregion

    #region Replay Game
    /// <summary>
    /// Both replay buttons end up here. The loading popup stays up until one of the callbacks hides
    /// it.
    /// </summary>
    private void ProcReplayGame(DRequestParam _reqParams)
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        // This overload sends the parameters as a form, unlike the tab requests, which send none.
        RequestUtil.Api("GAME_RACE_REPLAY", _reqParams.ToForm(), ProcReplayGame_Complete, ProcReplayGame_Error);
    }

    /// <summary>
    /// 리플레이 게임 실행 요청 실패
    /// </summary>
    void ProcReplayGame_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Unlike failed tab loads, a failed replay closes the panel with its tween.
        DestroyWithTween();
    }

    /// <summary>
    /// 리플레이 게임 실행 요청 성공
    /// </summary>
    void ProcReplayGame_Complete(Dictionary<string, object> _json)
    {
        // 업데이트
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);

        // Must run after UpdateByJson, because the stage map and heart are read from the race
        // state that the same response just refreshed.
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, _json);

        PopupControl.ToggleMiniLoadingPopup(false);
        // The loading popup is hidden before the scene changes to the replay game.
        SceneChanger.ChangeToPvpReplayGame();
    }
    #endregion
}
