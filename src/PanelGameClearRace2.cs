/*
 * Win screen for the two-player race. The shared result panel calls InitResult and InitCubies, and
 * this class fills in the clear rank, any rewards from the server reply, the global rank change
 * and the tutorial flag. It poses the player's car as the winner and every rival as crying.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameClearRace2 : PanelGameResultRace2
{
    [SerializeField]
    private RankRace2Clear rank;
    [SerializeField]
    private ResultRewardBase resultReward;
    [SerializeField]
    private ResultGlobalRank resultGlobalRank;

    protected override void InitResult(Dictionary<string, object> _json)
    {
        // isClear is already set by the base Init before this hook runs.
        rank.Init(isClear);
        InitReward(_json);
        InitGlobalRank(_json);

        TG.SetTutoPlayed(TG.TUTO_FLOW.guideRace2Played);
    }
    protected override void InitCubies()
    {
        List<int> mids = GetCubieModelIdList();

        for (int i = 0; i < mids.Count; i++)
        {
            cubieList[i].CreateModel(mids[i]);

            if (i == 0)
                cubieList[i].SetAnimation("Clear");
            else
                cubieList[i].SetAnimation("Cry");
        }
    }    
    /// <summary>
    /// Rewards are optional: without the key the reward widget is left as it is, and each entry is
    /// read as a dictionary.
    /// </summary>
    private void InitReward(Dictionary<string, object> _json)
    {
        if (_json.Has(Protocol.RESULT_REWARD))
        {
            List<DReward> reward = new List<DReward>();
            foreach (var rew in _json[Protocol.RESULT_REWARD] as List<object>)
                reward.Add(new DReward(rew as Dictionary<string, object>));

            resultReward.Init(reward);
        }
    }
    private void InitGlobalRank(Dictionary<string, object> _json)
    {
        // Both "rankO" and "rankN" must be present and numeric, or the indexer or int.Parse
        // throws.
        int rankOld = int.Parse(_json["rankO"].ToString());
        int rankNow = int.Parse(_json["rankN"].ToString());
        resultGlobalRank.Init(rankOld, rankNow);
    }
}
