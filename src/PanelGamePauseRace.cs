using UnityEngine;

/// <summary>
/// Pause panel whose exit skips the confirmation popup during a replay; Init must set the flag
/// first, or the flag stays false.
/// </summary>
public class PanelGamePauseRace : PanelGamePauseBase
{
    bool isReplay;

    public void Init(bool _isReplay)
    {
        isReplay = _isReplay;
    }
    public override void OnClick_Exit()
    {
        if (isReplay)
        {
            // 다시보기 일 경우 팝업 없음, 즉시 나가기
            OnClick_Exit_Yes();
        }
        else
            base.OnClick_Exit();
    }
}
