/*
 * Requests the player's race records, turns the "records" array into ItemMyRaceRecordList rows and
 * updates the empty and logout notices. Init stores the parent panel before the request because
 * every parsed row copies it for use in the row's replay error path. The stored callback reports
 * true once the list is built or false on error, and the loading popup is closed either way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MyRaceRecordList : ScrollViewBase
{
    [SerializeField]
    private EmptyMyRecordNotice emptyMyRecordNotice = null;
    [SerializeField]
    private FacebookLogoutNoticeMyRecord facebookNoticeMyRecord = null;

    private BasePanel parentPanel;
    private Action<bool> onInit;

    public void Init(BasePanel _parentPanel, Action<bool> _onInit)
    {
        parentPanel = _parentPanel;
        onInit = _onInit;
        RequestMyRaceRecord();
    }

    #region NET
    private void RequestMyRaceRecord()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("GAME_RACE_RECORD", OnSuccess_RequestMyRaceRecord, OnError_RequestMyRaceRecord);
    }

    #region RESPONSE
    private void OnSuccess_RequestMyRaceRecord(Dictionary<string, object> _json)
    {
        // The shared G.LOBBY_RAC is refreshed from the rac block before the rows are built.
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);    
        List<ScrollViewItemBase.DataBase> dataList = ParseDataList(_json);
        Init("Scene/PanelItems/ItemMyRaceRecordList", dataList);
        SetSocialState(dataList.Count);
        PopupControl.ToggleMiniLoadingPopup(false);
        onInit(true);
    }

    private void OnError_RequestMyRaceRecord(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        onInit(false);
    }
    #endregion
    #endregion

    private List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
    {
        List<ScrollViewItemBase.DataBase> dataBaseList = new List<ScrollViewItemBase.DataBase>();

        var list = _json["records"] as List<object>;
        for (var i = 0; i < list.Count; i++)
        {
            // Each row's dataID is its position in the server array, from 0 to count-1.
            var data = new ItemMyRaceRecordList.Data(i);            
            data.info = new DRaceRecord(list[i] as Dictionary<string, object>);
            data.parentPanel = parentPanel; 
            
            dataBaseList.Add(data);
        }

        return dataBaseList;
    }

    private void SetSocialState(int _recordCount)
    {
        bool isListEmpty = (0 == _recordCount);
        // Both notices get the same empty flag; the empty-record notice also gets a callback that
        // opens the race 5 selection.
        emptyMyRecordNotice.Init(isListEmpty, () => PanelGameReadyControl.OpenRace5Select());
        facebookNoticeMyRecord.Init(isListEmpty);
    }
}
