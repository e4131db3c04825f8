/*
 * Shows the previous league's result: a reward image and amount, plus score and rank from the
 * G.prev values. Init stores the close callback, fills the labels and starts the tween. After the
 * tween it records the week and an opened flag. Close runs the callback before destroying the
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelLeagueReward : BasePanel
{
    [SerializeField] UIButton btnClose;

    [SerializeField] List<GameObject> imgList;

    [SerializeField] UILabel lblAmount;
    [SerializeField] UILabel lblPoint;
    [SerializeField] UILabel lblRank;

    Action onClose = () => { };

    public override void Close()
    {
        onClose.Invoke();
        DestroyWithTween();
    }

    public void Init(Action _onClose)
    {
        onClose = _onClose;

        SetRewardInfo();
        SetPoint();
        SetRank();

        StartTweenDelay(() => { });

        DoAfterTweenCompleted(() =>
        {
            UserStorage.Game.leagueRewardWeek = G.LOBBY_RAC.week;
            UserStorage.Game.leagueRewardOpen = true;
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        EventDelegate.Set(btnClose.onClick, Close);
    }

    void SetRewardInfo()
    {
        SetRewardImage();
        SetRewardAmount();
    }

    void SetRewardImage ()
    {
        // All images are hidden first, so at most one tier image ends up shown.
        for (int i = 0; i < imgList.Count; i++)
        {
            imgList[i].SetActive(false);
        }

        int ticket = G.prevLeagueReward.rewardAmount;
        // Tiers: 1–4 uses image 0, 5–9 image 1, 10–99 image 2, 100–200 image 3, 201 and up image
        // 4. For example, 50 shows image 2; zero or a negative amount leaves all hidden.
        if (1 <= ticket && ticket <= 4)
        {
            imgList[0].SetActive(true);
        }
        else if (5 <= ticket && ticket <= 9)
        {
            imgList[1].SetActive(true);
        }
        else if (10 <= ticket && ticket <= 99)
        {
            imgList[2].SetActive(true);
        }
        else if (100 <= ticket && ticket <= 200)
        {
            imgList[3].SetActive(true);
        }
        else if (201 <= ticket)
        {
            imgList[4].SetActive(true);
        }
    }

    void SetRewardAmount ()
    {
        lblAmount.text = string.Format("{0} {1}", G.prevLeagueReward.rewardAmount, Localization2.Get("@AD_0080"));
    }

    void SetPoint()
    {
        // "N0" formats with group separators and no decimals, e.g. 12345 becomes "12,345" under an
        // English culture.
        lblPoint.text = G.prevLeagueScore.ToString("N0");
    }

    void SetRank ()
    {
        lblRank.text = G.prevLeagueRank.ToString("N0");
    }
}
