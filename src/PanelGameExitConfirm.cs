/*
 * Confirmation dialog: Yes runs the opener's onClickConfirm and removes the dialog without a
 * tween, while No or Close removes it with a tween.
 */
using System;
using UnityEngine;

public class PanelGameExitConfirm : BasePanel
{
    public Action onClickConfirm = () => { };

    public override void Close()
    {
        DestroyWithTween();
    }

    public void OnClickYes()
    {
        onClickConfirm();
        this.DestroyWithoutTween();
    }

    public void OnClickNo()
    {
        Close();
    }
}
