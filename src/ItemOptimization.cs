/*
 * Connects this object's AnimationCull to a new renderer visibility check and evaluates visibility
 * at once; without an AnimationCull it does nothing.
 */
using UnityEngine;

public class ItemOptimization : MonoBehaviour
{
    void Start()
    {
        AnimationCull aniCull = this.GetComponent<AnimationCull>();
        if (null != aniCull)
        {
            VisibleCheckControl visibleCheck = new VisibleCheckControl(gameObject);

            aniCull.SetVisibleCallback(visibleCheck);

            visibleCheck.CheckImmediately();
        }
    }
}
