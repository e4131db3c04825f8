/*
 * Loads the social race ranking from the server and shows it in a scroll view. Init stores the
 * parent panel and a callback, then sends GAME_RACE_RANK_SOCIAL behind a mini loading popup. The
 * reply updates G.LOBBY_RAC and becomes one item data per rank. Those items fill the list, and the
 * empty and logout notices are then set. The callback gets true on success or false on error.
 */
using UnityEngine;
using System.Collections.Generic;


public class SocialRaceRankList : ScrollViewBase
{
    #region Property

    [SerializeField] private EmptyRaceSocialRankNotice emptyRaceSocialRankNotice;
    [SerializeField] private FacebookLogoutNoticeSocialRank facebookLogoutNotice;

    #endregion

    BasePanel parentPanel;
    System.Action<bool> onInit;

    #region Method
    public void Init(BasePanel _parentPanel, System.Action<bool> _onInit)
    {
        parentPanel = _parentPanel;
        onInit = _onInit;

        RequestSocialRaceRank();
    }

    void RequestSocialRaceRank()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_RANK_SOCIAL", OnSuccess_RequestSocialRaceRank, OnError_RequestSocialRaceRank);
    }

    void OnSuccess_RequestSocialRaceRank(Dictionary<string, object> _json)
    {
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        List<ScrollViewItemBase.DataBase> dataList = ParseDataList(_json);

        Init("Scene/PanelItems/ItemSocialRaceRankList", dataList);       // 동적인 아이템 프리팹 생성 (껍데기)
        SetSocialState(dataList.Count);
        PopupControl.ToggleMiniLoadingPopup(false);
        onInit(true);
    }

    void OnError_RequestSocialRaceRank(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        onInit(false);
    }

    List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
    {
        List<ScrollViewItemBase.DataBase> dataList = new List<ScrollViewItemBase.DataBase>();
        List<object> ranks = _json["ranks"] as List<object>;

        for (int i = 0; i < ranks.Count; i++)
        {
            // Entries keep the server's order. Each gets its position i, a fresh DUserPvp filled
            // from that rank's JSON, and the parent panel.
            ItemSocialRaceRankList.Data data = new ItemSocialRaceRankList.Data(i);

            data.info = new DUserPvp(string.Empty);
            data.parentPanel = parentPanel;
            data.info.UpdateByJson(ranks[i] as Dictionary<string, object>);
            dataList.Add(data);
        }

        return dataList;
    }

    void SetSocialState(int _recordCount)
    {
        facebookLogoutNotice.Init(_recordCount);

        // Both notices get the record count. The empty notice's action opens the friend list at
        // its invitation tab.
        bool isEmptyRecord = 0 == _recordCount;
        emptyRaceSocialRankNotice.Init(isEmptyRecord, () =>
        {
            PanelFriendList panel = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject) as PanelFriendList;
            panel.OpenInvitationTab();
        });
    }
    #endregion
}
