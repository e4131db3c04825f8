/*
 * Confirmation popup that closes itself with a tween two seconds after LazyStart, using a
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public class PanelLoginBanCancelDone : BasePanel {
    public override void LazyStart() {
        base.LazyStart();

        ProcAutoClose();
    }
    
    public void ProcAutoClose() {
        StartCoroutine(ProcAutoClose_Internal());
    }

    private IEnumerator ProcAutoClose_Internal() {
        yield return new WaitForSeconds(2f);

        DestroyWithTween();
    }
}
