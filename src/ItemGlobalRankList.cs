/*
 * Draws one global-ranking row with the rank, name and profile picture from a DUser, marks the row
 * when it is the signed-in player, and opens that user's info popup on tap.
 */
using UnityEngine;

public class ItemGlobalRankList: ScrollViewItemBase
{
    [SerializeField]
    private UILabel lblRank = null;
    [SerializeField]
    private UILabel lblName = null;
    [SerializeField]
    private UIButton btnShow = null;
    [SerializeField]
    private ProfilePictureSetter pictureSetter = null;
    [SerializeField]
    private GameObject sprMyRank = null;
    
    private Data realData;


    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        lblRank.text = realData.info.racRank.ToString();
        lblName.text = realData.info.name;
        pictureSetter.Set(realData.info);

        // Matches by uid, so the separate own-rank row, whose info is G.ME itself, is marked as
        // well.
        if (realData.info.uid == G.ME.uid)
        {
            NGUITools.SetActive(sprMyRank, true);
        }
        else
        {
            NGUITools.SetActive(sprMyRank, false);
        }
    }

    #region Unity_Events
    private void Awake()
    {
        // Bound once in Awake; the handler reads realData at click time, so it follows whatever
        // SetData last assigned.
        EventDelegate.Set(btnShow.onClick, OnClick_Show);
    }
    #endregion


    #region UI_Events
    private void OnClick_Show()
    {
        var popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, this.gameObject) as PanelFriendInfo;
        popup.Init(realData.info);
    }
    #endregion


    #region NET
    #endregion


    public class Data : DataBase
    {
        public DUser info;

        public Data(int _dataID) : base(_dataID) { }
    }

}
