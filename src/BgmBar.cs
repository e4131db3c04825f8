/*
 * Binds a settings slider to the stored background music volume, loading it on Init and saving
 * each change.
 */
using UnityEngine;

public class BgmBar : SettingBar
{
    public override void Init()
    {
        base.Init();
        this.slider.value = UserStorage.Setting.bgmVolume;
    }

    protected override void OnChangeSliderValue()
    {
        UserStorage.Setting.bgmVolume = this.slider.value;
    }
}
