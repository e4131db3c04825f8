/*
 * The base class for settings sliders. Awake routes slider changes to the subclass's
 * OnChangeSliderValue and gives the slider to the balloon. Init prepares the balloon before the
 * subclasses load their stored value.
 */
using UnityEngine;

public abstract class SettingBar : MonoBehaviour
{
    [SerializeField]protected UISlider slider;
    [SerializeField]protected SliderBalloon balloon;

    public virtual void Init()
    {
        InitBalloon();
    }

    private void Awake()
    {        
        EventDelegate.Set( this.slider.onChange, OnChangeSliderValue );
        balloon.InitSlider( this.slider );        
    }

    private void InitBalloon()
    {
        if( null != this.balloon )
        {
            this.balloon.Init();
        }
    }

    protected abstract void OnChangeSliderValue();
}
