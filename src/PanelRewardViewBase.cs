/*
 * Base for reward view panels. After the open delay it wires the close button and fills itemInfo
 * with the subclass's GetRewardInfo result. Close does anything only while the close button is
 * active.
 */
using UnityEngine;

public abstract class PanelRewardViewBase : BasePanel 
{
    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private ItemInfo itemInfo;

    public override void Close()
    {
        if (this.btnClose.gameObject.activeSelf)
        {
            this.DestroyWithTween();
        }
    }

    protected override void InitPanel()
    {
        this.autoStartTween = false;

        base.InitPanel();

        this.StartTweenDelay(() =>
        {
            EventDelegate.Set(this.btnClose.onClick, this.OnClick_Close);

            this.itemInfo.Init(this.GetRewardInfo());
        });
    }

    protected abstract DReward GetRewardInfo();

    private void OnClick_Close()
    {
        this.Close();
    }
}
