/*
 * Builds the race friend list from a "users" array that the caller has already received, one
 * ItemRace2FriendList row per user.
 */
using System.Collections.Generic;

public class Race2FriendList : ScrollViewBase
{
    #region Property
    private BasePanel parentPanel;
    #endregion
    
    public void Init(BasePanel _parentPanel, Dictionary<string, object> _json)
    {
        // Stored before parsing because every row copies this panel.
        parentPanel = _parentPanel;

        Init("Scene/PanelItems/ItemRace2FriendList", ParseDataList(_json));
    }

    private List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
    {
        List<ScrollViewItemBase.DataBase> dataBaseList = new List<ScrollViewItemBase.DataBase>();

        var list = _json["users"] as List<object>;
        for (var i = 0; i < list.Count; i++)
        {
            var data = new ItemRace2FriendList.Data(i);
            // Each user starts as an empty DUserPvp and is then filled from its JSON entry;
            // dataIDs run from 0 to count-1 in array order.
            data.userInfo = new DUserPvp(string.Empty);
            data.userInfo.UpdateByJson(list[i] as Dictionary<string, object>);
            data.parentPanel = parentPanel;

            dataBaseList.Add(data);
        }

        return dataBaseList;
    }
}
