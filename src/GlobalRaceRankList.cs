/*
 * Loads the global race ranking from the server and fills the scroll list with one
 * ItemGlobalRankList row per entry. Init stores the caller's callback, starts the request and at
 * once fills the player's name and rank from the cached G.LOBBY_RAC. The success handler refreshes
 * that cache, redraws the own-rank line, broadcasts the total user count, builds the rows and
 * scrolls to the player's row when it is present. Both response paths close the loading popup and
 * report the outcome through the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GlobalRaceRankList : ScrollViewBase
{
    [SerializeField]
    private EmptyRaceGlobalRankNotice emptyRaceGlobalRankNotice = null;
    [SerializeField]
    private UILabel labelMyName = null;
    [SerializeField]
    private UILabel labelMyRank = null;
    [SerializeField]
    private GameObject myRank = null;
    [SerializeField]
    private ItemGlobalRankList myRankInfo = null;

    /// <summary>
    /// Set by Init and called once per response, with true after the list is built and false on
    /// error.
    /// </summary>
    private Action<bool> onInit;

    public void Init(Action<bool> _onInit)
    {
        onInit = _onInit;
        RequestGlobalRaceRank();
        // Runs before the response arrives, so the labels first show the cached rank; the success
        // handler calls it again after refreshing G.LOBBY_RAC.
        UpdateMyRankInfo();
    }

    private void UpdateMyRankInfo()
    {
        labelMyName.text = G.ME.name;
        labelMyRank.text = string.Format("{0}", G.LOBBY_RAC.rank);
        // Above 100 the player gets a separate row whose dataID is Int32.MaxValue, which cannot
        // collide with the list's dataIDs of 0 to count-1.
        if (G.LOBBY_RAC.rank > 100)
        {
            NGUITools.SetActive(myRank, true);
            var data = new ItemGlobalRankList.Data(Int32.MaxValue);
            data.info = G.ME;
            myRankInfo.SetData(data);
        }
        else
        {
            NGUITools.SetActive(myRank, false);
        }

    }

    private void RequestGlobalRaceRank()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_RANK", OnSuccess_RequestGlobalRaceRank, OnError_RequestGlobalRaceRank);
    }

    private List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
    {
        List<ScrollViewItemBase.DataBase> dataBaseList = new List<ScrollViewItemBase.DataBase>();

        var list = _json["ranks"] as List<object>;
        for (var i = 0; i < list.Count; i++)
        {
            // The dataID is the entry's position in the server array, so the first entry received
            // gets dataID 0.
            var data = new ItemGlobalRankList.Data(i);
            data.info = new DUser(string.Empty);
            data.info.UpdateByJson(list[i] as Dictionary<string, object>);

            dataBaseList.Add(data);
        }

        return dataBaseList;
    }

    #region RESPONSE
    private void OnSuccess_RequestGlobalRaceRank(Dictionary<string, object> _json)
    {
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        UpdateMyRankInfo();
        int rankTotal = int.Parse(_json["rankTotal"].ToString());
        G.DispatchEvent(EventCreator.ReceiveTotalRaceUserCountFromServer(rankTotal));

        List<ScrollViewItemBase.DataBase> dataList = ParseDataList(_json);
        // -1 means the player's uid is not among the rows, and the list then opens without a
        // scroll target.
        int myItemDataID = GetMyItemDataID(dataList);
        if (myItemDataID == -1)
        {
            Init("Scene/PanelItems/ItemGlobalRankList", dataList);
        }
        else
        {
            InitWithSortToShowTarget("Scene/PanelItems/ItemGlobalRankList", dataList, myItemDataID);
        }
        SetSocialState(dataList.Count);
        PopupControl.ToggleMiniLoadingPopup(false);
        onInit(true);
    }

    /// <summary>
    /// 내 데이터를 찾아서, 해당 Item을 타깃으로 한 결과를 반환한다.
    /// </summary>
    /// <returns>내 데이터의 ItemDataID</returns>
    private int GetMyItemDataID(List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        int idx = _itemDataList.FindIndex(e => (e as ItemGlobalRankList.Data).info.uid == G.ME.uid);
        if (idx == -1)
        {
            return -1;
        }
        else
        {
            return _itemDataList[idx].dataID;
        }
    }

    private void OnError_RequestGlobalRaceRank(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        onInit(false);
    }
    #endregion

    private void SetSocialState(int _recordCount)
    {
        bool isListEmpty = (0 == _recordCount);
        emptyRaceGlobalRankNotice.Init(isListEmpty);
    }
}
