/*
 * Abstract base for panels that show a single reward. Cars and pets get a 3D model and a name
 * looked up by id; any other reward shows its icon, amount and own name. Subclasses can pick the
 * reward by overriding GetRewardInfo, which defaults to G.LOBBY_CRA.reward. All setup waits in
 * StartTweenDelay until the open tween starts.
 */
using UnityEngine;

public abstract class PanelCrazyRewardViewBase : BasePanel
{
    #region Inspector
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UILabel lbRewardName;
    [SerializeField]
    private UILabel lbRewardNum;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private GameObject WidRewardName;
    [SerializeField]
    private Character3DView cubieView;
    [SerializeField]
    private Pet3DView petView;
    #endregion


    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        // 이벤트 핸들러 초기화
        StartTweenDelay(() =>
        {
            CheckField();
            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            InitRewardName();
            InitRewardView();
        });
    }

    /// <summary>
    /// Called once by InitRewardName and once by InitRewardView, so an override should return the
    /// same reward both times.
    /// </summary>
    protected virtual DReward GetRewardInfo()
    {
        return G.LOBBY_CRA.reward;    
    }

    /// <summary>
    /// The icon and amount are cleared first, so only the default branch shows them.
    /// </summary>
    private void InitRewardView()
    {
        icon.gameObject.SetActive(false);
        lbRewardNum.text = string.Empty;

        DReward rewardInfo = GetRewardInfo();
        switch (rewardInfo.type)
        {
            case TYPE_REWARD.car:
                {
                    cubieView.CreateModel(rewardInfo.param);
                    break;
                }
            case TYPE_REWARD.pet:
                {
                    petView.CreateModel(rewardInfo.param);
                    break;
                }
            default:
                {
                    icon.gameObject.SetActive(true);
                    icon.spriteName = rewardInfo.icon;
                    lbRewardNum.text = rewardInfo.amount.ToString();
                    break;
                }
        }
    }

    /// <summary>
    /// Car and pet names are resolved from the reward's param id; other rewards use their own name,
    /// and WidRewardName is hidden for them.
    /// </summary>
    private void InitRewardName()
    {
        DReward rewardInfo = GetRewardInfo();
        string rewardName = string.Empty;

        switch (rewardInfo.type)
        {
            case TYPE_REWARD.car:
                {
                    rewardName = CubieUtil.GetCubieName(rewardInfo.param);
                    break;
                }
            case TYPE_REWARD.pet:
                {
                    rewardName = CubieUtil.GetPetName(rewardInfo.param);
                    break;
                }
            default:
                {
                    rewardName = rewardInfo.name;
                    NGUITools.SetActive(WidRewardName.gameObject, false);
                    break;
                }
        }

        lbRewardName.text = rewardName;
    }

    /// <summary>
    /// Only logs missing inspector references; setup goes on regardless.
    /// </summary>
    private void CheckField()
    {
        if (null == btnClose)
            Debug.LogError("btnClose is null");
        if (null == lbRewardName)
            Debug.LogError("lbRewardName is null");
        if (null == lbRewardNum)
            Debug.LogError("lbRewardNum is null");
        if (null == icon)
            Debug.LogError("icon is null");
    }

    private void OnClick_Close()
    {
        Close();
    }
}
