/*
 * Makes a stage map boss clickable, tags it "boss", and flashes it white with a 0.4 argument when
 * a cubie stone reaches it.
 */
using UnityEngine;

public class BossOnStageMap : MonoBehaviour
{
    public void Init()
    {
        gameObject.GetComponent<BoxCollider>().enabled = true;
        gameObject.tag = "boss";

        // Listening starts only in Init, so a boss that was never initialized does not flash.
        G.ED.AddEventListener<EUIEvent>(
           CubieEventType.COMPLETE_CUBIE_STONE_SEND_TO_BOSS,
           OnCompleteCubieStoneSendToBoss);
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(
                CubieEventType.COMPLETE_CUBIE_STONE_SEND_TO_BOSS,
                OnCompleteCubieStoneSendToBoss);
        }
    }

    void OnCompleteCubieStoneSendToBoss(EUIEvent _e)
    {
        GetComponent<WhiteColorChanger>().Play(0.4f);
    }
}
