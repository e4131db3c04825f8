/*
 * Panel that shows the agreement and personal-information texts, loaded from Resources, in two
 * scrolling labels.
 */
using UnityEngine;

public class PanelAgreementView : BasePanel
{
	public UILabel txt1;
	public UIScrollBar bar1;
	public UILabel txt2;
	public UIScrollBar bar2;

	protected override void InitPanel()
    {
        // Must be cleared before base.InitPanel runs, so the panel's tween waits for
        // StartTweenDelay instead of starting by itself.
        autoStartTween = false;

        base.InitPanel();

        ProcInit();
    }

	private void ProcInit()
	{
		StartTweenDelay(() =>
		{
			txt1.text = Resources.Load<TextAsset>("Text/agreement").text;
			// Each scroll bar is reset to 0 after its text is loaded.
			bar1.value = 0f;
			txt2.text = Resources.Load<TextAsset>("Text/personal_information").text;
			bar2.value = 0f;
		});
	}

	public void OnCheckClose()
    {
        DestroyWithTween();
    }
}
