/*
 * Confirm dialog for retrying a game: Yes sends OnClickRetry_Yes to the owner with this panel's
 * object, and No only closes the dialog.
 */
using UnityEngine;

public class PanelGameRetryConfirm : BasePanel
{
    public void OnClickYes()
    {
        // The message is sent before the panel is destroyed, and the owner is not required to
        // handle it.
        owner.SendMessage("OnClickRetry_Yes", gameObject, SendMessageOptions.DontRequireReceiver);
        DestroyWithoutTween();
    }

    public void OnClickNo()
    {
        DestroyWithTween();
    }
}
