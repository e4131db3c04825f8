/*
 * A quality slider that starts at the stored gameQuality, shows quality-level balloon text, and
 * dispatches each change as a UI event.
 */
using UnityEngine;

public class QualityBar : SettingBar
{
    public override void Init()
    {
        base.Init();
        this.slider.value = UserStorage.Setting.gameQuality;
        this.balloon.balloonType = BalloonType.QUALITY;        
    }

    protected override void OnChangeSliderValue()
    {        
        EUIEvent e = EventCreator.ChangeGameQualityBar(this.slider.value);
        G.DispatchEvent<EUIEvent>( e );
    }
}
