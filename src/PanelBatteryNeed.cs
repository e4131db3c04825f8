/*
 * Popup shown when batteries are needed: Buy opens the battery shop for this popup's owner and
 * closes at once, and Close closes it with its tween.
 */
using UnityEngine;

public class PanelBatteryNeed : BasePanel
{
    public void OnClickBuy()
    {
        // The shop is opened before this panel is destroyed and is owned by the same owner.
        (PopupControl.OpenPopup(TYPE_POPUP.batteryNormal, owner) as PanelBatteryNormal).Init();
        DestroyWithoutTween();
    }

    public void OnClickClose()
    {
        DestroyWithTween();
    }
}
