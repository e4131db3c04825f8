/*
 * Loss screen for the two-player race. It sets the fail rank, shows the first server reward as a
 * lucky reward, marks the tutorial as played, and poses the player crying beside a cheering rival.
 * The lucky reward object is hidden before the screen is left through retry or a finished close.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameFailRace2 : PanelGameResultRace2
{
    [SerializeField]
    private RankRace2Fail rank;
    [SerializeField]
    private ResultRewardLucky rewardLucky;

    public override void Close()
    {
        // The base Close leaves for the lobby only after the act sequence ends, so the reward is
        // hidden only in that case.
        if(isActEnd)
            rewardLucky.gameObject.SetActive(false);
        base.Close();
    }
    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);

        //패배 보상
        InitReward(_json);

        TG.SetTutoPlayed(TG.TUTO_FLOW.guideRace2Played);
    }
    protected override void InitCubies()
    {
        List<int> mids = GetCubieModelIdList();

        for (int i = 0; i < mids.Count; i++)
        {
            cubieList[i].CreateModel(mids[i]);

            if (i == 0)
                cubieList[i].SetAnimation("Cry");
            else
                cubieList[i].SetAnimation("Clear");
        }
    }
    protected override void OnClick_Retry()
    {
        rewardLucky.gameObject.SetActive(false);
        base.OnClick_Retry();
    }
    private void InitReward(Dictionary<string, object> _json)
    {
        // The reply must carry the reward list here. An empty list gives null to the lucky widget;
        // otherwise the first entry is used.
        List<DReward> reward = new List<DReward>();
        foreach (var rew in _json[Protocol.RESULT_REWARD] as List<object>)
            reward.Add(new DReward(rew as Dictionary<string, object>));

        DReward lucky = null;
        if (!reward.IsNullOrEmpty())
            lucky = reward[0];

        rewardLucky.Init(lucky);
    }
}
