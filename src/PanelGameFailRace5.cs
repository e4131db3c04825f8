/*
 * Loss screen for the five-player race. Only the player's car is shown, and it plays "Cry". The
 * fail rank is set, the ad reward widget gets the whole server reply, and the tutorial flag is
 * marked.
 */
using System.Collections.Generic;

using UnityEngine;

public class PanelGameFailRace5 : PanelGameResultRace5
{
    [SerializeField]
    private RankRace5Fail rank;
    [SerializeField]
    private ResultRewardAdBase rewardAd;

    public override void Close()
    {
        if(isActEnd)
        {
        }
        base.Close();
    }

    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);
        rewardAd.Init(_json);

        TG.SetTutoPlayed(TG.TUTO_FLOW.guideRace5Played);
    }
    protected override List<int> GetModelIdListByRankOrder()
    {
        return new List<int>() { G.ME.carMid };
    }
    protected override void SetCharacterAni()
    {
        characterViewList[0].SetAnimation("Cry");
    }
    protected override void OnClick_Retry()
    {
        base.OnClick_Retry();
    }
    private void InitLuckyReward(Dictionary<string, object> _json)
    {

    }
}
