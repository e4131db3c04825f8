/*
 * Builds one ItemMyFriends data entry per game-user friend, in G.FRIENDS order, and hands that
 * list with the item prefab path to the page view base.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyFriendsView : PageViewBase
{
    #region Method

    public void Init(PanelFriends _owner)
    {
        List<PageViewItemBase.DataBase> dataList = new List<PageViewItemBase.DataBase>();
        List<DUserFriend> friendsList = G.FRIENDS.GetGameUsers();
        for (int i = 0; i < friendsList.Count; i++)
        {
            ItemMyFriends.Data data = new ItemMyFriends.Data();
            data.friendInfo = friendsList[i];
            dataList.Add(data);
        }
        Init("Scene/PanelItems/ItemMyFriends", dataList);
    }
    #endregion
}
