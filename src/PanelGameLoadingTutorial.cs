/*
 * Tutorial loading panel with no setup of its own; CloseAfterForSeconds destroys it with its tween
 * two seconds after the call.
 */
using System.Collections;

using UnityEngine;

public class PanelGameLoadingTutorial : BasePanel
{
    protected override void InitPanel()
    {
        base.InitPanel();
    }

    public void CloseAfterForSeconds()
    {
        StartCoroutine(CloseAfterForSeconds_Internal());
    }

    private IEnumerator CloseAfterForSeconds_Internal()
    {
        yield return new WaitForSeconds(2f);
        DestroyWithTween();
    }
}
