/*
 * Reward panel that ignores Close while its close button is disabled and otherwise stops its
 * reward tweens before closing.
 */
using DG.Tweening;
using UnityEngine;

public class PanelRaceClearReward : PanelRewardConfirmWithTween
{
    #region Function_override
    public override void Close()
    {
        //close-delay 중 닫기 방지
        if (IsCloseBtnEnabled())
        {
            StopRewardTweens();
            base.Close();
        }
    }
    #endregion
}
