/*
 * Binds a settings slider to the stored sound effect volume, loading it on Init and saving each
 * change.
 */
using UnityEngine;

public class SfxBar : SettingBar
{
    public override void Init()
    {
        base.Init();
        this.slider.value = UserStorage.Setting.sfxVolume;
    }

    protected override void OnChangeSliderValue()
    {
        UserStorage.Setting.sfxVolume = this.slider.value;
    }
}
