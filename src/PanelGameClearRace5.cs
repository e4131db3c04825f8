/*
 * Win screen for the five-player race. It gives the shared result panel the finish order of car
 * models and their poses, and it sets up the clear rank, reward and global rank widgets. The model
 * list places the player among the ghost rivals at its finishing position. OnShow can queue a
 * league popup whose close shows the models again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelGameClearRace5 : PanelGameResultRace5
{
    [SerializeField]
    private RankRace5Clear rank;
    [SerializeField]
    private ResultRewardBase resultReward;
    [SerializeField]
    private ResultGlobalRank resultGlobalRank;


    /// <summary>
    /// Used as an inclusive upper index in SetCharacterAni, so indices 0 to 3 count as winners.
    /// </summary>
    private readonly int WIN_RANGE = 3;

    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);
        InitReward(_json);
        InitGlobalRank(_json);

        TG.SetTutoPlayed(TG.TUTO_FLOW.guideRace5Played);
    }
    protected override List<int> GetModelIdListByRankOrder()
    {
        List<int> mids = new List<int>();

        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            mids.Add(G.LOBBY_RAC.stage.ghostUsers[i].carMid);
        }

        // Example: ghosts with models a, b, c, d and rank 2 give index 1 and the list a, me, b, c,
        // d; a rank outside 1 to count+1 makes Insert throw.
        int index = Game.result.rank - 1;
        mids.Insert(index, G.ME.carMid);
        return mids;
    }
    protected override void SetCharacterAni()
    {
        // The list is rebuilt here only for its length, and the loop stops once the views run out.
        for (int i = 0, iMax = GetModelIdListByRankOrder().Count; i < iMax; i++)
        {
            if (characterViewList.Count <= i)
            {
                break;
            }

            if (i <= WIN_RANGE)
            {
                if (characterViewList[i].GetMID() == 35)
                    characterViewList[i].SetAnimation("Pause");
                else
                characterViewList[i].SetAnimation("Clear");
            }
            else
            {
                characterViewList[i].SetAnimation("Cry");
            }
        }
    }
    protected override void OnShow()
    {
        if (IsLeagueLevelUp())
            StartCoroutine(OpenPanel_OpenNewLeague(.5f));
    }
    
    IEnumerator OpenPanel_OpenNewLeague(float _delay)
    {
        // Input is blocked during the delay so nothing reaches the result panel before the popup
        // opens; the block is lifted once the popup is set up.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        yield return new WaitForSeconds(_delay);

        PanelOpenNewLeague _panel = PopupControl.OpenPopup(TYPE_POPUP.newLeagueOpen, gameObject, historyWithMe) as PanelOpenNewLeague;
        _panel.Init(1);
        // Closing the popup reactivates the result's character views.
        _panel.OnClosePanel = ShowModels;

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    private bool IsLeagueLevelUp()
    {
        return false;
    }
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
        int rankOld = int.Parse(_json["rankO"].ToString());
        int rankNow = int.Parse(_json["rankN"].ToString());
        resultGlobalRank.Init(rankOld, rankNow);
    }
    IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
