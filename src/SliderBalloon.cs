/*
 * A pop-up value label over a settings slider. Each slider change after the first updates the
 * text, makes the balloon opaque, and starts a short delay after which an alpha tween fades it
 * out. InitSlider must be called to subscribe to the slider. Init fills the label and hides the
 * balloon at once. balloonType decides whether the text is a percentage or a localized quality
 * level.
 */
using UnityEngine;
using System.Collections;

public enum BalloonType
{
    PERCENT,
    QUALITY
}

public class SliderBalloon : MonoBehaviour
{
    [SerializeField]private TweenAlpha tweenAlpha;
	[SerializeField]private UISprite balloon;
	[SerializeField]private UILabel lblValue;

	private UISlider slider = null;
	private Coroutine hideCoroutine;

    public BalloonType balloonType = BalloonType.PERCENT;
    private readonly float HIDE_DELAY = 0.2f;
    
    /// <summary>
    /// The first onChange after InitSlider is ignored, so the balloon stays hidden then. In
    /// SettingBar subclasses that change can come from Init writing the stored value into the
    /// slider.
    /// </summary>
    private bool firstChangeValueEvent = true;



    //===============================================
    //				::::: Main Flow :::::
    //===============================================
    public void Init()
    {
        SetLabel();
        InitTweenAlpha();
        HideDirectly();
    }

    public void InitSlider(UISlider _slider)
    {
        slider = _slider;
        // Add is used, not Set, so the handler SettingBar set on the same slider stays subscribed.
        EventDelegate.Add( slider.onChange, OnChangeSliderValue );
    }

    //===============================================
    //				::::: Show Balloon :::::
    //===============================================
    private void Show()
	{
		// Restarting the delay on every change keeps the balloon visible while the slider moves.
		// It fades 0.2 s after the last change.
		if( null != hideCoroutine )
		{
			StopCoroutine( hideCoroutine );
		}

		// Disabling the tween stops any fade in progress before alpha is forced back to 1.
		StopHide();

		balloon.color = new Color( balloon.color.r, balloon.color.g, balloon.color.b, 1f );
		hideCoroutine = StartCoroutine( HideAfterDelay(HIDE_DELAY) );
	}

	private void StopHide()
	{
		this.tweenAlpha.enabled = false;
	}

	private void Hide()
	{
		this.tweenAlpha.enabled = true;
		// Restarts the fade from the tween's start value each time instead of resuming a
		// half-played fade.
		this.tweenAlpha.ResetToBeginning();
		this.tweenAlpha.PlayForward();
	}

	private void HideDirectly()
	{
		balloon.color = new Color( balloon.color.r, balloon.color.g, balloon.color.b, 0f );
	}
	
	private IEnumerator HideAfterDelay( float _delay )
	{
		yield return new WaitForSeconds( _delay );
		Hide();
	}

    //===============================================
    //				::::: Updates :::::
    //===============================================
    private void InitTweenAlpha()
	{
		StopHide();
	}

	private void SetLabel()
	{
        if (balloonType == BalloonType.PERCENT)
        {
            this.lblValue.text = System.String.Format("{0}%", GetSliderValue());
        }
        else if (balloonType == BalloonType.QUALITY)
        {
            // GetSliderValue()/33 is integer division, so for a slider value of 0–1: 0–32 gives 0,
            // 33–65 gives 1, 66–98 gives 2, and 99–100 gives 3.
            int nQuality = Mathf.FloorToInt(GetSliderValue() / 33) ;
            if (nQuality == 0)
            {
                this.lblValue.text = Localization2.Get("@AD_0431");
            }
            else if (nQuality == 1)
            {
                this.lblValue.text = Localization2.Get("@AD_0430");
            }
            else if (nQuality == 2)
            {
                this.lblValue.text = Localization2.Get("@AD_0429");
            }

            else if (nQuality == 3)
            {
                this.lblValue.text = Localization2.Get("@AD_0428");
            }
            else
            {
                this.lblValue.text = "BEST"; 
            }
        }
    }

    //===============================================
    //				::::: Getter :::::
    //===============================================
    private int GetSliderValue()
	{
		// Turns the 0–1 slider value into a whole percent by truncation, so 0.456 becomes 45.
		return Mathf.FloorToInt (slider.value * 100f);
	}

    //===============================================
    //				::::: Callbacks :::::
    //===============================================
    private void OnChangeSliderValue()
    {
        if( firstChangeValueEvent )
        {
            firstChangeValueEvent = false;
            return;
        }

        SetLabel();
        Show();
    }

}
