/*
 * Draws one reward tier row with the tier's name, the reward amount and icon, and a highlighted
 * state when the row is the player's own tier.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRankRewardList : ScrollViewItemBase
{
    [SerializeField]
    private UILabel lblRank= null;
    [SerializeField]
    private UILabel lblRewardAmt = null;
    [SerializeField]
    private UISprite iconReward = null;
    /// <summary>
    /// Indexed by the State enum, so entry 0 is the Other look and entry 1 the Me look.
    /// </summary>
    [SerializeField]
    private List<GameObject> stateList = null;

    private enum State
    {
        Other,
        Me,
    }

    private Data realData;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        lblRank.text = realData.info.name;
        // The "#" format turns a zero amount into an empty string; 1500 shows as 1500.
        lblRewardAmt.text = string.Format("{0:#}", realData.reward.amount);
        iconReward.spriteName = realData.reward.icon;        
        SetState();
    }

    private void SetState()
    {
        for (int i = 0; i < stateList.Count; i++)
        {
            stateList[i].SetActive(false);
        }
        // Every state is switched off first so only one ends up on; with the default myRankDataID
        // of -1, a row shows as Me only if its dataID is also -1.
        if(realData.dataID == realData.myRankDataID)
        {
            stateList[(int)State.Me].SetActive(true);
        }
        else
        {
            stateList[(int)State.Other].SetActive(true);
        }      
    }

    public class Data : DataBase
    {
        public RowRaceReward info;
        public DReward reward;
        public int myRankDataID = -1;

        public Data(int _dataID) : base(_dataID) { }
    }
}
